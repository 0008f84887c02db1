/*
 * Runs the main menu screen of the hole game from the shared save data in HoleDataMgr.UserData and
 * the static flags in CommonData. Awake casts the panel, subscribes to an ad-result event and
 * starts a once-per-second TimerCount tick that saves data and drives the reward buttons and their
 * pulse tweens. RefreshUI fills the score, mode and map labels and sets button visibility from
 * play counts. A single HoleSkin preview object is rebuilt by InitHoleSkin whenever SkinSwitch
 * cycles owned skins or ShowAdsSkin previews an unowned one for an ad trial. UserUpLevel turns
 * stored experience into levels, and UpdatePlayerInfo shows them as tiers and stars.
 */
using System;
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;

namespace BlackHole
{
    public class UiMenuMediator : UiMediator
    {
        /// <summary>
        /// Assigned in Awake from the base Panel, and every method here reaches its widgets through
        /// it, so none of them can run before Awake.
        /// </summary>
        public UiMenuPanel UiMenuPanel;
        /// <summary>
        /// The one preview object in the scene; InitHoleSkin destroys it and creates a new one on
        /// each call.
        /// </summary>
        public HoleSkin Skin;
        /// <summary>
        /// Cached by RefreshUI and read on each TimerCount tick; it starts true, so until RefreshUI
        /// runs the free button depends only on freeAwardCount.
        /// </summary>
        private bool freeNdAdsReady = true;
        /// <summary>
        /// An unowned skin picked by ShowAdsSkin; it is kept between calls and replaced only once
        /// the player owns it.
        /// </summary>
        public int tempSkinId = 0;
        /// <summary>
        /// Last tier set by SetDuanweiAndXing; it is left unchanged when that tier has no matching
        /// child object.
        /// </summary>
        public int DuanWei = 0;
        public int Level;
        public int CurExp;
        /// <summary>
        /// Keeps its previous value when the current level has no row in UserLevelConfig.
        /// </summary>
        public int UpLevelNeedExp;
        public string Bedge;
        /// <summary>
        /// Null means no tween exists; the Scale methods create a tween only when it is null, and
        /// the Kill methods set it back to null.
        /// </summary>
        Tweener ndScale;
        Tweener ndRotate;
        Tweener onlineScale;
        /// <summary>
        /// Recomputed on every tick: it is cleared first, then set to true when one of the
        /// online-award stages matches.
        /// </summary>
        public bool isShowOnlineAward = false;

        /// <summary>
        /// Incremented on every SkinSwitch; it is not read in this class.
        /// </summary>
        public int clickSkinCount;
        public bool IsShowAdsSkin;
        protected override void Awake()
        {
            base.Awake();
            UiMenuPanel = (UiMenuPanel)Panel;
            // Removed again in OnDestroy through RemvoeListener(this).
            EventControl.AddListener<string, bool>(this, "mianfeipifu", TryUsingAdsCallBack);
			// Called once right away so the buttons are set without waiting a second, then every
			// second; each call that passes the PlayGameCount check adds one to
			// UserData.TimerCount.
			TimerCount();
            InvokeRepeating("TimerCount", 1f, 1f);
        }
       protected override void Start()
        {
            base.Start();
            ScreenAdapter.Instance.ChangeTopAchor(UiMenuPanel.Obj_Anchor_LeftUp.transform);
            ScreenAdapter.Instance.ChangeTopAchor(UiMenuPanel.ObjAnchorRightUp.transform);
        }

