/*
 * Keeps at most one person alive per holder. The child transforms become hidden waypoints
 * flattened to y = 0. A random prefab is instantiated, given a BaseBuilding if it lacks one,
 * handed the waypoints and parented under a lazily created [PersonParent] object. Update spawns a
 * replacement only while the holder is enabled and looping, and only after the current person is
 * gone.
 */
using System.Collections.Generic;
using BlackHole;
using UnityEngine;

public class PersonSpawnHolder : MonoBehaviour
{
    public bool isEnable = true;                           // 是否激活使能
    public bool isLoopSpawn = true;                        // 是否循环产生目标对象
    public float spawnWaitTime = 3;                        // 产生下个目标对象等待时间
    public PersonActor[] prefabArray;                        // 预制体数组
    private PersonActor m_target;                            // 目标
    private float addTime;
    private Transform _personParent;

    /// <summary>
    /// The same list object is passed to every spawned person.
    /// </summary>
    List<Vector3> posList = new List<Vector3>();            // 产生目标的路点数组
    void Start()
    {
        //获取路径点
        for (int i = 0; i < transform.childCount; ++i)
        {
            // 获取孩子节点
            Transform child = transform.GetChild(i);
            // 把孩子隐藏
            child.gameObject.SetActive(false);

            Vector3 pos = child.position;
            pos.y = 0;
            // 把路点信息添加到数组中
            posList.Add(pos);
        }


        // With no children there is no path to walk, so the holder disables itself and Update
        // never spawns.
        if (posList == null || posList.Count == 0)
        {
            Debug.LogError(transform.name + " -- error");
            transform.name = transform.name + " -- error";
            isEnable = false;
            return;
        }

        // 创建单个对象
        m_target = CreatePerson();
        if (m_target != null)
        {
            if (m_target.GetComponent<BaseBuilding>() == null)
            {
                m_target.gameObject.AddComponent<BaseBuilding>();
            }
            // 传递路点
            m_target.Initialize(posList);
            m_target.transform.SetParent(personParent);
        }
    }

    /// <summary>
    /// Created on first access. The field is per instance, so each holder builds its own parent
    /// object.
    /// </summary>
    public Transform personParent
    {
        get
        {
            if (_personParent == null)
            {
                _personParent = new GameObject("[PersonParent]").transform;
            }
            return _personParent;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 如果不是能或者设置不循环产生目标对象 或者 目标不等于空则直接返回
        if (!isEnable || !isLoopSpawn || m_target != null)
        {
            return;
        }

        // Unity treats a destroyed person as null, so the wait starts only once the previous
        // person is destroyed. With spawnWaitTime 3, the next one appears just over 3 seconds
        // later.
        addTime += Time.deltaTime;

        if (addTime > spawnWaitTime)
        {
            addTime = 0;

            // 创建单个对象
            m_target = CreatePerson();
            if (m_target != null)
            {
                if (m_target.GetComponent<BaseBuilding>() == null)
                {
                    m_target.gameObject.AddComponent<BaseBuilding>();
                }
                // 传递路点
                m_target.Initialize(posList);
                m_target.transform.SetParent(personParent);
            }
        }
    }

    PersonActor CreatePerson()
    {
        if (prefabArray.Length == 0)
        {
            return null;
        }
        
        // Integer Random.Range excludes the upper bound, so every index from 0 to Length-1 is
        // equally likely. A null slot gives no spawn, and the timer starts over.
        PersonActor prefab = prefabArray[Random.Range(0, prefabArray.Length)];
        if (prefab != null)
        {
          return Object.Instantiate(prefab);
        }
        
        return null;
    }
}
