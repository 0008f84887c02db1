/*
 * Walks the person around its waypoint loop at its own speed and plays Walk on entry. Each frame
 * it moves horizontally toward the current waypoint. Once within 0.1 units it advances, wrapping
 * from the last waypoint back to the first.
 */
using UnityEngine;

public class PersonWalkState : PersonBaseState
{
    public PersonWalkState()
    {
    }
    
    public override void OnEnter()
    {
        base.OnEnter();
        personActor.CrossFade("Walk",0.2f);
    }

    private int wayIndex;
    public override void OnUpdate()
    {
        base.OnUpdate();
        Vector3 movePos = GetMovePos();
        Vector3 dir = movePos - transform.position;
        dir.y = 0;
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * personActor.speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);
        if (Vector3.Distance(transform.position,movePos) < .1f )
        {
            MoveNext();
        }
    }
    
    Vector3 GetMovePos()
    {
        if(wayIndex < 0)
        {
            wayIndex = 0;
        }

        if(wayIndex > personActor.wayList.Count - 1 )
        {
            wayIndex = 0;
        }

        return personActor.wayList[wayIndex];
    }
    
    void MoveNext()
    {
        // With four waypoints the index goes 0, 1, 2, 3, and then the next call wraps it to 0.
        wayIndex++;
        if(wayIndex < 0)
        {
            wayIndex = 0;
        }

        if(wayIndex > personActor.wayList.Count - 1 )
        {
            wayIndex = 0;
        }
    }

}
