/*
 * Leaves a fading dot trail under one player. After Init it spawns a trail image every 0.08 s at a
 * random offset around the player, fades it out over 1.5 s and returns it to a queue for reuse. At
 * steady state about 19 images (1.5 / 0.08 ≈ 18.75) are alive before the queue starts recycling.
 */
using UnityEngine;
using System.Collections;
using BlackHole;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnimTrailPlayer : MonoBehaviour
{
    GameObject go;
    BasePlayer player;
    float rdx, rdz, rd;
    Queue<Image> poolGO = new Queue<Image>();

    Color color = new Color(0, 0, 0, 1f);

    public void Init(BasePlayer player, Color color, float delay)
    {
        this.player = player;
        this.color = color;
        InvokeRepeating("CreateTrail", delay, 0.08f);
    }

    void CreateTrail()
    {
        // Skips spawning while the player is dead, but the repeating invoke keeps running until
        // this component is destroyed.
        if (player.IsDead) return;

        transform.localScale = player.transform.localScale;
        Image imgGo = null;
        if (poolGO.Count > 0)
        {
            imgGo = poolGO.Dequeue();
            imgGo.gameObject.SetActive(true);
        }
        else
        {
            if (go == null)
            {
                go = Resources.Load<GameObject>("Prefabs/TrailItem");
            }
            GameObject trailGo = GameObject.Instantiate(go);
            trailGo.transform.SetParent(transform);
            imgGo = trailGo.GetComponent<Image>();
        }

        rdx = UnityEngine.Random.Range(-0.5f, 0.5f) * transform.localScale.x;
        rdz = UnityEngine.Random.Range(-0.5f, 0.5f) * transform.localScale.x;

        imgGo.transform.position = new Vector3(player.transform.position.x + rdx , 0.003f, player.transform.position.z + rdz );

        rd = UnityEngine.Random.Range(0.003f, 0.006f);

        imgGo.transform.localScale = new Vector3(rd, rd, 1);
        // Resetting the color restores the given alpha on a recycled image, whose previous fade
        // left it at zero.
        imgGo.color = color;
        imgGo.DOFade(0, 1.5f).OnComplete(() =>
        {
            imgGo.gameObject.SetActive(false);
            poolGO.Enqueue(imgGo);
        });
    }
}
