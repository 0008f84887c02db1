/*
 * Drives the online-reward task panel, which has five reward slots. RefPanel rebuilds each slot's
 * label, look and enabled state from the slot's level in HoleDataMgr.UserData.CurrRwLevels and its
 * state in CurrRwLevelsOver, matched against rows of ConfigMgr.RwConfig. Show starts a one-second
 * repeating TimerCounts, which prints the online time and can mark slot 1 claimable; Hide stops
 * it. BtnClick either sends the player into a game or an ad, or grants the slot's reward, advances
 * its level and calls RefPanel again. Ad results and game events arrive through EventControl
 * listeners added in Awake and removed in Close, and they grant coins or refresh the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine.UI;
using DG.Tweening;
using BlackHole;
using SoulEngine;

public class UiOlineAwardPanel : UiPanel{

    public Text Lab_Times;
    public Button Btn_get0;
    public Button Btn_get1;
    public Button Btn_get2;
    public Button Btn_get3;
    public Button Btn_get4;
    public Text Lab_get0;
    public Text Lab_get1;
    public Text Lab_get2;
    public Text Lab_get3;
    public Text Lab_get4;
    public Image Image_get0;
    public Image Image_get1;
    public Image Image_get2;
    public Image Image_get3;
    public Image Image_get4;
    public Transform Tr_ItemGrid;
    public Button[] buttons;
    public Image[] images;
    public Text[] texts;
    public Transform TrBedge;
    public Image ExpSlider;
    public Text Lab_Coin;
    public Transform Tr_FlyCoinIcon;

    public Transform Tr_Bg;
    public GameObject Obj_Anchor_LeftUp;
    /// <summary>
    /// Grey material put on the images of claimed or locked slots; setting the material to null
    /// restores the normal look.
    /// </summary>
    public Material greyMat;

    public List<string[]> RwInfo =new List<string[]>();

    public List<Transform> Items=new List<Transform>();
    /// <summary>
    /// When false, RefPanel forces slot 2 grey and disabled and skips its state logic. It is set
    /// false during the 60-second wait after the slot-2 ad, and set back by OpenBtn or Task3Over.
    /// </summary>
    private bool isRefItem2 = true;
    protected override void Awake()
    {
        base.Awake();

        greyMat = Resources.Load<Material>("Shader/UIGrey");

        Lab_Times = (Text)UIComponents["Lab_Times"];
        Btn_get0 = (Button)UIComponents["Btn_get0"];
        Btn_get1 = (Button)UIComponents["Btn_get1"];
        Btn_get2 = (Button)UIComponents["Btn_get2"];
        Btn_get3 = (Button)UIComponents["Btn_get3"];
        Btn_get4 = (Button)UIComponents["Btn_get4"];
        Lab_get0 = (Text)UIComponents["Lab_get0"];
        Lab_get1 = (Text)UIComponents["Lab_get1"];
        Lab_get2 = (Text)UIComponents["Lab_get2"];
        Lab_get3 = (Text)UIComponents["Lab_get3"];
        Lab_get4 = (Text)UIComponents["Lab_get4"];

        Tr_ItemGrid = (Transform)UIComponents["Tr_ItemGrid"];
        Image_get0 = Btn_get0.gameObject.GetComponent<Image>();
        Image_get1 = Btn_get1.gameObject.GetComponent<Image>();
        Image_get2 = Btn_get2.gameObject.GetComponent<Image>();
        Image_get3 = Btn_get3.gameObject.GetComponent<Image>();
        Image_get4 = Btn_get4.gameObject.GetComponent<Image>();
        Obj_Anchor_LeftUp = (GameObject)UIComponents["Obj_Anchor_LeftUp"];

        // These three arrays and Items share slot order 0 to 4, and RefPanel indexes them by slot
        // number, so this order must match the slot indices.
        images = new Image[] { Image_get0,Image_get1, Image_get2, Image_get3, Image_get4 };
        texts = new Text[] { Lab_get0,Lab_get1, Lab_get2, Lab_get3, Lab_get4 };
        buttons = new Button[] { Btn_get0,Btn_get1, Btn_get2, Btn_get3 ,Btn_get4};
        TrBedge = (Transform)UIComponents["Tr_Bedge"];
        ExpSlider = (Image)UIComponents["Img_Exp"];
        Lab_Coin = (Text)UIComponents["Lab_Coin"];

        Tr_FlyCoinIcon = (Transform)UIComponents["Tr_FlyCoinIcon"];
        Tr_Bg = (Transform)UIComponents["Tr_Bg"];
        // Ad-result callbacks for the two coin rewards; each is paired with a RemvoeListener call
        // in Close.
        EventControl.AddListener<string, bool>(this, "Ads_OnlineAward", OnlineAward4);

        EventControl.AddListener<string, bool>(this, "Ads_OnlineAward3", OnlineAward3);
        EventControl.AddListener(this, "Task3Over", Task3Over);


        EventControl.AddListener(this, "LookVideoRefPanel", RefPanel);
        // Takes the first five children of Tr_ItemGrid as the slot rows, so the grid needs at
        // least five children.
        for (int i = 0; i < 5; i++)
        {
            Items.Add(Tr_ItemGrid.transform.GetChild(i));
        }

        // Button labels are picked once here from the language type, where 0 selects the first of
        // each pair. The English forms are Claim for a claimable slot, UnClaim for one still to do
        // and Received for one already claimed.
        lq = (int)MultiLanguageMgr.LType == 0 ? "领取" : "Claim";
        wlq= (int)MultiLanguageMgr.LType == 0 ? "去完成" : "UnClaim";
        ylq = (int)MultiLanguageMgr.LType == 0 ? "已领取" : "Received";
    }
    string lq;
    string wlq;
    string ylq;

    protected override void Start()
    {
        base.Start();
        ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_LeftUp.transform);
        RefPanel();
    }

    public override void Show()
    {
        base.Show();

        Singleton<SDKManager>.Instance.Event("show_onlinereward");

        // Scales the background from zero to full in 0.3 s with an overshooting ease, so the panel
        // pops in each time it is shown.
        Tr_Bg.localScale = new Vector3(0, 0, 0);
        Tr_Bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);

        // Called once now so the label is filled immediately, then every second until Hide cancels
        // it.
        TimerCounts();
        InvokeRepeating("TimerCounts", 1, 1);
        Debug.LogError("==============ShowOnline");

        // expMax falls back to CurExp when the level has no config row, which makes the bar read
        // full. Otherwise column 1 of the level's row is the bar's maximum.
        int expMax = HoleDataMgr.UserData.CurExp;
        if (ConfigMgr.UserLevelConfig.ContainsKey(HoleDataMgr.UserData.Level.ToString()))
        {
            expMax = int.Parse(ConfigMgr.UserLevelConfig[HoleDataMgr.UserData.Level.ToString()][1]);
        }

        UpdatePlayerInfo(HoleDataMgr.UserData.Level, HoleDataMgr.UserData.CurExp, expMax);
        RefPanel();
    }


    /// <summary>
    /// Rebuilds every slot from saved state. For slot i it finds the config row whose column 2 is i
    /// and whose column 3 is the slot's current level, writes the row's texts, may promote the
    /// state to 2 (claimable), then styles the button by state. State 2 shows the claim label
    /// enabled, 3 shows it grey and disabled, and any other state shows the to-do label enabled.
    /// Slots without a matching row keep their previous look.
    /// </summary>
    public void RefPanel()
    {
        Debug.LogError("RefPanel=======================");
        for (int i = 0; i < HoleDataMgr.UserData.CurrRwLevels.Length; i++)

        {
            string[] rwCfg= GetRwInfoBuTypeAndCurrRwLevel(i);
            if (rwCfg != null)
            {
                // Column 4 is shown as the rank label unless it is "0".
                if (rwCfg[4] != "0")
                {
                    Items[i].Find("LabRank").GetComponent<Text>().text = rwCfg[4];
                }
                // Kind "1" counts claimed slots other than slot 0. With states {1,3,3,1,3} the
                // count is 3, and if column 8 is "3" slot 0 turns claimable. Column 1 is a format
                // string that receives the count.
                if (rwCfg[0] == "1")
                {
                    HoleDataMgr.UserData.CurrRwCompletion[0] = Array.FindAll(HoleDataMgr.UserData.CurrRwLevelsOver, s => s == 3).Length - (HoleDataMgr.UserData.CurrRwLevelsOver[0] == 3 ? 1 : 0);
                    if (HoleDataMgr.UserData.CurrRwCompletion[0] >= int.Parse(rwCfg[8]) && HoleDataMgr.UserData.CurrRwLevelsOver[0] != 3) HoleDataMgr.UserData.CurrRwLevelsOver[0] = 2;
                    Debug.LogError("HoleDataMgr.UserData.CurrRwCompletion[0]:" + HoleDataMgr.UserData.CurrRwCompletion[0]);
                    Items[i].Find("LabName").GetComponent<Text>().text =
                        string.Format(rwCfg[1], HoleDataMgr.UserData.CurrRwCompletion[0]);
                }
                else if (rwCfg[0] == "6")
                {
                    // Kind "6" caps the saved progress of slot 2 at 5 before it goes into the
                    // format string in column 1.
                    if(HoleDataMgr.UserData.CurrRwCompletion[2] > 5)
                    {
                        HoleDataMgr.UserData.CurrRwCompletion[2] = 5;
                    }
                    Items[i].Find("LabName").GetComponent<Text>().text =
                        string.Format(rwCfg[1], HoleDataMgr.UserData.CurrRwCompletion[2]);
                }
                else
                {
                    Items[i].Find("LabName").GetComponent<Text>().text = rwCfg[1];
                }



                // During the slot-2 wait the slot stays grey and disabled and its state is not
                // applied, so a refresh cannot re-enable it early.
                if (i == 2 && isRefItem2 == false)
                {
                    images[2].material = greyMat;
                    texts[2].color = "868686".ConvertToColor();
                    buttons[2].enabled = false;
                    continue;
                }
                else
                {
                    // Slot 4 turns claimable from play counts. Levels 1, 2 and 3 need at least one
                    // game of mode 3, 2 and 1 respectively; levels 4, 5 and 6 need more than two
                    // games of the same modes. The level-6 check also requires that the slot is
                    // not already claimed.
                    if( i == 4)
                    {
                        Debug.LogError("HoleDataMgr.UserData.CurrRwLevels[4]:" + HoleDataMgr.UserData.CurrRwLevels[4]);

                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 1 && HoleDataMgr.UserData.Mode3Times  > 0)
                        {
                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode3Times" + HoleDataMgr.UserData.Mode3Times);
                            HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                        }
                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 4 && HoleDataMgr.UserData.Mode3Times > 2)
                        {
                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode3Times" + HoleDataMgr.UserData.Mode3Times);

                            HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                        }
                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 2 )
                        {
                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode2Times" + HoleDataMgr.UserData.Mode2Times);

                            if (HoleDataMgr.UserData.Mode2Times > 0)
                            {
                                HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                            }
                        }
                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 5)
                        {

                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode2Times" + HoleDataMgr.UserData.Mode2Times);

                            if (HoleDataMgr.UserData.Mode2Times > 2)
                            {
                                HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                            }
                        }
                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 3 )
                        {
                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode1Times" + HoleDataMgr.UserData.Mode1Times);

                            if (HoleDataMgr.UserData.Mode1Times > 0)
                            {
                                HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                            }
                        }
                        if (HoleDataMgr.UserData.CurrRwLevels[4] == 6 )
                        {

                            Debug.LogError("4 == 2HoleDataMgr.UserData.Mode1Times" + HoleDataMgr.UserData.Mode1Times);


                            if (HoleDataMgr.UserData.Mode1Times > 2 && HoleDataMgr.UserData.CurrRwLevelsOver[4] != 3)
                            {
                                HoleDataMgr.UserData.CurrRwLevelsOver[4] = 2;
                            }
                        }

                    }
                    if (HoleDataMgr.UserData.CurrRwLevelsOver[i] == 2)
                    {
                        images[i].material = null;
                        texts[i].text = lq;
                        texts[i].color = Color.white;
                        buttons[i].enabled = true;
                    }
                    else if (HoleDataMgr.UserData.CurrRwLevelsOver[i] == 3)
                    {
                        images[i].material = greyMat;
                        texts[i].text = ylq;
                        texts[i].color = "868686".ConvertToColor();
                        buttons[i].enabled = false;
                    }
                    else
                    {
                        images[i].material = null;
                        texts[i].text = wlq;
                        texts[i].color = Color.white;
                        buttons[i].enabled = true;
                        // Slot 0 has no to-do action, so in this state it is shown grey and
                        // disabled with its own fixed label.
                        if (i == 0)
                        {
                            images[i].material = greyMat;
                            texts[i].color = "868686".ConvertToColor();
                            texts[i].text = "未领取";
                            buttons[i].enabled = false;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Game-event handler that ends the slot-2 wait and redraws the panel.
    /// </summary>
    public void Task3Over()
    {
        isRefItem2 = true;
        RefPanel();
    }

    /// <summary>
    /// Runs every second while the panel is shown and writes the online time as mm:ss. It marks
    /// slot 1 claimable when three things hold: whole online minutes reach the threshold from the
    /// config lookup for type 1, online time exceeds 60 s, and the slot is not already claimed. For
    /// example, TimerCount 185 gives 3 minutes, so a threshold of "3" sets state 2.
    /// </summary>
    private void TimerCounts()
    {
        if ((int)MultiLanguageMgr.LType == 0)
        {
            Lab_Times.text = "当前在线" + FormatTime(HoleDataMgr.UserData.TimerCount);
        }
        else
        {
            Lab_Times.text = "OnlineTimeById" + FormatTime(HoleDataMgr.UserData.TimerCount); 
        }

        var temp = ConfigMgr.GetRwInfoCompleteByType(1);
        Debug.LogError("GetRwInfoCompleteByType:"+temp);
        if (HoleDataMgr.UserData.TimerCount / 60 >= int.Parse(temp) && HoleDataMgr.UserData.TimerCount > 60 && HoleDataMgr.UserData.CurrRwLevelsOver[1] != 3)
        {
            HoleDataMgr.UserData.CurrRwLevelsOver[1] = 2;
        }
    }
    /// <summary>
    /// Each button name maps to one slot. In state 1, slots 1, 3 and 4 send the player to a game
    /// and slot 2 starts an ad; in any other state the click grants the slot's reward.
    /// </summary>
    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close")
        {
            Hide();
            // The menu panel's coin label is refreshed because rewards here change CurCoin
            // directly.
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }


        if (btn.name == "Btn_get0")
        {
            // Claiming slot 0 sets the WuXianJiaSu flag, marks the slot claimed and clears its
            // progress.
            HoleDataMgr.UserData.WuXianJiaSu = true;
            HoleDataMgr.UserData.CurrRwLevelsOver[0] = 3;
            HoleDataMgr.UserData.CurrRwCompletion[0] = 0;

            PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", 0).Init("今日无限制使用疯狂加速！");

            RefPanel();

        }
        else if (btn.name == "Btn_get1")
        {
            if (HoleDataMgr.UserData.CurrRwLevelsOver[1] == 1)
            {
                EventControl.Dispatch(this, "GotoGame");
                Hide();
            }
            else
            {
                // Claim path: pays column 4 of the current row as coins, then moves to the next
                // level in state 1. The reward is read before the level changes because the lookup
                // uses the current level. Past level 4 the slot stays at 4 and is marked claimed;
                // for example, claiming at level 4 gives 5, which is clamped to 4 with state 3.
                HoleDataMgr.UserData.awardStep2 = true;
                Log.Info("Unity === ShowAds qiehuanpifu " );

                Singleton<SDKManager>.Instance.Event("reward_stage1");

               
                TimerCounts();
                CoinFlyEffect(GetRwInfoValueByType(1));
                HoleDataMgr.UserData.CurrRwLevels[1]++;
                HoleDataMgr.UserData.CurrRwLevelsOver[1] = 1;
                if (HoleDataMgr.UserData.CurrRwLevels[1] > 4)
                {
                    HoleDataMgr.UserData.CurrRwLevels[1] = 4;
                    HoleDataMgr.UserData.CurrRwLevelsOver[1] = 3;
                }
                RefPanel();

            }
        }
        else if (btn.name == "Btn_get2")
        {
            Singleton<SDKManager>.Instance.Event("tap_stage2");

            if (HoleDataMgr.UserData.CurrRwLevelsOver[2] == 1)
            {
                // Greys the slot and sets isRefItem2 false before the ad, so the RefPanel call
                // below keeps the slot locked; OpenBtn unlocks it after 60 seconds.
                images[2].material = greyMat;
                texts[2].color = "868686".ConvertToColor();
                buttons[2].enabled = false;
                isRefItem2 = false;
                Invoke("OpenBtn", 60);
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.zaixianjiangli3);
            }
            else
            {
                // In this branch the slot grants three speed-up items and is marked claimed.
                HoleDataMgr.UserData.speedUpPropsNum += 3;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", 0).Init("疯狂加速 +3");
                HoleDataMgr.UserData.CurrRwLevelsOver[2] = 3;
            }
            RefPanel();
        }
        else if (btn.name == "Btn_get3")
        {
            Singleton<SDKManager>.Instance.Event("tap_stage3");

            if (HoleDataMgr.UserData.CurrRwLevelsOver[3] == 1)
            {
                // Sets StopGameTip together with the game dispatch; unlike slot 1, the panel is
                // not hidden here.
                EventControl.Dispatch(this, "GotoGame");
                CommonData.StopGameTip = true;
            }
            else
            {
                // Same claim pattern as slot 1, but the level is capped at 3.
                CoinFlyEffect(GetRwInfoValueByType(3));
                HoleDataMgr.UserData.CurrRwLevels[3]++;
                HoleDataMgr.UserData.CurrRwLevelsOver[3] = 1;
                if (HoleDataMgr.UserData.CurrRwLevels[3] > 3)
                {
                    HoleDataMgr.UserData.CurrRwLevels[3] = 3;
                    HoleDataMgr.UserData.CurrRwLevelsOver[3] = 3;
                }

            }
            RefPanel();

        }
        else if (btn.name == "Btn_get4")
        {
            if (HoleDataMgr.UserData.CurrRwLevelsOver[4] == 1)
            {
                // Picks the game mode from the slot's level: levels 1 and 4 use mode 3, levels 2
                // and 5 use mode 2, and levels 3 and 6 use mode 1.
                if (HoleDataMgr.UserData.CurrRwLevels[4] == 1)
                {
                    CommonData.SetGameMode(3);
                }
                else if (HoleDataMgr.UserData.CurrRwLevels[4] == 2)
                {
                    CommonData.SetGameMode(2);
                }
                else
                {
                    // Levels 4 and 5 show an ad first when the matching showAdsForMode flag is 0,
                    // storing the mode in ShowAdsMode. Both hide the panel and return without
                    // reaching the shared dispatch below.
                    if(HoleDataMgr.UserData.CurrRwLevels[4] == 4)
                    {
                        if (HoleDataMgr.UserData.showAdsForMode3 == 0)
                        {
                            CommonData.ShowAdsMode = 3;
                            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.mainRenwu);
                        }
                        else
                        {
                            CommonData.SetGameMode(3);
                            EventControl.Dispatch(this, "GotoGame");
                        }

                        Hide();
                        return;
                    }
                    if (HoleDataMgr.UserData.CurrRwLevels[4] == 5)
                    {
                        if (HoleDataMgr.UserData.showAdsForMode2 == 0)
                        {
                            CommonData.ShowAdsMode = 2;
                            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.mainRenwu);
                        }
                        else
                        {
                            CommonData.SetGameMode(2);
                            EventControl.Dispatch(this, "GotoGame");
                        }

                        Hide();

                        return;
                    }
                    if (HoleDataMgr.UserData.CurrRwLevels[4] == 3 || HoleDataMgr.UserData.CurrRwLevels[4] == 6)
                    {
                        CommonData.SetGameMode(1);
                    }
                }
                EventControl.Dispatch(this, "GotoGame");

                Hide();
            }
            else
            {
                // Claim path: levels above 3 give two speed-up items and lower levels give one.
                // The level then advances in state 1 and stops at 6, marked claimed.
                HoleDataMgr.UserData.CurrRwCompletion[4] = 0;
                if (HoleDataMgr.UserData.CurrRwLevels[4] > 3)
                {
                    HoleDataMgr.UserData.speedUpPropsNum += 2;
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", 0).Init("疯狂加速 +2");
                }
                else
                {
                    HoleDataMgr.UserData.speedUpPropsNum += 1;
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", 0).Init("疯狂加速 +1");
                }
                HoleDataMgr.UserData.CurrRwLevels[4]++;
                HoleDataMgr.UserData.CurrRwLevelsOver[4] = 1;
                if (HoleDataMgr.UserData.CurrRwLevels[4] > 6)
                {
                    HoleDataMgr.UserData.CurrRwLevels[4] = 6;
                    HoleDataMgr.UserData.CurrRwLevelsOver[4] = 3;
                }

                RefPanel();
            }

        }
    }

    /// <summary>
    /// Ends the slot-2 wait started in BtnClick by restoring the slot's look directly; its state
    /// label is redrawn at the next RefPanel.
    /// </summary>
    public void OpenBtn()
    {
        images[2].material = null;
        texts[2].color = Color.white;
        buttons[2].enabled = true;
        isRefItem2 = true;

        
    }

    /// <summary>
    /// Adds addNum to CurCoin at once but keeps the before and after totals, so Lab_Coin only rolls
    /// up when the flying icon lands. The coin tip's callback shows the icon and starts its flight.
    /// The flight callback rolls the number in steps of addNum / 20 (80 coins give 4), hides the
    /// icon and puts it back where it started.
    /// </summary>
    public void CoinFlyEffect(int addNum)
    {
        FlyMove lm = Tr_FlyCoinIcon.GetComponent<FlyMove>();

        int startCoin = HoleDataMgr.UserData.CurCoin;
        int resultCoin = HoleDataMgr.UserData.CurCoin + addNum;
        HoleDataMgr.UserData.CurCoin += addNum;

        // Randomly mirrors the x of lm.pos2 with even odds. The mirrored value persists, so a
        // later call can flip it back.
        lm.pos2.localPosition = UnityEngine.Random.Range(0, 2) == 0 ? lm.pos2.localPosition : new Vector3(-lm.pos2.localPosition.x, lm.pos2.localPosition.y, lm.pos2.localPosition.z);
        PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel", 0).Init("+" + addNum, false
         ,
             () =>
             {
                 Vector3 vector = Tr_FlyCoinIcon.localPosition;
                 Tr_FlyCoinIcon.gameObject.SetActive(true);
                 lm.isFly = true;
                 lm.callBack = () =>
                   {
                       Sequence mySequence1 = DOTween.Sequence();
                       mySequence1.SetAutoKill(true);
                       AnimMgr.ChangeRollNum(mySequence1, Lab_Coin, startCoin, resultCoin, addNum / 20);
                       Tr_FlyCoinIcon.gameObject.SetActive(false);
                       Tr_FlyCoinIcon.localPosition = vector;
                   };
             }
                );
    }

    /// <summary>
    /// Scans for the first config row whose column 2 is the slot type and whose column 3 is the
    /// slot's current level, returning null when none matches; RefPanel then skips the slot. The
    /// two methods below use the same match and return column 8, or column 4 parsed as an int (0
    /// when nothing matches).
    /// </summary>
    public string[] GetRwInfoBuTypeAndCurrRwLevel(int type)
    {
        foreach (var item in ConfigMgr.RwConfig.Values)
        {
            if (item[2] == type.ToString()
                && item[3] == HoleDataMgr.UserData.CurrRwLevels[type].ToString())
            {
                return item;
            }
        }
        return null;
    }

    public string GetRwInfoCompleteByType(int type)
    {
        foreach (var item in ConfigMgr.RwConfig.Values)
        {
            if (item[2] == type.ToString()
                && item[3] == HoleDataMgr.UserData.CurrRwLevels[type].ToString())
            {
                return item[8];
            }
        }
        return null;
    }
    public int GetRwInfoValueByType(int type)
    {
        foreach (var item in ConfigMgr.RwConfig.Values)
        {
            if (item[2] == type.ToString()
                && item[3] == HoleDataMgr.UserData.CurrRwLevels[type].ToString())
            {
                return int.Parse(item[4]);
            }
        }
        return 0;
    }

    /// <summary>
    /// Levels above 21 leave the badge, the bar and the coin label unchanged.
    /// </summary>
    public void UpdatePlayerInfo(int level,int curExp, int maxExp)
    {
        if (level > 21)
        {
            return;
        }

        SetDuanweiAndXing(TrBedge, level);

        // Multiplying by 1f forces float division; for example, 30 of 120 gives 0.25.
        ExpSlider.fillAmount = curExp * 1f / maxExp;

        Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();

    }

    /// <summary>
    /// Up to level 6 the level splits into groups of three; after that it splits into groups of
    /// five starting at xing 3. Level 4 gives xing 2, duanwei 1; level 8 gives xing 3, duanwei 2;
    /// level 21 gives xing 5, duanwei 5. The child named after xing is shown with its first duanwei
    /// children, and if no such child exists all badges stay hidden.
    /// </summary>
    private void SetDuanweiAndXing(Transform trParent,int level)
    { 
        int xing;
        int duanwei;
        if (level <= 6)
        {
            xing = (level - 1) / 3 + 1;
            duanwei = (level - 1) % 3 + 1;
        }
        else
        {
            xing = (level - 6 - 1) / 5 + 3;
            duanwei = (level - 6 - 1) % 5 + 1;
        }

        trParent.HideAllChild();
        Transform tr;
        tr = trParent.Find(xing.ToString());
        if (tr == null)
            return;
        tr.gameObject.SetActive( true);
        tr.HideAllChild();
        for (int i = 0; i < duanwei; i++)
        {
            tr.GetChild(i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ad-result handler: only a true state sets awardStep4, restarts the timer text and pays 80
    /// coins.
    /// </summary>
    public void OnlineAward4(string name, bool state)
    {
        if (state)
        {
            Singleton<SDKManager>.Instance.Event("reward_stage3");

            HoleDataMgr.UserData.awardStep4 = true;
        TimerCounts();
        CoinFlyEffect(80);
        }

    }

    /// <summary>
    /// Ad-result handler: only a true state sets awardStep3, restarts the timer text and pays 50
    /// coins.
    /// </summary>
    public void OnlineAward3(string name, bool state)
    {
        if (state)
        {
            Singleton<SDKManager>.Instance.Event("reward_stage2");

            HoleDataMgr.UserData.awardStep3 = true;
        TimerCounts();
        CoinFlyEffect(50);
        }

    }



    /// <summary>
    /// Stops the one-second timer; the event listeners stay registered until Close.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        CancelInvoke("TimerCounts");
    }

    /// <summary>
    /// Removes the four listeners added in Awake so a closed panel receives no more events.
    /// </summary>
    public override void Close(bool assetBundle = true)
    {
        base.Close(assetBundle);
        EventControl.RemvoeListener<string, bool>(this, "Ads_OnlineAward", OnlineAward4);

        EventControl.RemvoeListener<string, bool>(this, "Ads_OnlineAward3", OnlineAward3);
        EventControl.RemvoeListener(this, "Task3Over", Task3Over);
        EventControl.RemvoeListener(this, "LookVideoRefPanel", RefPanel);
    }

    /// <summary>
    /// Minutes are not wrapped into hours: 125 gives "02:05" and 3725 gives "62:05".
    /// </summary>
    private string FormatTime(int s)
    {
        //分钟
        int minute= (Mathf.FloorToInt(s / 60));
        //秒
        s = (Mathf.FloorToInt(s % 60));
        string strMin = minute < 10 ? "0" + minute : minute + "";
        string strSec = s < 10 ? "0" + s : s + "";
        return strMin + ":" + strSec + "";
    }
}
