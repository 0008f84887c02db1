/*
 * Holds one hole's per-round counters and the floating name and rank label under it. Start finds
 * the BasePlayer on the same object, creates the PlayerInfo prefab as a child and fills in name,
 * colour and rank. Update keeps the label at y 0.05 under the hole. BasePlayer calls
 * CalculateCount for each scored building. That call bumps counters by config key and, for the
 * local player, passes records to HoleDataMgr.
 */
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class BasePlayerInfo : MonoBehaviour
    {
        public BasePlayer Player;

        /// <summary>
        /// Round counters. KillCount is raised by BasePlayer when this hole kills another.
        /// </summary>
        public int LouCount = 0; //当前回合吃掉楼宇数量
        public int CarCount = 0; //当前回合撞飞车辆数量
        public int PeopleCount = 0; //当前回合吃掉行人数量
        public int PoliceCount = 0; //当前回合干掉警察数量
        public int KillCount = 0; //当前回合杀死其他peiyouqi 数量

        /// <summary>
        /// Gates the HoleDataMgr record and unlock updates in CalculateCount.
        /// </summary>
        protected bool IsPlayer => gameObject.layer == LayerMask.NameToLayer("player");

        public GameObject ObjPlayerInfo;
        void Start()
        {
            Player = gameObject.GetComponent<BasePlayer>();

            // ObjPlayerInfo stays null until Start runs, and Update skips moving the label until
            // then.
            ObjPlayerInfo = UnityExtend.CreateLocalChild(gameObject, Resources.Load<GameObject>("Prefabs/PlayerInfo"));


            SetPlayerNameAndLevel(Player.PlayerName, Player.PlayerLevel, Player.SkinColor);
        }

        private void Update()
        {
            if (ObjPlayerInfo != null) {
                ObjPlayerInfo.transform.position = new Vector3(transform.position.x , 0.05f, transform.position.z );
            }
        }


        /// <summary>
        /// The name text takes the hole colour, and the rank badge is built from the level.
        /// </summary>
        public void SetPlayerNameAndLevel(string playerName, int level, Color holeColor)
        {
            UnityExtend.GetTextByName(ObjPlayerInfo, "PlayerName").color = holeColor;
            UnityExtend.GetTextByName(ObjPlayerInfo, "PlayerName").text = playerName;
            SetDuanweiAndXing(UnityExtend.GetChildByName(ObjPlayerInfo.transform, "Tr_Bedge"), level);
        }

        /// <summary>
        /// 计算当前的 楼宇 车辆 行人 被捕杀次数
        /// </summary>
        /// <param name="key"></param>
        public void CalculateCount(string key)
        {
            //杀死警察
            if (key == "1008")
            {
                // Key 1008 is also in the pedestrian list below, so it raises both PoliceCount and
                // PeopleCount.
                PoliceCount++;
            }

            //行人
            if (key == "1005" || key == "1006" || key == "1007" || key == "1008" || key == "1009")
            {
                PeopleCount++;
            }

            //车辆
            if (key == "2013" || key == "3004" || key == "3005" || key == "3006" || key == "3007")
            {
                CarCount++;
            }

            // 建筑
            if (key == "3011" || key == "3012" || key == "3013" || key == "3014" || key == "3015" || key == "3017" ||
                key == "4002" || key == "4003" || key == "4004" || key == "4005" || key == "4006" || key == "4007" || key == "4009" ||
                key == "5001" || key == "5002" || key == "5003" || key == "5004" || key == "5005" ||
                key == "6001" || key == "6002" || key == "6003" || key == "6004" || key == "6005" || key == "6006")
            {
                LouCount++;
            }

            // Runs for any key, even one that matched no counter. The max score is stored only in
            // game mode 1.
            if (IsPlayer)
            {
                if (CommonData.GameMode == 1)
                {
                    HoleDataMgr.UserData.SetMaxScore(Player.Score, HoleDataMgr.UserData.CurMapId);
                }
                HoleDataMgr.SetEateMaxCount(this);
                HoleDataMgr.UnLockNewSkinAndNotice();
            }
        }

        /// <summary>
        /// Maps level to a tier child and a star count under trParent.
        /// </summary>
        private void SetDuanweiAndXing(Transform trParent, int level) // 前八个

        {
            int duanweiIndex, xingIndex;
            // Levels 1 to 6 use tiers 1 and 2 with three stars each. Level 5 gives tier 2 with 2
            // stars.
            if (level <= 6)
            {
                duanweiIndex = (level - 1) / 3 + 1;
                xingIndex = (level - 1) % 3 + 1;
            }
            else
            {
                // From level 7, tiers of five stars start at tier 3. Level 12 gives (5/5)+3 = tier
                // 4 with 5%5+1 = 1 star.
                duanweiIndex = (level - 6 - 1) / 5 + 3;
                xingIndex = (level - 6 - 1) % 5 + 1;
            }

            // All tiers are hidden first. If no child is named for the tier, the badge stays
            // empty.
            trParent.HideAllChild();
            Transform trDuanwei = trParent.Find(duanweiIndex.ToString());
            if (trDuanwei == null)
            {
                return;
            }

            trDuanwei.gameObject.SetActive(true);
            trDuanwei.HideAllChild();

            // Shows the first xingIndex children of the tier, in sibling order.
            for (int i = 0; i < xingIndex; i++)
            {
                trDuanwei.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
