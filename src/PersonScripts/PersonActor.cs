/*
 * A pedestrian driven by a machine with Idle, Walk, Run and Drop states. Initialize must run
 * first: it places the person on the first waypoint, caches components and starts in Walk. When
 * the rigidbody stops being kinematic, Update switches to Drop exactly once, and the machine keeps
 * ticking after that.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonActor : MonoBehaviour
{
    public float speed = 1.5f;
    public List<Vector3> wayList;

    private Machine _machine;
    private Animator _animator;
    private Rigidbody _rigidbody;
    private bool _isDrop;

    public void Initialize(List<Vector3> waypoints)
    {
        wayList = waypoints;
        transform.position = waypoints[0];
        _animator = GetComponentInChildren<Animator>();
        _rigidbody = GetComponent<Rigidbody>();
        _machine = new Machine(gameObject);
        _machine.Register("Idle", new PersonIdleState());
        _machine.Register("Walk", new PersonWalkState());
        _machine.Register("Run", new PersonRunState());
        _machine.Register("Drop", new PersonDropState());
        _machine.ChangeState("Walk");
    }

    private void Update()
    {
        if (!_isDrop && !_rigidbody.isKinematic)
        {
            _isDrop = true;
            _machine.ChangeState("Drop");
        }
        _machine.OnUpdate();
    }

    public void CrossFade(string state, float t)
    {
        // Animation is skipped when there is no Animator among the children.
        if (_animator != null)
        {
            _animator.CrossFade(state, t);
        }
    }
}
