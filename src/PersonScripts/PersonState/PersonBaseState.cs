/*
 * Base for person states. On registration it caches the PersonActor and the Rigidbody of the
 * registered object for subclasses to use.
 */
using UnityEngine;

public class PersonBaseState : BaseState
{
    protected PersonActor personActor { get; private set; }
    protected Rigidbody  rigidbody { get; private set; }
    public PersonBaseState()
    {
    }

    public override void Register(GameObject go)
    {
        base.Register(go);
        personActor = go.GetComponent<PersonActor>();
        rigidbody = go.GetComponent<Rigidbody>();
    }
}
