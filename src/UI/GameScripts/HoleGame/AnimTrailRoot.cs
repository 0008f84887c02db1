/*
 * Scene singleton that owns all player trails. Each CreatePlayerTrail call builds a child object
 * with an AnimTrailPlayer and tracks it, and RemovePlayerTrail destroys them all.
 */
using UnityEngine;
using BlackHole;
using DG.Tweening;
using System.Collections.Generic;
using SoulEngine;

public class AnimTrailRoot : UnitySingleton<AnimTrailRoot>
{
    List<AnimTrailPlayer> TrailPlayers = new List<AnimTrailPlayer>();

    public AnimTrailPlayer CreatePlayerTrail(BasePlayer bp,Color color,float delay)
    {
        // Names use the current count, so numbering restarts at 0 after RemovePlayerTrail clears
        // the list.
        GameObject go = new GameObject("TrailPlayer" + TrailPlayers.Count);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 0.03f, 0);
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        AnimTrailPlayer ap = go.AddComponent<AnimTrailPlayer>();
        ap.Init(bp,color,delay);
        TrailPlayers.Add(ap);

        return ap;
    }

    public void RemovePlayerTrail()
    {
        foreach (var v in TrailPlayers)
        {
            Destroy(v.gameObject);
        }
        TrailPlayers.Clear();
    }
}
