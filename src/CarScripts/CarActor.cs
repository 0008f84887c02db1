/*
 * A car driven by a two-state machine: FindWay picks the next road and Run drives toward it. The
 * machine ticks only while the AI is not stopped and the rigidbody is still kinematic, so a car
 * that has become a physics body stops steering.
 */
using UnityEngine;

public enum ECarState
{
    FindWay,
    Run
}

public class CarActor : MonoBehaviour
{
    public RoadInfo currentInfo;
    public RoadInfo nextInfo;
    public float speed = 8;

    private Machine _machine;
    private Rigidbody _rigidbody;
    private bool _isStop;

    private void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _machine = new Machine(gameObject);
        // States are keyed by the enum's name, the same key that ChangeState passes.
        _machine.Register(ECarState.FindWay.ToString(), new CarFindWayState());
        _machine.Register(ECarState.Run.ToString(), new CarRunState());
        ChangeState(ECarState.FindWay);
    }

    private void Update()
    {
        if (!_isStop && _rigidbody.isKinematic)
        {
            _machine.OnUpdate();
        }
    }

    public void StartAI()
    {
        _isStop = false;
    }

    public void StopAI()
    {
        _isStop = true;
    }

    public void ChangeState(ECarState state)
    {
        _machine.ChangeState(state.ToString());
    }
}
