/*
 * Runs the in-match HUD. It listens through EventControl for score, kill, hole level-up, death,
 * start and pause/resume events, and turns them into label updates and DOTween pop-up animations
 * on UiPlayPanel. One Timer component drives two countdowns: the match countdown that StartGame
 * begins, and the 15-second countdown that Update polls for in mode 2. StopTimer and ContinueTimer
 * pause and resume that timer together with the holes in PlayerPool. When a countdown reaches
 * zero, or a player dies in mode 2, EndGame records task progress, opens the settlement panel,
 * closes this panel and dispatches GameOver.
 */
using System;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using Timer = SoulEngine.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// UiPlay的代理类
    /// </summary>
    public class UiPlayMediator : UiMediator
    {
        /// <summary>
        /// 获取的结果 0-失败 1-成功
        /// </summary>
        private int Score;

        /// <summary>
        /// A single Timer shared by the match countdown, the mode-2 countdown and pause/resume, so
        /// starting one countdown reuses the same component.
        /// </summary>
        private Timer _downTimer;
        
        /// <summary>
        /// Running kill total shown on LabKillPlayer; it starts at 0, which Awake displays before
        /// any kill arrives.
        /// </summary>
        private int _killCount;

        /// <summary>
        /// Latch set once any player reaches hole level 20 in mode 2; after that, the check polled
        /// from Update returns at once, so the 15-second countdown is started only once.
        /// </summary>
        private bool _survivalDownTime;

        /// <summary>
        /// Only read in DownTime, where a value below 1 allows the resurrect offer when the mode-3
        /// countdown ends.
        /// </summary>
        public int AdResrrentCount;
        
        /// <summary>
        /// Counts every IsDead event whatever the mode.
        /// </summary>
        private int _deadCount;

        //玩家数据面板
        public UiPlayPanel UiPlayPanel;
        
        /// <summary>
        /// If no prefab is assigned in the inspector, FlapText loads Prefabs/FlapText from
        /// Resources on first use and keeps it.
        /// </summary>
        public GameObject FlapTextPrefab;

        /// <summary>
        /// Gate that stops overlapping vibrations while the 0.05 s scale tween in FlapText is still
        /// running.
        /// </summary>
        private bool _isVibrating;
        
        /// <summary>
        /// Panel is cast and the Timer is added after base.Awake, and the listeners registered here
        /// are removed together in OnDestroy.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            //赋值UiPanel
            UiPlayPanel = (UiPlayPanel) Panel;
            _downTimer = gameObject.AddComponent<Timer>();
            
            //监听事件
            EventControl.AddListener<int>(this,"ScoreUpdate",FlapText);//得分更新
            EventControl.AddListener<int,BasePlayer>(this, "KillPlayer", KillPlayer);//击杀玩家
            EventControl.AddListener<int>(this, "HoleUp", HoleUp);//黑洞升级
            EventControl.AddListener<BasePlayer>(this, "IsDead", IsDead);//死亡事件
            EventControl.AddListener(this,"Game_StartDownTimeFinish",StartGame);
            EventControl.AddListener(this, "Game_SurvivalDownTimeFinish", SurvivalDownTimeFinish);
            EventControl.AddListener(this,"Game_StopTimer",StopTimer);
            EventControl.AddListener(this,"Game_ContinueTimer",ContinueTimer);

            // Shows the kill label as "<localized text>:0" before the first KillPlayer event.
            String killText = MultiLanguageMgr.GetText(20003);
            UiPlayPanel.LabKillPlayer.text = String.Format("{0}:{1}",killText,_killCount);
        }

        protected override void Update()
        {
            base.Update();
            // Polled every frame; it does nothing outside mode 2 or once the latch is set.
            SurvivalDownTimeFinish();
        }

        /// <summary>
        /// 生存模式开始提示
        /// </summary>
        private void SurvivalDownTimeFinish()
        {
            if (CommonData.GameMode != 2 || _survivalDownTime)
                return;
            
            // Every player is checked; any one at level 20 or above is enough to start the
            // countdown.
            foreach (BasePlayer tmpPlayer in PlayerPool.GetPlayers())
            {
                if (tmpPlayer.HoleLevel >= 20)
                {
                    _survivalDownTime = true;
                }
            }

            if (!_survivalDownTime)
                return;
            
            // Counts 15 seconds at 1-second steps. The label shows 15 minus CurrentTime, and the
            // match ends when that reaches 0 or below.
            _downTimer.StartInvokeRepeating(15, 1, () =>
            {
                var time = 15 - _downTimer.CurrentTime;
                UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                UiPlayPanel.LabRestTimeTips.text = time + "";
                AnimMgr.EnlargeAndShrink(UiPlayPanel.LabRestTimeTips.transform,1.6f,0.4f);
                if (time <= 0)
                {
                    EndGame(null);
                }
            });
        }

        /// <summary>
        /// 游戏开始初始化
        /// </summary>
        public void StartGame()
        {
            Singleton<SDKManager>.Instance.Event("gamestart");
            UiPlayPanel.ActivePlayerPanel(true);
            // Mode 2 returns before DownTime, so it has no 90-second match clock; its countdown
            // comes from the level-20 poll instead.
            if (CommonData.GameMode == 2)
                return;
            CommonData.DeadCount = 0;
            CommonData.siwangfuhuoAds = false;
            DownTime(90);
        }
        
        /// <summary>
        /// 游戏倒计时
        /// </summary>
        public void DownTime(float time)
        {
            // Each tick computes tmpTime as time minus CurrentTime and checks it against fixed
            // marks: 60 and 30 (rest-time banner), 37 (speed-up banner), 35 to 30 (speed-up
            // prompt), 10 and below (large countdown), and 0 (end).
            _downTimer.StartInvokeRepeating(time, 1, () =>
            {
                // While paused, the tick returns before updating any label or checking the end.
                if(CommonData.IsPause)
                    return;
                var tmpTime = time - _downTimer.CurrentTime;
                // Math.Abs of the difference being <= 0 amounts to exact equality, so the banner
                // fires only on the tick where tmpTime is exactly 60.
                if (Math.Abs(tmpTime - 60) <= 0)
                {
                    RestTimeTipsShow(60);
                }
                
                if (Math.Abs(tmpTime - 30) <= 0)
                {
                    RestTimeTipsShow(30);
                }
                
                if (tmpTime == 37)
                {
                    var trRestTimeTips = UiPlayPanel.TrRestTimeTips.Find("RestTimeTips");
                    trRestTimeTips.gameObject.SetActive(true);
                    AnimMgr.EnlargeAndCancleByOver(trRestTimeTips,1,.6f);
                    UiPlayPanel.TrRestTimeTips.GetTextByName("RestTimeTipsLabel").text = "疯狂加速";
                }

                // Inside the window 30 < tmpTime <= 35, and only while not already sped up, the
                // button is enabled and the label shows the seconds left until 30. For example,
                // tmpTime 33 shows "3".
                if (tmpTime <= 35 && tmpTime > 30 && !CommonData.IsSpeedUp)//时间到了，提醒按钮
                {
                    EventControl.Dispatch(this,"BtnSpeedUpState",true);
                    UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                    UiPlayPanel.LabRestTimeTips.text = (tmpTime - 30) + "";
                    AnimMgr.EnlargeAndShrink(UiPlayPanel.LabRestTimeTips.transform,1.6f,0.4f);
                }
                // Once below 35, a pending speed-up click is consumed: the button is disabled, the
                // flag is cleared and SpeedUpClick is dispatched once.
                if (tmpTime < 35 && CommonData.BtnSpeedUpClick)//重置
                {
                    EventControl.Dispatch(this,"BtnSpeedUpState",false);
                    CommonData.BtnSpeedUpClick = false;
                    EventControl.Dispatch(this,"SpeedUpClick");
                    UiPlayPanel.LabRestTimeTips.gameObject.SetActive(false);
                }
                
                // Formats minutes and seconds with zero padding. For example, tmpTime 90 gives
                // 90/60 = 1 and 90%60 = 30, shown as "01:30".
                var strShow = String.Format("<size=50>{0}</size>", TimeStr((int)(tmpTime/60)) + ":" + TimeStr((int)(tmpTime%60)));
                UiPlayPanel.LabDownTime.text = strShow;
                if (tmpTime <= 10)
                {
                    UiPlayPanel.LabRestTimeTips.gameObject.SetActive(true);
                    UiPlayPanel.LabRestTimeTips.text = tmpTime + "";
                    AnimMgr.EnlargeAndShrink(UiPlayPanel.LabRestTimeTips.transform,1.6f,0.4f);
                }

                // At zero, mode 3 first offers a resurrect panel when the ad count, channel and
                // ad-readiness checks all pass. Otherwise, or when the panel's callback runs, the
                // game ends.
                if (tmpTime <= 0)
                {
                    //游戏结束
                    if (CommonData.GameMode == 3 && AdResrrentCount < 1
                        && Singleton<SDKManager>.Instance.GetChannelName() != "vivo"
                        && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.siwangfuhuo))
                    {
                        var resurPanel =
                            Panel.NewChildPanel<UiResurrectPanel>("UI/UiPlay/UiResurrectPanel", LoadType.Resources);
                        resurPanel.Set(5, MultiLanguageMgr.GetText(20018), () =>
                        {
                            EndGame(null);
                        });
                    }
                    else
                    {
                        EndGame(null);
                    }
                }
            });
        }
        
        /// <summary>
        /// 游戏结束
        /// </summary>
        public void EndGame(BasePlayer player)
        {
            //断开连接
            CommonData.SetGameOver(true);
            //游戏结束关闭此界面
            IsRenWuComplete();
            // The game-over flag is set and task progress is recorded before the settlement panel
            // opens and this panel closes.
            bool isShowNdGameOver = Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jiesuanniudan);
            var PlayGameCount = CommonData.PlayGameCount;
            PlayGameCount++;
            // NdResultPlayCount grows by one per finished game while closeNdResult is positive,
            // and is reset to 0 otherwise.
            if (CommonData.closeNdResult > 0)
            {
                CommonData.NdResultPlayCount ++;
            }
            else
            {
                CommonData.NdResultPlayCount = 0;
            }
            var settlementPanel = PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlement/UiSettlementPanel",LoadType.Resources);
            settlementPanel.Show();
            
            UiPlayPanel.CloseImmediate();
            // Dispatched last, after this panel has already been closed.
            EventControl.Dispatch(this,"GameOver");
        }

        /// <summary>
        /// 判断是否线了任务黑洞碰撞完成
        /// </summary>
        public void IsRenWuComplete()
        {
            // Slot 4 of the task arrays is the one this method tracks; a state of 3 in
            // CurrRwLevelsOver stops all further counting, including the per-mode play totals.
            if (HoleDataMgr.UserData.CurrRwLevelsOver[4] == 3) return;
            
            if (CommonData.GameMode == 1)
            {
                // Each mode bumps its own play total. Completion and the "over" state of 2 change
                // only when slot 4's level is one of the two values paired with that mode (mode 1:
                // 3 or 6, mode 2: 2 or 5, mode 3: 1 or 4).
                HoleDataMgr.UserData.Mode1Times += 1;
                if (HoleDataMgr.UserData.CurrRwLevels[4] == 3 || HoleDataMgr.UserData.CurrRwLevels[4] == 6)
                {
                    HoleDataMgr.UserData.CurrRwCompletion[4] += 1;
                    // The threshold comes from config as a string and is parsed with int.Parse,
                    // which throws if the text is not an integer.
                    if (HoleDataMgr.UserData.Mode1Times >= int.Parse((ConfigMgr.GetRwInfoCompleteByType(4))))
                    {
                        HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                    }
                }
            }

            if (CommonData.GameMode == 2)
            {
                HoleDataMgr.UserData.Mode2Times += 1;
                if (HoleDataMgr.UserData.CurrRwLevels[4] == 2 || HoleDataMgr.UserData.CurrRwLevels[4] == 5)
                {
                    HoleDataMgr.UserData.CurrRwCompletion[4] += 1;
                    if (HoleDataMgr.UserData.Mode2Times >= int.Parse((ConfigMgr.GetRwInfoCompleteByType(4))))
                    {
                        HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                    }
                }
            }
            
            if (CommonData.GameMode == 3)
            {
                HoleDataMgr.UserData.Mode3Times += 1;
                if (HoleDataMgr.UserData.CurrRwLevels[4] == 1 || HoleDataMgr.UserData.CurrRwLevels[4] == 4)
                {
                    HoleDataMgr.UserData.CurrRwCompletion[4] += 1;
                    if (HoleDataMgr.UserData.Mode3Times >= int.Parse((ConfigMgr.GetRwInfoCompleteByType(4))))
                    {
                        HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                    }
                }
            }
        }
        
        /// <summary>
        /// 黑洞提示
        /// </summary>
        private void HoleUp(int level)
        {
            string strShow;
            // Level 20 is the same threshold that starts the mode-2 countdown; it picks text
            // 20008, and lower levels pick 20009.
            if (level >= 20)
            {
                strShow = MultiLanguageMgr.GetText(20008);
            }
            else
            {
                strShow = MultiLanguageMgr.GetText(20009);
            }
            UiPlayPanel.TrHoleUp.GetComponentInChildren<Text>().text = strShow;
            // The tip is reset to y = 100 on every call, so back-to-back level-ups restart the
            // rise to y = 400 from the same spot before it hides.
            UiPlayPanel.TrHoleUp.localPosition = new Vector3(0, 100, 0);
            UiPlayPanel.TrHoleUp.gameObject.SetActive(true);
            var tweener = UiPlayPanel.TrHoleUp.DOLocalMoveY(400, .6f)
                .SetEase(Ease.OutExpo)
                .OnComplete(() =>
                {
                    UiPlayPanel.TrHoleUp.gameObject.SetActive(false);
                });
            
            SceneMgr.Instance.SceneTools.OffShadowCast(level);
        }

        /// <summary>
        /// 玩家死亡
        /// </summary>
        private void IsDead(BasePlayer tmpPlayer)
        {
            //复活
            switch (CommonData.GameMode)
            {
                 case 1:
                     UiPlayPanel.ObjResurrection.SetActive(true);
                     // Builds the banner from localized text 20010, the player's name wrapped in a
                     // size-48 colour tag from HoleColor (trimmed), and localized text 20011.
                     var str = string.Format("{0}<color=#{1}><size=48>{2}</size></color>{3}", MultiLanguageMgr.GetText(20010),tmpPlayer.HoleColor.Trim(),tmpPlayer.PlayerName, MultiLanguageMgr.GetText(20011));
                     UiPlayPanel.ObjResurrection.GetTextByName("KilledLabel").text = str;
                     // Deaths are counted only when the saved play count is positive, and the ad
                     // shows from the second counted death onward for non-VIP users.
                     if (HoleDataMgr.UserData.PlayGameCount > 0)
                     {
                         CommonData.DeadCount++;
                         if (CommonData.DeadCount > 1 && !HoleDataMgr.UserData.buyVip)
                         {
                             Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jixuyouxi);
                         }
                     }
                    // The 3-second scale tween on this object is used only for its completion,
                    // which hides the banner.
                    transform.DOScale(Vector3.one,3).OnComplete(()=>
                    {
                        UiPlayPanel.ObjResurrection.SetActive(false);
                    });
                    break;
                // In mode 2 a death ends the game at once; mode 3 has no case here, so only
                // _deadCount changes.
                case 2:
                    EndGame(tmpPlayer);
                    break;
            }
            _deadCount++;
        }
        
        /// <summary>
        /// 击杀玩家
        /// </summary>
        /// <param name="score"></param>
        /// <param name="killedPlayer"></param>
        private void KillPlayer(int score,BasePlayer killedPlayer)
        {
            ++_killCount;
            String killText = MultiLanguageMgr.GetText(20003);
            String killSc = MultiLanguageMgr.GetText(20012);
            UiPlayPanel.LabKillPlayer.text = String.Format("{0}:{1}",killText,_killCount);
            String killValue = killSc + " +" + score;
            UiPlayPanel.LabKillPlayerTips.text = killValue;
            // The tip takes the killed player's skin colour and floats from y = 50 to y = 330 over
            // 1 second before hiding.
            UiPlayPanel.LabKillPlayerTips.color = killedPlayer.SkinColor;
            var tr = UiPlayPanel.TrKillPlayerTips;
            tr.gameObject.SetActive(true);
            tr.localPosition = new Vector3(0, 50, 0);
            var tweener = tr.DOLocalMoveY(330, 1)
                .SetEase(Ease.OutExpo)
                .OnComplete(() =>
                {
                    tr.gameObject.SetActive(false);
                });
        }
        
        private void RestTimeTipsShow(int time)
        {
            // Hides every child of TrRestTimeTips first, so only the RestTimeTips child is shown
            // afterwards.
            UiPlayPanel.TrRestTimeTips.HideAllChild();

            // At the 30-second mark a pending speed-up click is consumed here as well, so the
            // click flag is cleared and SpeedUpClick is dispatched.
            if (time == 30 && CommonData.BtnSpeedUpClick)
            {
                CommonData.BtnSpeedUpClick = false;
                EventControl.Dispatch(this,"SpeedUpClick");
            }
            
            var tmpGo = UiPlayPanel.TrRestTimeTips.Find("RestTimeTips");
            tmpGo.gameObject.SetActive(true);
            AnimMgr.EnlargeAndCancleByOver(tmpGo,1,.6f);
            String sec = MultiLanguageMgr.GetText(20013);
            UiPlayPanel.TrRestTimeTips.GetTextByName("RestTimeTipsLabel").text = $"{time}{sec}";
        }
        
        /// <summary>
        /// 返回小于10的数字 0
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private String TimeStr(int time)
        {
            // Pads single digits to two characters: 5 becomes "05", while 12 stays "12".
            if (time < 10)
            {
                return "0" + time;
            }
            return time + "";
        }

        private void FlapText(int score)
        {
            if (FlapTextPrefab == null)
            {
                FlapTextPrefab = Resources.Load<GameObject>("Prefabs/FlapText");
            }
            GameObject flapText = UnityExtend.CreateLocalChild(gameObject, FlapTextPrefab);
            var showStr = "+" + score;
            if (CommonData.GameMode == 3)
            {
                // In mode 3 the score is shown as a share of BuildingPool.Sum, truncated to two
                // decimals. For example, score 3 with Sum 800 gives floor(37.5) / 100 = 0.37,
                // shown as "+0.37%".
                showStr = "+" + (Math.Floor(score * 10000f / BuildingPool.Sum) / 100) + "%";
            }
            flapText.GetComponentInChildren<Text>().text = showStr;
            flapText.transform.localPosition = Vector3.up * 100;
            var text = flapText.GetComponentInChildren<Text>();
            text.color = Color.white;
            // The text rises to y = 200, then fades out over 0.3 s; only after the fade is the
            // instance deactivated and destroyed.
            var tweener = flapText.transform.DOLocalMoveY(200, 0.6f)
                .SetEase(Ease.OutExpo)
                .OnComplete(() =>
                {
                    text.DOFade(0, 0.3f)
                        .SetEase(Ease.OutQuad)
                        .OnComplete(() =>
                        {
                            flapText.SetActive(false);
                            Destroy(flapText);
                        });
                });
            
            // The vibration runs only when the setting is on and no earlier one is still gated;
            // the 0.05 s tween clears the gate on completion.
            if (HoleDataMgr.UserData.setting.ShockOpen == 1 && !_isVibrating)
            {
                _isVibrating = true;
                Singleton<SDKManager>.Instance.Vibrate(50);
                transform.DOScale(Vector3.one,.05f).SetEase(Ease.OutCirc).OnComplete(()=>
                {
                    _isVibrating = false;
                });
            }
        }

        /// <summary>
        /// 继续游戏
        /// </summary>
        public void ContinueTimer()
        {
            // Resumes the shared countdown and the holes together, so the clock and gameplay
            // restart at the same moment.
            _downTimer.ContinueTimer();
            PlayerPool.RecoverAllHole();
        }

        /// <summary>
        /// 暂停游戏
        /// </summary>
        public void StopTimer()
        {
            // Pauses whichever countdown is running on the shared Timer, along with the holes.
            _downTimer.StopTimer();
            PlayerPool.StopAllHole();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes every listener registered for this object in Awake.
            EventControl.RemvoeListener(this);
        }
    }
}
