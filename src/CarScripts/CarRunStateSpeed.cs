/*
 * The part of CarRunState that sets speed: it ramps up over the first second and slows within four
 * units of the next road.
 */
using UnityEngine;

public partial class CarRunState
{
    private void UpdateSpeed()
    {
        time += Time.deltaTime;
        dis = Vector3.Distance(transform.position, nextInfo.GetInfoPos());
        // Speed 8 at time 0.2 and 2 units away gives 8 × 0.4 × 0.5 = 1.6.
        speed = carActor.speed * Mathf.Clamp(time, 0.4f, 1f) * Mathf.Clamp(dis / 4f, 0.5f, 1f);
    }

    public override void OnExit()
    {
        base.OnExit();
        time = 0;
    }
}
