/*
 * Player header panel showing coins, an experience bar and a rank badge with stars. Show first
 * runs UserUpLevel, which reads level and experience from UserData, applies at most one level-up
 * and opens the level-up popup. It then passes the resulting values to UpdatePlayerInfo to draw
 * them. Coin text is also refreshed whenever "CoinUpdate" is dispatched.
 */
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.UI;
using UnityEngine;

namespace BlackHole
{
    public class UIPlayerInfoPanel : UiPanel
    {

        //段位和小星星
        public Transform TrBedge;

        #region   UI控件

        public Image ExpSlider;

        /// <summary>
        /// Last rank number chosen by SetDuanweiAndXing.
        /// </summary>
        public int DuanWei = 0;

        public Text Lab_Coin;

        public GameObject Obj_Anchor_LeftUp;

        #endregion


        public int Level = 0; //玩家等级

        public int CurExp = 0; //玩家当前经验值

        public int UpLevelNeedExp = 100; //升级所需经验

        public string Bedge;

        protected override void Awake()
        {

            base.Awake();


            Lab_Coin = (Text)UIComponents["Lab_Coin"];

            TrBedge = (Transform)UIComponents["Tr_Bedge"];

            ExpSlider = (Image)UIComponents["Img_Exp"];

            Obj_Anchor_LeftUp = (GameObject)UIComponents["Obj_Anchor_LeftUp"];

            EventControl.AddListener(this, "CoinUpdate", UserCoinUpdate);

            ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_LeftUp.transform, 0);
        }


        private void UserCoinUpdate()
        {
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        public override void Show()
        {
            base.Show();
            UserUpLevel();
            UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);
        }

        /// <summary>
        /// 玩家升级
        /// </summary>
        public void UserUpLevel()
        {
            //玩家等级
            CurExp = HoleDataMgr.UserData.CurExp;
            Level = HoleDataMgr.UserData.Level;

            // Config rows are keyed by the level as text; column 1 holds the experience needed and
            // column 2 the badge. Without a row the previous values are kept.
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                Bedge = ConfigMgr.UserLevelConfig[Level.ToString()][2];
            }

            //升级计算
            if (CurExp >= UpLevelNeedExp)
            {

                CurExp -= UpLevelNeedExp;
                Level++;
                HoleDataMgr.UserData.CurExp = CurExp;
                HoleDataMgr.UserData.Level = Level;
                // Above level 21 the new level and experience are still saved, but the next
                // requirement and the popup are skipped.
                if (Level > 21)
                    return;

                if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);

                //打开升级面板
                UiUpLevelPanel uiUpLevelPanel = PanelRoot.TipsPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel");
                uiUpLevelPanel.UpdateUpLevelInfo(Level);

            }


        }

        //更新UI界面
        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            if (level > 21)
                return;
            SetDuanweiAndXing(TrBedge, level);
            // Fill is the fraction of the requirement, e.g. 30 of 150 gives 0.2.
            ExpSlider.fillAmount = (curExp * 1f) / (maxExp * 1f);
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }


        private void SetDuanweiAndXing(Transform trParent,int level)
        {
            int duan, xing;
            // Levels 1–6 use ranks 1–2 with three stars each, and from level 7 each rank has five
            // stars starting at rank 3. Level 5 gives rank 2 with 2 stars, level 7 rank 3 with 1
            // star, and level 21 rank 5 with 5 stars.
            if (level <= 6)
            {
                duan = (level - 1) / 3 + 1;
                xing = (level - 1) % 3 + 1;
            }
            else
            {
                duan = (level - 6 - 1) / 5 + 3;
                xing = (level - 6 - 1) % 5 + 1;
            }

            UnityExtend.HideAllChild(trParent);

            // The badge is the child named after the rank number. If none exists, all badges stay
            // hidden and DuanWei keeps its old value.
            Transform trBedge = trParent.Find(duan.ToString());
            if (trBedge == null)
                return;

            trBedge.gameObject.SetActive(true);
            UnityExtend.HideAllChild(trBedge);
            // The first xing children are the stars, so a badge needs at least xing children.
            for (int i = 0; i < xing; i++)
            {
                trBedge.GetChild(i).gameObject.SetActive(true);
            }

            DuanWei = duan;

        }





    }
}
