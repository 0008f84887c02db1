/*
 * Shows a level-up badge with the new rank, its stars and the text for that level.
 * UpdateUpLevelInfo hides the banner ad, clears the pending level-up flag, shows the panel and
 * fills the badge through SetDuanweiAndXing. Closing the panel restores the main menu UI and
 * brings the banner back for players without VIP.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级界面
/// </summary>

namespace BlackHole
{
    using BlackHole;
    public class UiUpLevelPanel : UiPanel
    {
        public Text LabNextLevel;
        public Transform Tr_content;
        public GameObject Obj_effect;

        public UiUpLevelPanel()
            : base()
        {

        }
        protected override void Awake()
        {
            base.Awake();
            LabNextLevel = (Text)UIComponents["Lab_NextLevel"];
            Tr_content = (Transform)UIComponents["Tr_content"];
            Obj_effect = (GameObject)UIComponents["Obj_effect"];
        }

        public void ShowLevelUp()
        {
            // Hide is passed as the animation helper's completion callback.
            AnimMgr.EnlargeAndCancleByOver(Tr_content, 1f, 0.3f, 3f, () =>
          {
              Hide();
          });
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);

            SoundManager.PlaySound("tap_button");
            if (btn.name == "Btn_X" || btn.name == "Btn_Bg")
            {
                Hide();
                PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.MainUIState(true);
                PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.RefreshUI();

                if (!HoleDataMgr.UserData.buyVip)
                {
                    AdsManager.Instance.ShowAds(AdsManager.Instance.bannerAds);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            // Spins the effect at 90 degrees per second around the z axis, independent of frame
            // rate.
            Obj_effect.transform.Rotate(Vector3.back * Time.deltaTime * 90);
        }

        public void UpdateUpLevelInfo(int level)
        {
            AdsManager.Instance.HideAds(AdsManager.Instance.bannerAds);
            CommonData.isLevUp = false;
            Show();


            // Moving the panel to the last sibling draws it above the other UI under the same
            // parent.
            transform.SetAsLastSibling();
            // Above level 21 the panel still shows, but the badge and text keep whatever they held
            // before.
            if (level > 21)
            {
                return;
            }

            SetDuanweiAndXing(transform.GetChildByName("Obj_Bedge2"), level);

            LabNextLevel.text = MultiLanguageMgr.GetText(40000 + level);
        }

        /// <summary>
        /// 设置段位和星星
        /// </summary>
        private void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duanwei;
            int xing;

            //左右半段的处理
            if (level <= 6)
            {
                // Levels 1–6 give ranks 1–2 with up to 3 stars; later levels give ranks from 3 up
                // with up to 5 stars. Level 5 gives rank 2 with 2 stars. Level 13 gives rank
                // (13-7)/5+3 = 4 with (13-7)%5+1 = 2 stars. Level 21 gives rank 5 with 5 stars.
                duanwei = ((level - 1) / 3) + 1;
                xing = (level - 1) % 3 + 1;
            }
            else
            {
                duanwei = ((level - 6 - 1) / 5) + 3;
                xing = (level - 6 - 1) % 5 + 1;
            }

            trParent.HideAllChild();

            var duanweiTransform = trParent.Find(duanwei.ToString());
            if (duanweiTransform == null)
            {
                // If no child exists for the rank, the whole badge stays hidden.
                return;
            }
            duanweiTransform.gameObject.SetActive(true);
            duanweiTransform.HideAllChild();

            // Stars are the first xing children of the rank object, so ranks from 3 up need at
            // least 5 of them.
            for (int i = 0; i < xing; i++)
            {
                duanweiTransform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
