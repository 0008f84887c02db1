/*
 * On entry it picks a random next road from the current one and switches straight to Run.
 * nextRoads must hold at least one road.
 */
using UnityEngine;

public class CarFindWayState : CarBaseState
{
    public override void OnEnter()
    {
        base.OnEnter();
        var roads = carActor.currentInfo.nextRoads;
        carActor.nextInfo = roads[Random.Range(0, roads.Count)];
        carActor.ChangeState(ECarState.Run);
    }
}
