/*
 * An in-game HUD panel that opens the game-start child panel, reads its widgets from UIComponents,
 * adds a UiPlayMediator at runtime and subscribes to the speed-up events. Every frame it does one
 * of two things. In mode 3 it updates a progress bar from the player's score against
 * BuildingPool.Sum; otherwise it redraws a top-three leaderboard plus a separate row for the local
 * player. The speed-up flow is split across methods. OpenSpeedUpBtn shows the button and may pause
 * the game behind a guide overlay. BtnClick then resumes the game and either grants a free use,
 * spends a prop or requests an ad. OnBtnSpeedUpEvent, run on "SpeedUpClick", sets the global
 * speed-up flag and raises the effect events. The listeners added in Awake are removed in
 * OnDestroy.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// UI游戏面板
    /// </summary>
    public class UiPlayPanel : UiPanel
    {
        public UiPlayMediator Mediator;
        public Text LabDownTime;
        public Text LabKillPlayer;
        public Text LabKillPlayerTips;
        public Text LabRestTimeTips;
        public Transform TrPlayers;
        public Transform Tr_KillCount;
        public Transform TrHoleUp;
        public Transform TrKillPlayerTips;
        public Transform TrRestTimeTips;
        public GameObject ObjResurrection;
        public GameObject TopLeft;
        public GameObject TopRight;

        public GameObject Obj_Progress;
        public Slider Slider_Progress;
        public Text Lab_MaxScore;
        public Text Lab_Progress;
        public Button Btn_SpeedUp;
        public Text Lab_num;
        public Image Img_GuideBack;
        public Image Img_back;
        public Image Img_Ads;
        /// <summary>
        /// This becomes true once the free speed-up from the first game has been used. From then
        /// on, OpenSpeedUpBtn and OnOpenSpeedBtnEvent return at once.
        /// </summary>
        public bool isGuide=false;
        protected override void Awake()
        {
            base.Awake();
            // The start child panel is created and shown before any widget lookups take place.
            NewChildPanel<UiPlayGameStartPanel>("UI/UiPlay/UiPlayGameStartPanel").Show();

            LabRestTimeTips = (Text)UIComponents["Lab_RestTimeTips"];
            LabKillPlayerTips = (Text)UIComponents["Lab_KillPlayerTips"];
            LabKillPlayer = (Text)UIComponents["Lab_KillCount"];
            LabDownTime = (Text)UIComponents["Lab_DownTime"];

            TrPlayers = (Transform)UIComponents["Tr_Players"];
            Tr_KillCount = (Transform)UIComponents["Tr_KillCount"];
            TrHoleUp = (Transform)UIComponents["Tr_HoleUp"];
            TrKillPlayerTips = (Transform)UIComponents["Tr_KillPlayerTips"];
            TrRestTimeTips = (Transform)UIComponents["Tr_RestTimeTips"];

            ObjResurrection = (GameObject)UIComponents["Obj_Resurrection"];
            TopLeft = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
            TopRight = (GameObject)UIComponents["Obj_Anchor_RightUp"];

            // The top-left and top-right anchors start hidden and remain so until
            // ActivePlayerPanel(true) is called.
            ActivePlayerPanel(false);

            Obj_Progress = (GameObject)UIComponents["Obj_Progress"];
            Slider_Progress = (Slider)UIComponents["Slider_Progress"];
            Lab_MaxScore = (Text)UIComponents["Lab_MaxScore"];
            Lab_Progress = (Text)UIComponents["Lab_Progress"];
            Btn_SpeedUp= (Button)UIComponents["Btn_SpeedUp"];
            Lab_num = (Text)UIComponents["Lab_num"];
            Img_back = (Image)UIComponents["Img_back"];
            Img_Ads = (Image)UIComponents["Img_Ads"];

            Img_GuideBack = (Image)UIComponents["Img_GuideBack"];
            // The mediator is added at runtime and kept in this field. UpdatePlayerdScore and the
            // resurrect panel reach it through the field.
            Mediator = gameObject.AddComponent<UiPlayMediator>();

            // The container is activated but all of its children are hidden, so every tip starts
            // off while the parent stays active.
            TrRestTimeTips.gameObject.SetActive(true);
            TrRestTimeTips.HideAllChild();

            // Both handlers are unsubscribed in OnDestroy using the same delegates.
            EventControl.AddListener<bool>(this, "BtnSpeedUpState", OpenSpeedUpBtn);
            EventControl.AddListener(this, "SpeedUpClick", OnBtnSpeedUpEvent);
            SoundManager.SoundVolume(0.9f);
        }

        protected override void Start()
        {
            base.Start();
            // Start runs after Awake, so TopLeft and TopRight have already been fetched here.
            ScreenAdapter.Instance.ChangeTopAchor(TopLeft.transform);
            ScreenAdapter.Instance.ChangeTopAchor(TopRight.transform);

            // Modes 1 and 2 hide the progress bar. Mode 3 shows it and hides the leaderboard and
            // the kill count. Any other mode keeps the prefab's defaults.
            if (CommonData.GameMode == 1 || CommonData.GameMode == 2)
            {
                Obj_Progress.SetActive(false);
            }
            if (CommonData.GameMode == 3)
            {
                string maxStr= MultiLanguageMgr.GetText(10008);
                // The label shows the localized text, a full-width colon, and then the stored best
                // progress for the current map followed by a percent sign.
                Lab_MaxScore.text = string.Format(maxStr+"：{0}%", HoleDataMgr.UserData.GetMaxProgress(HoleDataMgr.UserData.CurMapId));
                TrPlayers.gameObject.SetActive(false);
                Tr_KillCount.gameObject.SetActive(false);
                Obj_Progress.SetActive(true);
            }
        }

        public override void Show()
        {
            base.Show();
            //游戏按钮记录
            HoleDataMgr.UserData.lastOperate = "last_playing";
            // Banner ads appear only after more than two games have been played, and only for
            // users without VIP.
            if (HoleDataMgr.UserData.PlayGameCount > 2 && !HoleDataMgr.UserData.buyVip)
            {
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.bannerAds);
            }
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_SpeedUp")
            {
                // Slot 3 of the task arrays counts speed-up presses. Once the count reaches the
                // configured target, the slot's state becomes 2, unless it already holds 3.
                HoleDataMgr.UserData.CurrRwCompletion[3] ++;
                if (HoleDataMgr.UserData.CurrRwCompletion[3] >= int.Parse(ConfigMgr.GetRwInfoCompleteByType(3)) && HoleDataMgr.UserData.CurrRwLevelsOver[3] != 3)
                {
                    HoleDataMgr.UserData.CurrRwLevelsOver[3] = 2;
                }
               // Because && binds tighter than ||, the free path runs when it is the first game
               // and the guide has not been used, or whenever WuXianJiaSu is set. It resumes play
               // without spending a prop or showing an ad. For example, PlayGameCount 0 with
               // isGuide false takes the free path, and PlayGameCount 5 with WuXianJiaSu false
               // takes the paid path.
               if (HoleDataMgr.UserData.PlayGameCount < 1 && !isGuide || HoleDataMgr.UserData.WuXianJiaSu)
                {
                    isGuide = true;
                    CommonData.IsPause = false;
                    EventControl.Dispatch(this, "Game_ContinueTimer");
                    Img_GuideBack.gameObject.SetActive(false);
                    Btn_SpeedUp.gameObject.SetActive(false);
                    // BtnSpeedUpClick is set here and on the prop path, but not on the ad path.
                    CommonData.BtnSpeedUpClick = true;
                }
                else
                {
                    // StopGameTip means that OpenSpeedUpBtn paused the game for this prompt. This
                    // branch therefore clears the tip, unpauses and resumes the timer before
                    // charging.
                    if (CommonData.StopGameTip)
                    {
                        CommonData.StopGameTip=false;
                        CommonData.IsPause = false;
                        Img_GuideBack.gameObject.SetActive(false);
                        Btn_SpeedUp.gameObject.SetActive(false);
                        EventControl.Dispatch(this, "Game_ContinueTimer");
                        // With zero or fewer props, an ad is requested instead of spending a prop.
                        if (HoleDataMgr.UserData.speedUpPropsNum <= 0)
                        {
                            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.guanggaojiasu);
                            Singleton<SDKManager>.Instance.Event("ClickAdsSpeedUp");
                            Btn_SpeedUp.gameObject.SetActive(false);
                        }
                        else
                        {
                            HoleDataMgr.UserData.speedUpPropsNum -= 1;
                            if (HoleDataMgr.UserData.speedUpPropsNum < 0)
                            {
                                HoleDataMgr.UserData.speedUpPropsNum = 0;
                            }
                            Lab_num.text = HoleDataMgr.UserData.speedUpPropsNum.ToString();
                            Btn_SpeedUp.gameObject.SetActive(false);
                            CommonData.BtnSpeedUpClick = true;
                        }
                    }
                    else
                    {
                        // The same charging logic as above, used when the prompt did not pause the
                        // game.
                        if (HoleDataMgr.UserData.speedUpPropsNum <= 0)
                        {
                            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.guanggaojiasu);
                            Singleton<SDKManager>.Instance.Event("ClickAdsSpeedUp");
                            Btn_SpeedUp.gameObject.SetActive(false);
                        }
                        else
                        {
                            HoleDataMgr.UserData.speedUpPropsNum -= 1;
                            if (HoleDataMgr.UserData.speedUpPropsNum < 0)
                            {
                                HoleDataMgr.UserData.speedUpPropsNum = 0;
                            }
                            Lab_num.text = HoleDataMgr.UserData.speedUpPropsNum.ToString();
                            Btn_SpeedUp.gameObject.SetActive(false);
                            CommonData.BtnSpeedUpClick = true;
                        }
                    }     
                }

               
            }
        }
        /// <summary>
        /// 加速广告回调/退出界面回调
        /// </summary>
        public void OnBtnSpeedUpEvent()
        {
            Debug.LogError("==============================================");
            // Runs on the "SpeedUpClick" event subscribed in Awake. It sets the global speed-up
            // flag and then raises the effect and speed-up events, in that order.
            CommonData.IsSpeedUp = true;
            Singleton<SDKManager>.Instance.Event("ClickSpeedUp");
            EventControl.Dispatch(this, "AddEffect");
            EventControl.Dispatch(this, "SpeedUpEvent");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemvoeListener<bool>(this, "BtnSpeedUpState", OpenSpeedUpBtn);
            EventControl.RemvoeListener(this, "SpeedUpClick", OnBtnSpeedUpEvent);
        }

        protected override void Update()
        {
            base.Update();
            if (CommonData.GameMode == 3)
            {
                // Progress is the score divided by BuildingPool.Sum as a float. Once it reaches 1,
                // Sum is raised to the score, which keeps later frames at or below 100%. For
                // example, a score of 30 with a Sum of 120 gives 0.25.
                var p = SceneMgr.Instance.Player.Score * 1.0f / BuildingPool.Sum;
                if (p >= 1) { BuildingPool.Sum = SceneMgr.Instance.Player.Score; }
                Slider_Progress.value = p;
                // Multiplying by 10000, flooring and dividing by 100 truncates the percentage to
                // two decimals. For example, p=0.123456 becomes 1234, and the label shows 12.34%.
                Lab_Progress.text = Math.Floor(p * 10000)/100+"%";
            }
            else
            {
                // The order of the list is taken as the ranking, so index 0 gets the crown.
                UpdatePlayerdScore(PlayerPool.GetPlayers());
            }
        }
        /// <summary>
        /// 设置顶部面板状态
        /// </summary>
        public void ActivePlayerPanel(bool state)
        {
            TopLeft.SetActive(state);
            TopRight.SetActive(state);
        }
        /// <summary>
        /// 更新角色得分/更新角色击杀数
        /// </summary>
        public void UpdatePlayerdScore(List<BasePlayer> list)
        {
            // Mode 2 shows GetOtherPlayerCount minus one as the remaining count. When that reaches
            // zero or less, the mediator ends the game; this check runs every frame.
            if (CommonData.GameMode == 2)
            {
                string zongshu = MultiLanguageMgr.GetText(20014);
                LabDownTime.text = string.Format("<size=36>{0}:{1}</size>", zongshu, PlayerPool.GetOtherPlayerCount() - 1);
                if (PlayerPool.GetOtherPlayerCount() - 1 <= 0)
                {
                    Mediator.EndGame(null);
                }
            }
            // Rows 0 to 2 show the top three, and row 3 is kept for the local player when they
            // rank lower. For example, a local player at index 5 shows row 3 with rank 6, while a
            // local player at index 1 hides row 3.
            for (int i = 0; i < list.Count; i++)
            {
                var tmpPlayer = list[i];
                tmpPlayer.ActiveHuangguan(i == 0);
                if (i < 3)
                {
                    UpdateItemInfo(i, TrPlayers.GetChild(i), tmpPlayer);
                    if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
                    {
                        TrPlayers.GetChild(3).gameObject.SetActive(false);
                    }
                    // Top rows at or beyond GetOtherPlayerCount are hidden after they have been
                    // filled.
                    if (i >= PlayerPool.GetOtherPlayerCount())
                    {
                        TrPlayers.GetChild(i).gameObject.SetActive(false);
                    }
                }
                else if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    TrPlayers.GetChild(3).gameObject.SetActive(true);
                    UpdateItemInfo(i, TrPlayers.GetChild(3), tmpPlayer);
                }
            }
        }
        /// <summary>
        /// 更新排行条目
        /// </summary>
        private void UpdateItemInfo(int cnt, Transform tr, BasePlayer tmpPlayer)
        {
            var LabScore = tr.GetTextByName("LabScore");
            if (CommonData.GameMode == 1)
            {
                string paiHangStr = MultiLanguageMgr.GetText(20015);
                // A mode 1 row shows the 1-based rank, the score with its localized suffix, and
                // then the name. For example, index 0 with a score of 120 starts with "1 - 120".
                LabScore.text = string.Format("{0} - {1}{2}  {3}", cnt + 1,tmpPlayer.Score,paiHangStr, tmpPlayer.PlayerName);
            }

            if (CommonData.GameMode == 2)
            {
                string curOwnStr= MultiLanguageMgr.GetText(20016);
                LabScore.text = string.Format("{0}:{1} - {2}", curOwnStr, tmpPlayer.HoleLevel, tmpPlayer.PlayerName);
            }

            // The local player's row gets a background in their skin colour at alpha 180/255
            // (about 0.71) and white text. Every other row has no background and its text in that
            // player's skin colour.
            if (tmpPlayer.PlayerName == HoleDataMgr.UserData.UserName)
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(true);
                tr.GetImageByName("ColorImage").color = new Color(tmpPlayer.SkinColor.r, tmpPlayer.SkinColor.g, tmpPlayer.SkinColor.b, 180.0f / 255);
                LabScore.color = Color.white;
            }
            else
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(false);
                LabScore.color = tmpPlayer.SkinColor;
            }
        }
        /// <summary>
        /// This is the handler for "BtnSpeedUpState". In the first game or when StopGameTip is set,
        /// it pauses the game, shows the guide overlay and stops the timer, and then it sets the
        /// button to the requested state. In the first game or with WuXianJiaSu, both cost badges
        /// are hidden. Otherwise, zero or fewer props shows the ad badge, and a positive count
        /// shows the prop badge together with the count.
        /// </summary>
        public void OpenSpeedUpBtn(bool state)
        {
            if (isGuide)
                return;
            if (HoleDataMgr.UserData.PlayGameCount < 1 && !isGuide || CommonData.StopGameTip)
            {
                CommonData.IsPause = true;
                Img_GuideBack.gameObject.SetActive(true);
                EventControl.Dispatch(this, "Game_StopTimer");
            }
            Btn_SpeedUp.gameObject.SetActive(state);
            if (HoleDataMgr.UserData.PlayGameCount<1 || HoleDataMgr.UserData.WuXianJiaSu )
            {
                Img_back.gameObject.SetActive(false);
                Img_Ads.gameObject.SetActive(false);
            }
            else
            {
                if (HoleDataMgr.UserData.speedUpPropsNum <= 0)
                {
                    Img_back.gameObject.SetActive(false);
                    Img_Ads.gameObject.SetActive(true);
                }
                else
                {
                    Img_back.gameObject.SetActive(true);
                    Img_Ads.gameObject.SetActive(false);
                }
                Lab_num.text = HoleDataMgr.UserData.speedUpPropsNum.ToString();
            }         
        }
        /// <summary>
        /// Applies the same first-game guide pause as OpenSpeedUpBtn, but leaves the button and
        /// badges unchanged.
        /// </summary>
        public void OnOpenSpeedBtnEvent()
        {
            if (isGuide)
                return;
            if (HoleDataMgr.UserData.PlayGameCount < 1 && !isGuide )
            {
                CommonData.IsPause = true;
                Img_GuideBack.gameObject.SetActive(true);
                EventControl.Dispatch(this, "Game_StopTimer");
            }
        }
    }
}
