/*
 * Switches the person to the Idle animation when this state is entered.
 */
using UnityEngine;

public class PersonIdleState : PersonBaseState
{
    public PersonIdleState()
    {
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        personActor.CrossFade("Idle",0.2f);
    }

}