        public void RefreshUI()
        {
            // The result is cached for TimerCount, so ad readiness is only checked again on the
            // next RefreshUI.
            freeNdAdsReady = AdsManager.Instance.AdsReady(AdsManager.Instance.mianfeiniudan3);
            string scoreTitle = MultiLanguageMgr.GetText(10007);
            string progressTitle = MultiLanguageMgr.GetText(10008);
            // Modes 1 and 2 show the best score; any other mode shows the best progress followed
            // by a percent sign.
            if (HoleDataMgr.UserData.GameModel == 1 || HoleDataMgr.UserData.GameModel == 2)
            {
                UiMenuPanel.Lab_maxScore.text = scoreTitle + "：" + HoleDataMgr.UserData.GetMaxScore(HoleDataMgr.UserData.CurMapId);
            }
            else
            {
                UiMenuPanel.Lab_maxScore.text = progressTitle + "：" + HoleDataMgr.UserData.GetMaxProgress(HoleDataMgr.UserData.CurMapId) + "%";
            }

            string[] mapColor = {"09afba","1ece9e","b9552e ","e28413","389346","e44a9f" };
            string[] modeColor = { "eea228", "a85fd2", "5b99e7" };
            // Both arrays are indexed directly, so GameModel must be 1 to 3 and CurMapId 0 to 5,
            // or an index exception is thrown; for example, GameModel 2 reads modeColor[1].
            UiMenuPanel.Img_ModeTag.color = modeColor[HoleDataMgr.UserData.GameModel-1].ConvertToColor();
            UiMenuPanel.Img_MapTag.color = mapColor[HoleDataMgr.UserData.CurMapId].ConvertToColor();

            // Text ids are found by offset, so GameModel 3 gives 10503 and CurMapId 0 gives 80001.
            int modeId = 10500 + HoleDataMgr.UserData.GameModel;
            int mapId = 80001 + HoleDataMgr.UserData.CurMapId;
            UiMenuPanel.Lab_Mode.text = MultiLanguageMgr.GetText(modeId);
            UiMenuPanel.Lab_Map.text = MultiLanguageMgr.GetText(mapId);
            // Before the first game every bottom button and grid child is hidden; after it, all
            // bottom children are shown but only the first three grid children.
            if (HoleDataMgr.UserData.PlayGameCount == 0)
            {
                UnityExtend.HideAllChild(UiMenuPanel.Obj_botBtn);
                UnityExtend.HideAllChild(UiMenuPanel.Tr_BtnsGrid.gameObject);
            }
            else
            {
                for (int i = 0; i < UiMenuPanel.Obj_botBtn.transform.childCount; i++)
                {
                    UiMenuPanel.Obj_botBtn.transform.GetChild(i).gameObject.SetActive(true);
                }
                UiMenuPanel.Tr_BtnsGrid.GetChild(0).gameObject.SetActive(true);
                UiMenuPanel.Tr_BtnsGrid.GetChild(1).gameObject.SetActive(true);
                UiMenuPanel.Tr_BtnsGrid.GetChild(2).gameObject.SetActive(true);
            }

            // For example, with PlayGameCount 3 and both free counts at 1, the tag is shown,
            // Obj_mode and the tips are hidden, and the title is shown. The title check uses
            // activeInHierarchy, so it also depends on whether the parents are active.
            UiMenuPanel.Img_ModeTag.gameObject.SetActive(HoleDataMgr.UserData.PlayGameCount > 2);
            UiMenuPanel.Obj_mode.SetActive(HoleDataMgr.UserData.PlayGameCount <= 2);
            UiMenuPanel.Obj_modelTips.SetActive(HoleDataMgr.UserData.PlayGameCount > 2 && (HoleDataMgr.UserData.challengeFreeCount == 0 || HoleDataMgr.UserData.personalFreeCount == 0));
            UiMenuPanel.Obj_modeTitle.SetActive(!UiMenuPanel.Obj_mode.activeInHierarchy && !UiMenuPanel.Obj_modelTips.activeInHierarchy);
        }

        /// <summary>
        /// 主UI 状态
        /// </summary>
        /// <param name="state"></param>
        public void MainUIState(bool state)
        {
            // UserUpLevel hides these three anchor groups before it opens the level-up panel.
            UiMenuPanel.ObjAnchorRightUp.SetActive(state);
            UiMenuPanel.Obj_Anchor_LeftUp.SetActive(state);
            UiMenuPanel.Obj_Anchor_Bottom.SetActive(state);
        }

