/*
 * A road waypoint: its position and the roads a car may take next.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadInfo : MonoBehaviour
{
    public List<RoadInfo> nextRoads = new List<RoadInfo>();

    public Vector3 GetInfoPos()
    {
        return transform.position;
    }
}
