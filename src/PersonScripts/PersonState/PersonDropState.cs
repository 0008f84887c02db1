/*
 * Switches the person to the Drop animation when this state is entered.
 */
using UnityEngine;

public class PersonDropState : PersonBaseState
{
    public PersonDropState()
    {
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        personActor.CrossFade("Drop",0.2f);
    }
}
