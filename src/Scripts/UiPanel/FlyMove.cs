/*
 * While isFly is set, moves the object along a quadratic Bezier curve to pos2 over 0.6 seconds,
 * then puts it back at its start and runs callBack once. callBack must be set before the flight
 * ends.
 */
using System;
using UnityEngine;

public class FlyMove : MonoBehaviour
{
    private const float Duration = 0.6f;

    public Transform pos2;
    public bool isFly;
    public Action callBack;

    private float time;
    private Vector3 start;
    private Vector3 control;

    private void Update()
    {
        if (!isFly) return;
        if (time == 0f)
        {
            start = transform.position;
            Vector3 d = pos2.position - start;
            // The control point is the midpoint pushed sideways by 30% of the distance,
            // perpendicular in the x-y plane, so the path bows.
            control = start + d * 0.5f + new Vector3(-d.y, d.x, 0f) * 0.3f;
        }
        time += Time.deltaTime;
        float t = Mathf.Min(time / Duration, 1f);
        float u = 1f - t;
        transform.position = start * (u * u) + control * (2f * u * t) + pos2.position * (t * t);
        if (t < 1f) return;

        isFly = false;
        time = 0f;
        transform.position = start;
        Action done = callBack;
        // Clearing before the call lets the callback start a new flight with a new callback.
        callBack = null;
        done();
    }
}
