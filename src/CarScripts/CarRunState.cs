/*
 * Moves a car over the ground toward its next road point each frame. On arrival it stores that
 * point as the car's current one and returns to the FindWay state. OnEnter takes the target and
 * the speed from the car actor.
 */
using DG.Tweening;
using UnityEngine;

public partial class CarRunState : CarBaseState
{
    RoadInfo nextInfo;
    float speed;
    float dis;
    private float time;
    public CarRunState()
    {
    }

    public override void OnEnter()
    {
        base.OnEnter();
        nextInfo = carActor.nextInfo;
        speed = carActor.speed;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (nextInfo == null)
        {
            Debug.LogError("nextinfo is null!");
            carActor.ChangeState(ECarState.FindWay);
            return;
        }
        
         if (CarMapManager.Instance.isDebugCarLine)
         {
            Debug.DrawLine(transform.position, nextInfo.GetInfoPos(), Color.red);
         }
        
        UpdateSpeed();
        
        Vector3 dir = nextInfo.GetInfoPos() - transform.position;
        // Zeroing y keeps the motion horizontal. At speed 5 and deltaTime 0.02 the car steps 0.1
        // units per frame.
        dir.y = 0;
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);
        
        if (Vector3.Distance(transform.position, nextInfo.GetInfoPos()) < 1f)
        {
            carActor.currentInfo = nextInfo;
            carActor.ChangeState(ECarState.FindWay);
        }
    }
}
