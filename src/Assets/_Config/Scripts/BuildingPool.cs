/*
 * Shared static list of building transforms that holes can eat. InitPool rebuilds it from a scene
 * array, keeping only objects tagged "building" that have a BoxCollider. GetEateBuildings picks
 * the entries a given hole size may eat and drops entries that have gone inactive. AddBuilding and
 * RemoveBuilding edit the list without duplicates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    public class BuildingPool
    {
        private static List<Transform> BuildingBuffer = new List<Transform>();

        public static int Sum = 0;

        /// <summary>
        /// 初始化建筑池
        /// </summary>
        public static void InitPool(Transform[] array)
        {
            // Replaces any earlier contents, so the pool reflects only the latest array.
            BuildingBuffer.Clear();
            foreach (var b in array)
            {
                if (b.gameObject.tag != "building")
                {
                    continue;
                }

                // Tagged objects without a BoxCollider are left out.
                if (b.gameObject.GetComponent<BoxCollider>() == null)
                {
                    continue;
                }

                BuildingBuffer.Add(b);
            }
        }

        /// <summary>
        /// 获取此时玩家能吃的建筑
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static List<Transform> GetEateBuildings(int size)
        {
            // Builds a new list on each call. Buildings whose EatedSize is no more than size are
            // eaten by a hole of that radius.
            List<Transform> list = new List<Transform>();

            for (int i = 0; i < BuildingBuffer.Count; i++)
            {
                var tr = BuildingBuffer[i];

                // Entries without a BaseBuilding stay in the pool but are never returned.
                var baseBuilding = tr.GetComponent<BaseBuilding>();

                if (baseBuilding != null)
                {
                    if (tr.gameObject.activeInHierarchy)
                    {
                        if (baseBuilding.EatedSize <= size && !list.Contains(tr))
                        {
                            // The height cut uses the local player's HoleLevel plus 5 for every
                            // caller, so level 3 admits only y below 8.
                            if (tr.transform.position.y <
                                (SceneMgr.Instance.Player.HoleLevel + 5f))
                            {
                                list.Add(tr);
                            }
                        }
                    }
                    else
                    {
                        // Inactive entries are pruned here, and i-- keeps the next entry from
                        // being skipped after the shift.
                        BuildingBuffer.Remove(tr);
                        i--;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 添加建筑
        /// </summary>
        /// <param name="tr"></param>
        public static void AddBuilding(Transform tr)
        {
            // Contains is a linear scan, which keeps each transform listed once.
            if (!BuildingBuffer.Contains(tr))
            {
                BuildingBuffer.Add(tr);
            }
        }

        /// <summary>
        /// 移除建筑
        /// </summary>
        /// <param name="tr"></param>
        public static void RemoveBuilding(Transform tr)
        {
            if (BuildingBuffer.Contains(tr))
            {
                BuildingBuffer.Remove(tr);
            }
        }
    }
}
