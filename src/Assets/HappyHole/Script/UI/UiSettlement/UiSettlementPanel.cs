/*
 * Runs the end-of-round result screen. On Awake it adds UiSettlementMediator and lets Init count
 * the game and run the mode's rank method. It then chooses the ad reward offer and shows the
 * watch-ad button only if that ad is ready. A watched ad comes back through the
 * Ads_DoubleCoinAward event to AdsDone, which grants extra gold and stars based on the mediator's
 * CurGlod and CurXing. The continue button either restarts a round through AdsContinueDone or
 * loads the game scene behind the loading panel to return.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace BlackHole
{
    public class UiSettlementPanel : UiPanel
    {
        public Button Btn_LookAt;
        public Text Lab_beishu;
        public Button Btn_Continue;
        public Button Btn_Return;
        public Transform Tr_Mode;
        public Image Img_Bg;
        public GameObject Obj_TipsCoinExp;
        public Text Lab_Coin;
        public Text Lab_Exp;
        public Text Lab_BtnDesc;
        UiSettlementMediator _mediator;

        bool awardBack = false;
        /// <summary>
        /// Holds the ad item offered by Btn_LookAt, chosen in AwardBeishu. It must be set before
        /// the readiness check in Awake and before the button click.
        /// </summary>
        AdsItem _adsType;

        protected override void Awake()
        {
            base.Awake();
            _mediator = gameObject.AddComponent<UiSettlementMediator>();
            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Lab_beishu = (Text)UIComponents["Lab_beishu"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            Btn_Return = (Button)UIComponents["Btn_Return"];
            // Continue and Return start hidden; Show reveals Continue after a delay.
            Btn_Return.gameObject.SetActive(false);
            Btn_Continue.gameObject.SetActive(false);
            Tr_Mode = (Transform)UIComponents["Tr_Mode"];
            Img_Bg = (Image)UIComponents["Img_Bg"];
            Obj_TipsCoinExp = (GameObject)UIComponents["Obj_TipsCoinExp"];
            Lab_Coin = (Text)UIComponents["Lab_Coin"];
            Lab_Exp = (Text)UIComponents["Lab_Exp"];
            Lab_BtnDesc = (Text)UIComponents["Lab_BtnDesc"];
            Tr_Mode.HideAllChild();
            EventControl.AddListener<string, bool>(this, "Ads_DoubleCoinAward", AdsDone);
            EventControl.AddListener<string, bool>(this, "Ads_ContinueGame", AdsContinueDone);
            Singleton<SDKManager>.Instance.Event("show_classic");
            HoleDataMgr.UserData.lastOperate = "last_gameover";
            // The order matters here. Init increments the play counters that AwardBeishu tests for
            // parity, and AwardBeishu sets _adsType before the readiness check below.
            Init();
            AwardBeishu();
            // The offer appears only when its ad is ready and either the SDK ads config is nonzero
            // or the user has played at least three games, counted after Init's increment.
            if (Singleton<AdsManager>.Instance.AdsReady(_adsType) && (Singleton<SDKManager>.Instance.GetAdsConfig() != 0 || HoleDataMgr.UserData.PlayGameCount >= 3))
            {
                Singleton<SDKManager>.Instance.Event("show_double");
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform, 1.2f, 0.5f);
            }
            else
            {
                Btn_LookAt.gameObject.SetActive(false);
            }
            //继续游戏成功
            if (CommonData.resetAdsAward)
            {
                CommonData.resetAdsAward = false;
                //重置看广告获取闪电图片
                CommonData.closeAward = false;
            }
        }

        /// <summary>
        /// Offers X5 on every even-numbered game of the session while fewer than two X5 rewards
        /// have been claimed, and X2 otherwise. For example, the second game with FourAwardCount 0
        /// shows X5 and starts the pulse, while the third game shows X2.
        /// </summary>
        void AwardBeishu()
        {
            if (HoleDataMgr.UserData.PlayGameCount > 0 && CommonData.FourAwardCount < 2 && CommonData.PlayGameCount % 2 == 0)
            {
                Singleton<SDKManager>.Instance.Event("show_4reward");
                _adsType = Singleton<AdsManager>.Instance.sibeijiangli;
                Lab_beishu.text = "X5";
                Effect();
            }
            else
            {
                Singleton<SDKManager>.Instance.Event("show_2reward");
                _adsType = Singleton<AdsManager>.Instance.jianglifanbei;
                Lab_beishu.text = "X2";
            }
        }

        //粒子抖动
        void Effect()
        {
            // Each pulse grows the label to 1.4 and tilts it 16 degrees over 0.6 s, swings it to
            // -16 over 0.3 s, then settles it back over 0.3 s. It then kills the tweens and
            // restarts by name after 1 s, so the loop runs until CancelInvoke.
            Lab_beishu.transform.DOScale(new Vector3(1.4f, 1.4f, 1), 0.6f);

            Lab_beishu.transform.DORotate(new Vector3(0, 0, 16f), 0.6f).OnComplete(() =>
            {
                Lab_beishu.transform.DORotate(new Vector3(0, 0, -16f), 0.3f).OnComplete(() =>
                {
                    Lab_beishu.transform.DORotate(Vector3.zero, 0.3f);
                    Lab_beishu.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
                     {
                         Lab_beishu.transform.DOKill();
                         Invoke("Effect", 1f);
                     });
                });
            });

        }
        public override void Show()
        {
            base.Show();
            Btn_Continue.gameObject.SetActive(false);
            // Only Chinese and English set this label; other languages keep the prefab text.
            // BtnClick compares this text to tell replay from return.
            if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
            {
                Lab_BtnDesc.text = "返回主界面";
            }
            else if (MultiLanguageMgr.LType == LanguageType.English)
            {
                Lab_BtnDesc.text = "Return";
            }
            // Continue appears four seconds after Show.
            gameObject.Invoke(4f, () =>
            {
                Btn_Continue.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_Continue.transform, 1f, 0.5f);
            });
        }

        public void Init()
        {
            // Map ids are 0-based, so the event name adds 1.
            Singleton<SDKManager>.Instance.Event("play_map" + (HoleDataMgr.UserData.CurMapId + 1).ToString());
            //play_map号（1-5）



            //玩儿了几次
            HoleDataMgr.UserData.PlayGameCount++;
            //添加豪礼内玩儿的次数
            if (CommonData.awardAdd)
            {
                CommonData.awardAddPlayCount += 1;
            }
            CommonData.PlayGameCount += 1;
            // Mode panels are children named by the mode number, and all of them were hidden in
            // Awake. A missing child throws NullReferenceException.
            Tr_Mode.Find(CommonData.GameMode.ToString()).gameObject.SetActive(true);
            if (CommonData.GameMode == 1)
            {
                _mediator.ClassicRank();
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635f, 532f);
            }
            else if (CommonData.GameMode == 2)
            {
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635f, 360f);
                _mediator.SurvivalRank();
                //不能在该模式下进入游戏并观看广告，即不能在连续的5把生存赛进入游戏并观看广告
                Log.Error("HoleDataMgr.UserData.watchChallengeAds == " + HoleDataMgr.UserData.watchChallengeAds);
                Log.Error(HoleDataMgr.UserData.challengeFreeCount);
                Log.Error(HoleDataMgr.UserData.challengeAdsCount);
                // Decides the next round's mode from the counters the rank method just updated.
                // Without ads, one free play sends the player back to mode 1; after watching ads,
                // three ad plays do. The resulting mode is saved to UserData.
                if ((!HoleDataMgr.UserData.watchChallengeAds && HoleDataMgr.UserData.challengeFreeCount >= 1) || (HoleDataMgr.UserData.watchChallengeAds && HoleDataMgr.UserData.challengeAdsCount >= 3))
                {
                    CommonData.SetGameMode(1);
                }

                HoleDataMgr.UserData.GameModel = CommonData.GameMode;
            }
            else
            {
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635f, 360f);
                _mediator.PersonRank();
                //不能在该模式下进入游戏并观看广告，即不能在连续的5把个人赛进入游戏并观看广告
                Log.Error("HoleDataMgr.UserData.watchPersonalAds == " + HoleDataMgr.UserData.watchPersonalAds);
                Log.Error(HoleDataMgr.UserData.personalFreeCount);
                Log.Error(HoleDataMgr.UserData.personalAdsCount);
                if ((!HoleDataMgr.UserData.watchPersonalAds && HoleDataMgr.UserData.personalFreeCount >= 1) || (HoleDataMgr.UserData.watchPersonalAds && HoleDataMgr.UserData.personalAdsCount >= 3))
                {
                    CommonData.SetGameMode(1);
                }

                HoleDataMgr.UserData.GameModel = CommonData.GameMode;
            }

        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            if (btn.name == "Btn_LookAt")
            {
                //看4倍奖励 
                if (Lab_beishu.text == "X5")
                {
                    // The label text tells which offer AwardBeishu chose.
                    Singleton<SDKManager>.Instance.Event("tap_4reward");
                }
                else
                {
                    Singleton<SDKManager>.Instance.Event("tap_2reward");
                }
                Singleton<SDKManager>.Instance.Event("tap_double");
                // When no ad is ready, the network tips panel is shown and nothing is granted.
                if (!Singleton<AdsManager>.Instance.AdsReady(_adsType))
                {
                    Debug.LogError("Unity ======= " + Singleton<AdsManager>.Instance.AdsReady(_adsType));
                    //弹出无网提示框
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                }
                else
                {
                    Singleton<AdsManager>.Instance.ShowAds(_adsType);
                }
            }
            else if (btn.name == "Btn_Continue")
            {
                // 判断返回或者继续
                if (Lab_BtnDesc.text == "再来一局")
                {
                    //翻倍奖励图片一局结束结算后显示两次，第二次还是用翻倍，第三次还是翻倍，两次之后用4倍
                    if (CommonData.awardAdd == true && CommonData.awardAddPlayCount >= 3)
                    {
                        // The award bonus ends once it has covered three plays.
                        CommonData.awardAdd = false;
                        CommonData.awardAddPlayCount = 0;
                    }
                    // Replay restarts directly through the same path as a successful continue ad.
                    AdsContinueDone(string.Empty, true);
                }
                else
                {
                    Singleton<SDKManager>.Instance.EventID(30000);
                    // Returning sets the result flag and stops the Effect loop with CancelInvoke.
                    // It also drops any trial skin so the next SetData uses the owned skin.
                    CommonData.ResultBackToMain = true;
                    CancelInvoke();
                    if (CommonData.IsTryUsingSkin == true)
                    {
                        CommonData.IsTryUsingSkin = false;
                        CommonData.tryUsingSkinId = -1;
                    }
                    //退出游戏，重新显示钻石翻倍图片
                    if (CommonData.awardAdd == true && CommonData.awardAddPlayCount >= 3)
                    {
                        CommonData.awardAdd = false;
                        CommonData.awardAddPlayCount = 0;
                    }
                    // The loading callback, registered before the scene load starts, may show an
                    // interstitial ad after more than one game for non-VIP users. It then closes
                    // this panel.
                    PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 10f, () =>
                    {
                        if (HoleDataMgr.UserData.PlayGameCount > 1 && !HoleDataMgr.UserData.buyVip)
                            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.shipinchaping);
                        CloseImmediate(false);
                    });

                    SceneManager.LoadScene("game");
                }


            }
            else if (btn.name == "Btn_GetSkin")
            {
                Hide();
                SoulEngine.UI.PanelRoot.WinPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel").ResultInit();
            }
        }

        bool adsDoneState = false;
        void AdsDone(string name, bool state)
        {
            Debug.LogError("  name ==============  " + name + " ,  coinAward === " + _mediator.CurGlod);

            // adsDoneState lets only the first successful callback grant the bonus on this panel,
            // and failed callbacks are ignored. SetData already credited the base reward, so X2
            // adds it once more and X5 adds it four times. With 100 gold, X2 ends at 200 and X5
            // ends at 500.
            if (!adsDoneState && state)
            {
                adsDoneState = true;
                CommonData.ClickDoubleAward = true;
                Btn_LookAt.gameObject.SetActive(false);
                //点击翻倍1次
                HoleDataMgr.UserData.DoubleCoinAwardCount++;
                int coinAward = _mediator.CurGlod;
                int expAward = _mediator.CurXing;


                if (Lab_beishu.text == "X5")
                {
                    coinAward = 4 * _mediator.CurGlod;
                    expAward = 4 * _mediator.CurXing;
                    CommonData.FourAwardCount++;
                    Singleton<SDKManager>.Instance.Event("reward_4reward");
                }
                else
                {
                    Singleton<SDKManager>.Instance.Event("reward_2reward");
                }


                HoleDataMgr.UserData.CurCoin += coinAward;
                HoleDataMgr.UserData.CurExp += expAward;
                CoinExpTips(coinAward, expAward);
            }
        }


        void CoinExpTips(int gold, int exp)
        {
            Lab_Coin.text = "+" + gold;
            Lab_Exp.text = "+" + exp;
            Obj_TipsCoinExp.SetActive(true);
            // The tip pops up and hides itself when the animation ends.
            AnimMgr.EnlargeAndCancleByOver(Obj_TipsCoinExp.transform, 1f, 0.4f, 1f, () =>
            {
                Obj_TipsCoinExp.SetActive(false);
            });
        }

        void AdsContinueDone(string name, bool state)
        {
            // A failed ad callback leaves the result screen unchanged.
            if (!state) return;
            Log.Debug(" ---------------- ");
            CommonData.SetGameOver(false);
            UnitySingleton<SceneMgr>.Instance.ResetScene();
            UnitySingleton<SceneMgr>.Instance.FollowCamera.ActiveGrey(false);
            UnitySingleton<SceneMgr>.Instance.FollowCamera.DefaultSetting();
            CloseImmediate(false);
            CommonData.ResultBackToMain = false;
            CommonData.ClickDoubleAward = false;
            // Clears the game-over state, the per-round flags and the building total before
            // loading the scene for the next round.
            BuildingPool.Sum = 0;
            SceneManager.LoadScene(CommonData.SceneName);
            // When loading finishes, the play panel opens and GameStart is dispatched with 2.
            PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 2f, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                EventControl.Dispatch<int>(this, "GameStart", 2);
            });
        }

        protected override void OnDestroy()
        {
            adsDoneState = false;
            base.OnDestroy();
            // Removes the listeners added in Awake.
            EventControl.RemvoeListener(this);
        }
    }
}
