/*
 * Destroys any object that enters this trigger if its name contains one of the configured
 * fragments. Every entry is logged in green.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 垃圾回收脚本
/// </summary>
[RequireComponent(typeof(Collider))]
public class HoleGarbageCollect : MonoBehaviour
{
    public List<string> garbageNameSet;

    private void OnTriggerEnter(Collider c)
    {
        Debug.Log("<color=green>" + c.name + " in.</color>");
        if (IsInTriggerList(c.name))
        {
            Destroy(c.gameObject);
        }
    }

    private void OnTriggerStay(Collider c)
    {

    }

    private void OnTriggerExit(Collider c)
    {

    }

    private bool IsInTriggerList(string garbageName)
    {
        for (int i = 0; i < garbageNameSet.Count; i++)
        {
            // Matching is a case-sensitive substring test: a name matches if it contains any
            // listed entry, checked in list order.
            if (garbageName.Contains(garbageNameSet[i]))
            {
                return true;
            }
        }
        return false;
    }
}
