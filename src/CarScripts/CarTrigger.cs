/*
 * Stops a car's AI while it touches a living black hole of at least minHoleLevel, or while another
 * car is in front of it. Hole contacts come through this object's own trigger callbacks. Car
 * contacts come through the public OnHeadTriggerEnter and OnHeadTriggerExit methods. Both exit
 * paths check the two lists and resume the AI only when both are empty.
 */
using System;
using System.Collections.Generic;
using BlackHole;
using UnityEngine;

[RequireComponent(typeof(CarActor))]
public class CarTrigger : MonoBehaviour
{
    protected CarActor _actor;

    /// <summary>
    /// 主车参与碰撞黑洞的等级限制
    /// </summary>
    public int minHoleLevel = 2;
    
    /// <summary>
    /// 参与碰撞计算的黑洞层级集合
    /// </summary>
    public List<int> triggerLayerList = new List<int>() { 10, 11, 12, 13, 14, 15, 16 };
    
    /// <summary>
    /// 碰撞的黑洞
    /// </summary>
    protected List<BasePlayer> hitHoles = new List<BasePlayer>();
    protected List<CarActor> hitCars = new List<CarActor>();

    private void Awake()
    {
        _actor = GetComponent<CarActor>();
    }

    private void OnTriggerEnter(Collider c)
    {
        // The hole's layer and components are read from the collider's grandparent, so the
        // collider must sit two levels below the hole object.
        var holeObj = c.transform.parent.parent.gameObject;
        int colLayer = holeObj.layer;
        if (IsInTriggerList(colLayer))
        {
            var hole = holeObj.GetComponent<BasePlayer>();
            if (hole == null)
            {
                return;
            }

            if (!hole.IsDead && hole.HoleLevel >= minHoleLevel)
            {
                hitHoles.Add(hole);
                _actor.StopAI();
            }
        }
    }

    private void OnTriggerStay(Collider c)
    {

    }

    private void OnTriggerExit(Collider c)
    {
        var holeObj = c.transform.parent.parent.gameObject;
        int layer = holeObj.layer;
        
        if (IsInTriggerList(layer))
        {
            BasePlayer hole = null;
            // On exit, layer 10 is looked up as a Player and any other listed layer as a Robot
            // before removal.
            if (layer == 10)
            {
                hole =  holeObj.GetComponent<Player>();
            }
            else
            {
                hole =  holeObj.GetComponent<Robot>();
            }

            if (hitHoles.Contains(hole))
            {
                hitHoles.Remove(hole);
            }
        }

        if (hitHoles.Count == 0 && hitCars.Count == 0)
        {
            _actor.StartAI();
        }
    }

    public void OnHeadTriggerEnter(Collider c)
    {
        if (c.gameObject.layer == gameObject.layer)
        {
            // One entry is added per enter, and Remove drops only one occurrence, so a car that
            // enters twice needs two exits before the list empties.
            hitCars.Add(c.gameObject.GetComponent<CarActor>());
            _actor.StopAI();
        }
    }
    
    public void OnHeadTriggerExit(Collider c)
    {
        if (c.gameObject.layer == gameObject.layer)
        {
            if (hitCars.Contains(c.gameObject.GetComponent<CarActor>()))
            {
                hitCars.Remove(c.gameObject.GetComponent<CarActor>());
            }
        }
        if (hitHoles.Count == 0 && hitCars.Count == 0)
        {
            _actor.StartAI();
        }
    }

    private bool IsInTriggerList(int layer)
    {
        return triggerLayerList.Contains(layer);
    }
}
