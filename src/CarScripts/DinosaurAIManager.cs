/*
 * Manages the dinosaurs placed as children of this object. On Awake it attaches a DinosaurTrigger
 * to each child and lists them. Every half second it casts a ray 8 units forward from each active
 * one. A dinosaur whose ray meets another dinosaur is stopped. One whose ray hits something else,
 * or nothing, is restarted if it is standing and not dead.
 */
using System.Collections.Generic;
using UnityEngine;
using SoulEngine;

public class DinosaurAIManager : UnitySingleton<DinosaurAIManager>
{
    [HideInInspector]
    public List<DinosaurTrigger> carList;
    [HideInInspector]
    public bool isStart;
    private float timer;
    protected override void Awake()
    {
        isStart = false;
        carList = new List<DinosaurTrigger>();
        for (int i = 0; i < transform.childCount; i++)
        {
            DinosaurTrigger dinosaurTrigger = transform.GetChild(i).gameObject.AddComponent<DinosaurTrigger>();
            // The GetComponent fallback is used only when AddComponent returns null.
            if (dinosaurTrigger == null)
            {
                dinosaurTrigger = transform.GetChild(i).GetComponent<DinosaurTrigger>();
            }

            carList.Add(dinosaurTrigger);
        }

        isStart = true;
    }

    void Update()
    {
        if (isStart)
        {
            timer += Time.deltaTime;
            if (timer > 0.5f)
            {
                timer = 0f;
                CarHitCheck();
            }
        }
    }

    void CarHitCheck()
    {
        for (int i = 0; i < carList.Count; i++)
        {
            if (carList[i] != null && carList[i].gameObject.activeInHierarchy)
            {
                // The ray starts one unit above the pivot and reaches 8 units along the dinosaur's
                // forward direction.
                if (Physics.Raycast(carList[i].transform.position + Vector3.up, carList[i].transform.forward,
                    out RaycastHit hit,8f))
                {
                    DinosaurTrigger cact = hit.transform.GetComponent<DinosaurTrigger>();
                    if (cact != null)
                    {
                        // Skips the case where the ray hits the dinosaur's own collider.
                        if (cact.transform != carList[i].transform)
                        {
                            carList[i].StopAI();
                        }
                    }
                    else if(!carList[i].isMoving && !carList[i].isDead)
                    {
                        carList[i].StartAI();
                    }
                }
                else if(!carList[i].isMoving && !carList[i].isDead)
                {
                    carList[i].StartAI();
                }
            }
        }
    }
}
