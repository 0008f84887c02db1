/*
 * End-of-round result panel for survival mode. Awake decides whether the double-reward ad button
 * appears and where Continue sits, reveals Continue after 1.5 s, and subscribes to two ad results.
 * ShowResult, called with the final rank, updates play statistics and fills the labels. Continue
 * returns to the menu behind a loading panel while the game scene reloads. A completed double ad
 * pays coinAward once, and a completed continue ad resets the scene and restarts play.
 */
using SoulEngine.UI;
using SoulEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;

namespace BlackHole
{
    public class UiSurvivalSettlementPanel : UiPanel
    {
        public Text TitleLab;
        public Text BeEatLab;
        public Text RankLab;
        public Text RewardLab;
        public Text Lab_Glod;
        public Button Btn_Continue;
        public Button Btn_LookAt;
        public Button Btn_Return;
        /// <summary>
        /// ShowResult resets this to 0, so it must be set after ShowResult for the double ad to pay
        /// anything.
        /// </summary>
        public int coinAward;
        /// <summary>
        /// Makes sure one panel instance pays the double reward at most once.
        /// </summary>
        private bool adsDoneState;

        protected override void Awake()
        {
            base.Awake();
            TitleLab = (Text)UIComponents["Lab_Title"];
            BeEatLab = (Text)UIComponents["Lab_BeEat"];
            RankLab = (Text)UIComponents["Lab_Rank"];
            RewardLab = (Text)UIComponents["Lab_Xing"];
            Lab_Glod = (Text)UIComponents["Lab_Glod"];
            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            Btn_Return = (Button)UIComponents["Btn_Return"];
            // 广告获奖
            if (!AdsManager.Instance.AdsReady(AdsManager.Instance.jianglifanbei) || SDKManager.Instance.GetAdsConfig() == 0)
            {
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351);
            }
            else
            {
                SDKManager.Instance.Event("show_double");
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform, 1.2f, 0.5f);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -473);
            }
            // Both start hidden; only Continue is revealed, after the delay below.
            Btn_Continue.gameObject.SetActive(false);
            Btn_Return.gameObject.SetActive(false);
            gameObject.Invoke(1.5f, () =>
            {
                Btn_Continue.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_Continue.transform, 1, 0.5f);
            });

            EventControl.AddListener<string, bool>(this, "Ads_DoubleCoinAward", AdsDone);
            EventControl.AddListener<string, bool>(this, "Ads_ContinueGame", AdsContinueDone);
            SDKManager.Instance.Event("show_champian");


            HoleDataMgr.UserData.lastOperate = "last_gameover";
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_LookAt")
            {
                SDKManager.Instance.Event("tap_double");  //翻倍
                // Readiness is checked again at click time, since the check in Awake may be out of
                // date.
                if (!AdsManager.Instance.AdsReady(AdsManager.Instance.jianglifanbei))
                {
                    //打开提示没有网络
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                    return;
                }
                AdsManager.Instance.ShowAds(AdsManager.Instance.jianglifanbei);
            }
            if (btn.name == "Btn_Continue")
            {
                SDKManager.Instance.EventID(30000);
                // After loading, the callback closes this panel, flags a return to the main menu
                // and shows the menu. From the second game on, players without VIP also get the
                // shipinchaping ad. The scene load starts right after the callback is registered.
                PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 10, () =>
                {
                    Close(false);
                    CommonData.ResultBackToMain = true;
                    PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                    if (HoleDataMgr.UserData.PlayGameCount > 1 && !HoleDataMgr.UserData.buyVip)
                    {
                        AdsManager.Instance.ShowAds(AdsManager.Instance.shipinchaping);
                    }
                });
                SceneManager.LoadScene("game");
            }
        }

        private void AdsDone(string name, bool state)
        {
            // Only the first successful result pays out; a failed result leaves the button in
            // place for another try.
            if (!adsDoneState && state)
            {
                adsDoneState = true;
                CommonData.ClickDoubleAward = true;
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351);
                HoleDataMgr.UserData.DoubleCoinAwardCount++;
                HoleDataMgr.UserData.CurCoin += coinAward;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel", LoadType.Resources).Init("+" + coinAward);
            }
        }

        /// <summary>
        /// 广告看完再重来
        /// </summary>
        /// <param name="name"></param>
        /// <param name="state"></param>
        private void AdsContinueDone(string name, bool state)
        {
            // A failed or skipped ad changes nothing. On success, game-over is cleared and the
            // scene is reset before this panel closes and the scene reloads.
            if (!state) return;
            //恢复参数
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            CloseImmediate(false);
            CommonData.ResultBackToMain = false;
            CommonData.ClickDoubleAward = false;
            SceneManager.LoadScene(CommonData.SceneName);
            // Once loading finishes, the play panel opens and "GameStart" is dispatched with 2.
            PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 2, () =>

            {
                //显示玩法界面
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                //游戏开始事件
                EventControl.Dispatch(this, "GameStart", 2);
            });
        }

        /// <summary>
        /// 显示结果 
        /// </summary>
        /// <param name="rank"></param>
        /// <param name="player"></param>
        public void ShowResult(int rank, BasePlayer player = null)
        {
            //显示排名
            SDKManager.Instance.RankResult(rank.ToString());
            Show();
            coinAward = 0;
            HoleDataMgr.UserData.PlayGameCount++;
            HoleDataMgr.UserData.LastRank = rank;

            // Rank 1 is a win; any other rank resets the streak. Ranks 1, 1, 3 give WinCount 1, 2,
            // 0.
            if (rank > 1)
            {
                HoleDataMgr.UserData.WinCount = 0;
            }
            else
            {
                HoleDataMgr.UserData.WinCount++;
            }

            RankLab.text = rank.ToString();

            if (rank > 1)
            {
                TitleLab.text = MultiLanguageMgr.GetText(51003);
                if (player != null)
                {
                    // Rich text that puts the eliminating player's name at size 60 in their hole
                    // colour. HoleColor is trimmed and placed after # as the colour value.
                    string content = string.Format("{0}<color=#{1}><size=60>{2}</size></color>{3}", MultiLanguageMgr.GetText(20010), player.HoleColor.Trim(), player.PlayerName, MultiLanguageMgr.GetText(20011));
                    BeEatLab.text = content;
                }
                else
                {
                    // Hidden when no player is given; nothing in this file shows it again.
                    BeEatLab.gameObject.SetActive(false);
                }
            }
            else
            {
                TitleLab.text = MultiLanguageMgr.GetText(51004);
                BeEatLab.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemvoeListener(this);
        }
    }
}
