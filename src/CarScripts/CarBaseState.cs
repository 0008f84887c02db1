/*
 * Base for car states: it caches the car's CarActor and Rigidbody when the state is registered
 * with a machine.
 */
using UnityEngine;

public class CarBaseState : BaseState
{
    protected CarActor carActor;
    protected Rigidbody rigidbody;

    public override void Register(GameObject go)
    {
        base.Register(go);
        carActor = go.GetComponent<CarActor>();
        rigidbody = go.GetComponent<Rigidbody>();
    }
}