        public void InitHoleSkin(int _tempSkinId = -1)
        {
            // Any existing preview is destroyed first, so the check further down always finds Skin
            // null and a new object is built.
            if (Skin != null)
            {
                Destroy(Skin.gameObject);
                Skin = null;
            }
            var userData = HoleDataMgr.UserData;
            int curId = userData.CurSkin;
            // The default -1 uses CurSkin; any other id is shown without changing CurSkin, which
            // is how ShowAdsSkin previews a skin the player doesn't own.
            if(_tempSkinId != -1)
            {
                curId = _tempSkinId;
            }
            if (Skin == null)
            {
                var go = SceneMgr.Instance.SceneCanvas.CreateLocalChild(GetHolePrefab(curId));
                Skin = go.AddComponent<HoleSkin>();
                // Column 13 of the current map's scene row holds an "x|z" pair; it is parsed with
                // the invariant culture so the decimal point does not depend on the device locale,
                // so "1.5|-2" puts the preview at (1.5, 0, -2).
                string[] holePos = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][13].Split('|');

                Skin.transform.position = new Vector3(float.Parse(holePos[0], CultureInfo.InvariantCulture), 0f, float.Parse(holePos[1], CultureInfo.InvariantCulture));
                Skin.transform.localScale = Vector3.one * 6;
                Skin.transform.GetChildByName("ColliderTrigger").gameObject.SetActive(false);
            }
            Skin.gameObject.SetActive(true);
            // The object is activated before Change applies the skin id.
            Skin.Change(curId);
        }

