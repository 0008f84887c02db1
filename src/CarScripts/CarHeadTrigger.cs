/*
 * The CarTrigger is fetched on each event, searching this object first and then its parents.
 */
using UnityEngine;

/// <summary>
/// 车头感应器：把车头触发器的进出交给车身上的 CarTrigger
/// </summary>
public class CarHeadTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider c)
    {
        GetComponentInParent<CarTrigger>().OnHeadTriggerEnter(c);
    }

    private void OnTriggerExit(Collider c)
    {
        GetComponentInParent<CarTrigger>().OnHeadTriggerExit(c);
    }
}