        private static GameObject GetHolePrefab(int index)
        {
            if (!ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                Log.Error("load hole error..." + index);
            }
            // Column 6 of the skin's config row names the prefab under Resources/Prefabs/Hole.
            return Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[index.ToString()][6]);
        }

        public void ActiveChangeSkinPanel(bool state)
        {
            // Opening the skin panel hides the preview. Closing it rebuilds the preview from
            // CurSkin, which drops any ad-trial preview, and clears the new-skin tags. On the
            // opening path Skin must already exist.
            if (state == true)
            {
                Panel.GetChildPanel<UiSkinPanel>().Show();
            }
            else
            {
                Panel.GetChildPanel<UiSkinPanel>().Hide();
                InitHoleSkin();
                UiMenuPanel.ClearNewSkinTag();
            }
            Skin.gameObject.SetActive(!state);
        }

        public void RemoveAds()
        {
            SDKManager.Instance.Pay("hole0002", "去除广告", "18", string.Empty);
        }

        /// <summary>
        /// 微信链接奖励，加100金币
        /// </summary>
        public void WXLinkReward()
        {
            // The flag is cleared before GoWechatApp is called, not inside its callback.
            HoleDataMgr.UserData.IsExistLinkReward = false;
            // The callback hides the link button, adds 100 coins, shows the coin tip and
            // dispatches CoinUpdate so other listeners refresh.
            WechatAdsManager.Instance.GoWechatApp(() =>
            {
                UiMenuPanel.Btn_Link.gameObject.SetActive(false);
                HoleDataMgr.UserData.CurCoin += 100;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + 100.ToString(), false);
                EventControl.Dispatch(this, "CoinUpdate");
            });                       
        }

        public bool UserUpLevel(bool isShowTips)
        {
            // Works on copies in the fields and writes both values back to UserData on each level
            // gained.
            CurExp = HoleDataMgr.UserData.CurExp;
            Level = HoleDataMgr.UserData.Level;
            bool isUpLevel = false;

            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                Bedge = ConfigMgr.UserLevelConfig[Level.ToString()][2];
            }

            // Example: at level 3 needing 100 with 250 exp, the loop goes to level 4 with 150
            // left. If level 4 needs 120, it goes on to level 5 with 30 left, and stops if level 5
            // needs more than 30. Levels stop rising at 22.
            while (CurExp >= UpLevelNeedExp && Level<=21)//22级
            {
                isUpLevel = true;
                CurExp = CurExp - UpLevelNeedExp;
                Level++;
                HoleDataMgr.UserData.CurExp = CurExp;
                HoleDataMgr.UserData.Level = Level;
                // At level 22 no new requirement is read, so UpLevelNeedExp keeps the level 21
                // value.
                if (Level <= 21 && ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                {
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
                }
            }
            if (isUpLevel&& isShowTips)
            {
                MainUIState(false);
                UiMenuPanel.ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel").UpdateUpLevelInfo(Level);
            }

            // The display is refreshed even when no level was gained.
            UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);
            return isUpLevel;
        }

        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            // At level 22 or above, the badge, experience bar and coin label are all left as they
            // are.
            if (level > 21)
            {
                return;
            }
            SetDuanweiAndXing(UiMenuPanel.TrBedge, level);
            // Multiplying by 1f avoids integer division, so 30 exp out of 150 gives 0.2.
            UiMenuPanel.ExpSlider.fillAmount = curExp * 1f / maxExp;
            UiMenuPanel.Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();            
        }

        /// <summary>
        /// 设置等级段和星星
        /// </summary>
        private void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duan;
            int xing;
            // Levels 1 to 6 use three stars per tier in tiers 1 and 2, and later levels use five
            // stars per tier starting at tier 3. For example, level 5 gives tier 2 with 2 stars,
            // level 12 gives tier 4 with 1 star, and level 21 gives tier 5 with 5 stars.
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
            // Tier objects are found by child name; if none is found, every tier stays hidden and
            // DuanWei is not updated.
            Transform trGo = trParent.Find(duan.ToString());
            if (trGo == null)
            {
                return;
            }
            trGo.gameObject.SetActive(true);
            UnityExtend.HideAllChild(trGo);
            // The tier object needs at least as many children as stars, which is 3 in the first
            // two tiers and 5 after that.
            for (int i = 0; i < xing; i++)
            {
                trGo.GetChild(i).gameObject.SetActive(true);
            }
            DuanWei = duan;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemvoeListener(this);
        }

        /// <summary>
        /// 奖励倒计时
        /// </summary>
        public void TimerCount()
        {
            // The data is saved on every tick, even before the first game; until a game has been
            // played nothing else happens and the counter does not rise.
            HoleDataMgr.Save();
            if (HoleDataMgr.UserData.PlayGameCount < 1)
                return;

            HoleDataMgr.UserData.TimerCount++;
            // Once the coins cover AwardPay, the red dot is shown and the button pulses; otherwise
            // the pulse is stopped and its scale reset.
            if (HoleDataMgr.UserData.CurCoin >= AwardPay())//进入动画按钮
            {
                UiMenuPanel.Obj_ndRed.SetActive(true);
                ScaleNdBtn();
            }
            else
            {
                UiMenuPanel.Obj_ndRed.SetActive(false);
                KillScaleNd();
            }

            //免费牛蛋按钮
            if (HoleDataMgr.UserData.freeAwardCount < 3 && freeNdAdsReady)
            {
                // The button is shown while fewer than 3 free awards have been used and the ad was
                // ready at the last RefreshUI.
                UiMenuPanel.Obj_freend.SetActive(true);
            }
            else
            {
                UiMenuPanel.Obj_freend.SetActive(false);
            }


            //进入动画、在线奖励按钮
            UiMenuPanel.Lab_ndTimer.text = string.Empty;
            // Every tick resets the labels, positions, icon and flag, so each branch below starts
            // from a hidden state.
            UiMenuPanel.Lab_jlTimer.text = string.Empty;

            UiMenuPanel.RectTr_lucknd.anchoredPosition = Vector2.zero;
            UiMenuPanel.RectTr_onlineTime.anchoredPosition = Vector2.zero;
            UiMenuPanel.Obj_freeIcon.SetActive(false);
            isShowOnlineAward = false;

            //在0分钟出现
            if (HoleDataMgr.UserData.TimerCount >= 0 && !HoleDataMgr.UserData.awardStep1)
            {
                // Only the first and the last stage set CommonData.freeAward.
                CommonData.freeAward = true;

                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            //在在线满7分钟出现
            else if (HoleDataMgr.UserData.TimerCount >= 7 * 60 && HoleDataMgr.UserData.TimerCount < 15 * 60 && !HoleDataMgr.UserData.awardStep2)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            //在在线满15分钟出现
            else if (HoleDataMgr.UserData.TimerCount >= 15 * 60 && HoleDataMgr.UserData.TimerCount < 30 * 60 && !HoleDataMgr.UserData.awardStep3)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else if (HoleDataMgr.UserData.TimerCount >= 30 * 60 && HoleDataMgr.UserData.TimerCount < 45 * 60 && !HoleDataMgr.UserData.awardStep4)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            //在在线满45分钟出现
            else if (HoleDataMgr.UserData.TimerCount >= 45 * 60 && !HoleDataMgr.UserData.awardStep5)
            {
                CommonData.freeAward = true;
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else
            {
                // When no stage applies, the online button's pulse is stopped.
                KillScaleOnline();
            }
        }

        private void ScaleNdBtn()
        {
            if (ndScale == null)
            {
                // After a 3 second delay the button scales to 0.95 over 0.6 seconds, and 6 yoyo
                // loops make three shrink-and-return cycles. OnComplete restarts it, delay
                // included, and SetAutoKill(false) keeps the tween alive so Restart can run.
                // Because it is created only when null, repeated ticks don't stack tweens.
                ndScale = UiMenuPanel.Btn_Luckynd.transform.DOScale(0.95f, 0.6f).SetEase(Ease.Linear).SetDelay(3f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                {
                    ndScale.Restart();
                });
                ndScale.SetAutoKill(false);
            }
        }

        private void KillScaleNd()
        {
            // The tween is only killed while it is playing; after that the scale is reset and the
            // handle set to null, so the next ScaleNdBtn builds a new tween.
            if (ndScale != null && ndScale.IsPlaying())
            {
                ndScale.Kill();
                UiMenuPanel.Btn_Luckynd.transform.localScale = Vector3.one;
                ndScale = null;
            }
        }

        /// <summary>
        /// Type 1 to 3 selects which SDK event is sent when the tween is first created; the default
        /// -1 sends none.
        /// </summary>
        private void ScaleOnlineBtn(int type = -1)
        {
            if (onlineScale == null)
            {
                //SDK打点
                if (type == 1)
                {
                    Singleton<SDKManager>.Instance.Event("show_stage1");
                }
                else if (type == 2)
                {
                    Singleton<SDKManager>.Instance.Event("show_stage2");
                }
                else if (type == 3)
                {
                    Singleton<SDKManager>.Instance.Event("show_stage3");
                }
                onlineScale = UiMenuPanel.Btn_onlineAward.transform.DOScale(0.95f, 0.6f).SetEase(Ease.Linear).SetDelay(3f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                    {
                        onlineScale.Restart();
                    });
                onlineScale.SetAutoKill(false);
            }
        }

        private void KillScaleOnline()
        {
            if (onlineScale != null && onlineScale.IsPlaying())
            {
                onlineScale.Kill();
                UiMenuPanel.Btn_onlineAward.transform.localScale = Vector3.one;
                onlineScale = null;
            }
        }

        private void RotateBtn()
        {
            if (ndRotate == null)
            {
                ndRotate = UiMenuPanel.Btn_Luckynd.transform.DORotate(new Vector3(0, 0, 12), 0.4f).SetEase(Ease.Linear).SetDelay(3f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                 {
                     ndRotate.Restart();
                 });
                ndRotate.SetAutoKill(false);
            }
        }

        private void KillRotateBtn()
        {
            if (ndRotate != null && ndRotate.IsPlaying())
            {
                ndRotate.Kill();
                UiMenuPanel.Btn_Luckynd.transform.localEulerAngles = Vector3.zero;
                ndRotate = null;
            }
        }

        private string FormatTime(int s)
        {
            int m = Mathf.FloorToInt(s / 60);
            if (m > 0)
            {
                s %= 60;
            }
            string str = string.Empty;
            if(MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
            {
                str = m + "分" + s + "秒后免费";
            }
            else
            {
                str = m + ":" + s + "s Free";
            }
            return str;
        }

        private int AwardPay()
        {
            // The cost rises by 10 for each award, so an awardCount of 3 gives 110.
            return 80 + 10 * HoleDataMgr.UserData.awardCount;
        }

        public void AddAward()
        {
        }

        public void AwardAddState(bool state)
        {
            UiMenuPanel.Obj_tipsAward.SetActive(state);
        }

        public void CoinFlyEffect(int addNum)
        {
            FlyMove lm = UiMenuPanel.Tr_FlyCoinIcon.GetComponent<FlyMove>();
            int startCoin = HoleDataMgr.UserData.CurCoin;
            int resultCoin = HoleDataMgr.UserData.CurCoin + addNum;
            // The coins are added to the data at once, while the label is rolled from startCoin to
            // resultCoin only after the flight ends.
            HoleDataMgr.UserData.CurCoin += addNum;
            // Random.Range(0, 2) returns 0 or 1, so half the time pos2 is mirrored on x; the
            // mirror is written back, so each flip starts from the current side.
            lm.pos2.localPosition = (UnityEngine.Random.Range(0, 2) == 0) ? lm.pos2.localPosition : new Vector3(-lm.pos2.localPosition.x, lm.pos2.localPosition.y, lm.pos2.localPosition.z);

            // When the tip calls back, the icon is shown and set flying; when the flight ends, the
            // label rolls, the icon is hidden and it goes back to the position saved before the
            // flight.
            PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + addNum, false, () =>
            {
                Vector3 localPos = UiMenuPanel.Tr_FlyCoinIcon.localPosition;
                UiMenuPanel.Tr_FlyCoinIcon.gameObject.SetActive(true);
                lm.isFly = true;
                lm.callBack = () =>
                {
                    Sequence s = DOTween.Sequence();
                    s.SetAutoKill(true);
                    // The last argument uses integer division, so adding 100 gives 5 and any
                    // amount under 20 gives 0.
                    AnimMgr.ChangeRollNum(s, UiMenuPanel.Lab_Coin, startCoin, resultCoin, (int)(addNum / 20));
                    UiMenuPanel.Tr_FlyCoinIcon.gameObject.SetActive(false);
                    UiMenuPanel.Tr_FlyCoinIcon.localPosition = localPos;
                };
            });
        }

        public void MMSClick()
        {
            // Players who bought VIP never count clicks or see these ads.
            if (HoleDataMgr.UserData.buyVip)
                return;

            if (HoleDataMgr.UserData.PlayGameCount > 1)
            {
                // CommonData is static, so the count survives this mediator; an ad is shown only
                // on the 2nd and 4th counted click.
                CommonData.MMSCount++;
                if (CommonData.MMSCount == 2 || CommonData.MMSCount == 4)
                {
                    AdsManager.Instance.ShowAds(AdsManager.Instance.dianjimoshi);
                }
            }
        }

        public void Buffjiacheng(string name, bool state)
        {
            // Only a successful result (state true) does anything. The close-award state is reset
            // and awardAdd is set, and the later SetActive(true) leaves the tip object active.
            if (state == true)
            {
                SDKManager.Instance.Event("powerup_use");
                CommonData.closeAwardCount = 0;
                CommonData.closeAward = false;
                CommonData.awardAdd = true;
                AwardAddState(false);
                UiMenuPanel.Obj_tipsAward.SetActive(true);
            }
        }

        /// <summary>
        /// 切换皮肤
        /// </summary>
        /// <param name="type">1：上一个皮肤 其他：下一个皮肤</param>
        public void SkinSwitch(int type)
        {
            //保证广告皮肤在 上一个和下一个都不显示时 创建
            UiMenuPanel.Btn_skinAds.gameObject.SetActive(false);
            // Each switch clears the ad-skin state and CommonData.IsTryUsingSkin, then rebuilds
            // the preview from the new CurSkin.
            IsShowAdsSkin = false;

            int minSkin = HoleDataMgr.UserData.MinSkinId();
            int maxSkin = HoleDataMgr.UserData.MaxSkinId();
            if (type == 1)
            {
                // Type 1 moves backward; at the lower bound it goes straight to maxSkin.
                if(HoleDataMgr.UserData.CurSkin == minSkin)
                {
                    HoleDataMgr.UserData.CurSkin = maxSkin;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
                else
                {
                    int tempIndex = HoleDataMgr.UserData.CurSkin - 1;
                    // Steps down past skins the player doesn't own and wraps from below minSkin to
                    // maxSkin. It stops only on an owned id, so at least one owned skin must be in
                    // range. Example: at skin 5 with skins 2 and 5 owned, ids 4 and 3 are skipped
                    // and 2 is chosen.
                    while (!HoleDataMgr.UserData.IsGetSkin(tempIndex))
                    {
                        tempIndex--;
                        if (tempIndex < minSkin)
                        {
                            tempIndex = maxSkin;
                        }
                    }
                    HoleDataMgr.UserData.CurSkin = tempIndex;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
            }
            else
            {
                if (HoleDataMgr.UserData.CurSkin == maxSkin)
                {
                    HoleDataMgr.UserData.CurSkin = minSkin;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
                else
                {
                    int tempIndex = HoleDataMgr.UserData.CurSkin + 1;
                    // Same scan going upward, wrapping from above maxSkin to minSkin.
                    while (!HoleDataMgr.UserData.IsGetSkin(tempIndex))
                    {
                        tempIndex++;
                        if (tempIndex > maxSkin)
                        {
                            tempIndex = minSkin;
                        }
                    }
                    HoleDataMgr.UserData.CurSkin = tempIndex;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }                
            }
        }

        /// <summary>
        /// 广告皮肤
        /// </summary>
        public void SkinUsingAds()
        {
            // Without a ready ad, only the network tip is shown and no skin id is stored.
            if (!AdsManager.Instance.AdsReady(AdsManager.Instance.mianfeipifu))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }
            // The id is stored before the ad plays; TryUsingAdsCallBack then only sets
            // IsTryUsingSkin and hides the button.
            CommonData.tryUsingSkinId = tempSkinId;
            AdsManager.Instance.ShowAds(AdsManager.Instance.mianfeipifu);
        }

        /// <summary>
        /// 广告皮肤按钮显示时，展示洞展示一个未拥有的皮肤
        /// </summary>
        public void ShowAdsSkin()
        {
            // The button stays visible only if it was already active and HaveAllLockSkin is false,
            // so once hidden this method will not show it again.
            IsShowAdsSkin = UiMenuPanel.Btn_skinAds.gameObject.activeSelf && !HoleDataMgr.UserData.HaveAllLockSkin();
            UiMenuPanel.Btn_skinAds.gameObject.SetActive(IsShowAdsSkin);
            if (IsShowAdsSkin)
            {
                // A new skin is picked only when the stored one is owned. Random.Range(1, 5) gives
                // an attribute from 1 to 4, and an empty result moves to the next one with attr %
                // 4 + 1, so 4 goes to 1 and 1 goes to 2.
                if (HoleDataMgr.UserData.IsGetSkin(tempSkinId))
                {
                    int attr = UnityEngine.Random.Range(1, 5);
                    List<int> skins = SkinAttr(attr);
                    while (skins.Count == 0)
                    {
                        attr = attr % 4 + 1;
                        skins = SkinAttr(attr);
                    }
                    tempSkinId = skins[UnityEngine.Random.Range(0, skins.Count)];
                }
                InitHoleSkin(tempSkinId);
            }
        }

        void TryUsingAdsCallBack(string name, bool state)
        {
            if (state == true)
            {
                SDKManager.Instance.Event("use_freeskin");
                CommonData.IsTryUsingSkin = true;
                UiMenuPanel.Btn_skinAds.gameObject.SetActive(false);
            }
        }
        List<int> SkinAttr(int _attr)
        {
            List<int> attrList = new List<int>();
            // Skin ids are read as string keys "0" to Count-1, and column 9 holds the attribute
            // value compared against _attr.
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                int attr = int.Parse(ConfigMgr.SkinConfig[i.ToString()][9]);
                if (_attr == attr && HoleDataMgr.UserData.IsGetSkin(i) == false)
                {
                    attrList.Add(i);
                }
            }
            return attrList;
        }
    }
}
