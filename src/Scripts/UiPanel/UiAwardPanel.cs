/*
 * Runs a random skin draw panel with four ways to start a spin: coins, a free step, an ad-backed
 * spin from one of the EventControl handlers, and a five-skin draw on a 12-hour cooldown. A single
 * skin is rolled ahead of time by AwardSkin, and a spin plays the "an" animation, then reveals
 * that skin by Invoke after 4 seconds. The claim buttons either unlock new skins or turn an owned
 * roll into coins through CoinFlyEffect. The flags isResult, isfiveNd, continueShow and
 * watchAdsAward decide which buttons reappear and where control goes afterwards: back to another
 * roll, or on to the menu panel. Result mode is entered through ResultInit, which must set its
 * flags before it calls Show.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;

/// <summary>
/// 抽取皮肤界面逻辑
/// </summary>
public class UiAwardPanel : UiPanel
{
    public Transform Tr_Bg1;//最外层的半透明
    public Text Lab_coin;
    public Text Lab_cost;
    public Animator anim;

    public GameObject Obj_Skin;//皮肤
    public GameObject Obj_free;
    public GameObject Obj_cost;
    public Transform Tr_effect;//转动的星星效果
    public Button Btn_click;//开始按钮
    public Image Img_Skin;

    //给予皮肤相关的物体
    public GameObject Obj_skinGet;//获取皮肤="获 取"
    public GameObject Obj_own;//已经拥有皮肤
    public Text Lab_own;

    public Image Img_yellow;
    public Image Img_gray;

    public GameObject Obj_uckyspin;//开出皮肤的动画
    public GameObject Obj_freeIcon;

    public RectTransform RectTr_Free;
    public Transform Tr_FlyCoinIcon;

    public Button Btn_get;//皮肤获取的按钮
    public Button Btn_Close;//关闭按钮
    public Button Btn_continue;//继续按钮
    public GameObject Obj_tips;//扭蛋没有扭出东西来
    public GameObject Obj_restips;//第几次扭蛋

    public Button Btn_wuClick;
    public GameObject Obj_wuyellow;
    public GameObject Obj_wugray1;
    public GameObject Obj_wugray2;
    public Text Lab_timerFree;

    public GameObject Obj_wuSkin;//5连扭
    public Transform Tr_fiveSkins;//5个皮肤
    public GameObject Obj_wuskinGet;
    public GameObject Obj_wuown;//已经拥有皮肤
    public Text Lab_wuown;
    public Button Btn_wuGet;
    public Transform Tr_wuRotate;

    /// <summary>
    /// Starts empty, so the Btn_wuGet loops do nothing before the first five-skin draw; WuLianChou
    /// replaces it with five rolled ids.
    /// </summary>
    private int[] skinIds = new int[0];

    /// <summary>
    /// Coins granted for the pending single roll when that skin is already owned: 15, 20, 40 or 100
    /// by tier, 0 for any other tier.
    /// </summary>
    private int fenjie;
    /// <summary>
    /// Sum of the tier coins over the already-owned skins among the five rolled ids; a value above
    /// zero switches the five-skin reveal to its coin branch.
    /// </summary>
    private int fiveFenjie;
    /// <summary>
    /// Rolled before the spin starts, by Show and again after each claim, so the reveal only shows
    /// a choice that was already made.
    /// </summary>
    private int skinId;
    /// <summary>
    /// 1 means the no-ad first free step is open, 5 means the ad-backed step is open, 0 means
    /// neither; RefreshUI recomputes it on each refresh.
    /// </summary>
    private int freeStep;

    /// <summary>
    /// Set only by ResultInit and cleared by Btn_Close and ResultPanel; while set, claims lead to
    /// the menu panel instead of a new roll.
    /// </summary>
    private bool isResult;//是否是结算界面
    /// <summary>
    /// Read by BtnContinueState; it is cleared when a result-mode ad spin starts and reset by
    /// ResultInit and Hide.
    /// </summary>
    private bool continueShow = true;
    /// <summary>
    /// Set when a free ad spin is revealed, so the next Btn_get press adds one to freeAwardCount,
    /// which RefreshUI caps below 3.
    /// </summary>
    private bool isFreeNdCount;
    /// <summary>
    /// Tells CoinEffectInvoke not to re-roll skinId after a five-skin claim, because that draw
    /// never used it.
    /// </summary>
    private bool isfiveNd;
    /// <summary>
    /// While set, RefreshUI hides the free option whatever the other checks say; only Hide clears
    /// it.
    /// </summary>
    private bool watchAdsAward;//看了广告获得皮肤
    public UiAwardPanel()
    {
    }
    protected override void Awake()
    {
        // References come from the UIComponents lookup by key and replace any values assigned in
        // the inspector, so each key must exist in that lookup.
        base.Awake();

        Tr_Bg1 = UIComponents["Tr_Bg1"] as Transform;
        Lab_coin = UIComponents["Lab_coin"] as Text;
        Obj_Skin = UIComponents["Obj_Skin"] as GameObject;
        Tr_effect = UIComponents["Tr_effect"] as Transform;

        Obj_free = UIComponents["Obj_free"] as GameObject;
        Obj_cost = UIComponents["Obj_cost"] as GameObject;
        Lab_cost = UIComponents["Lab_cost"] as Text;
        Btn_click = UIComponents["Btn_click"] as Button;

        Img_Skin = UIComponents["Img_Skin"] as Image;
        Obj_skinGet = UIComponents["Obj_skinGet"] as GameObject;
        Obj_own = UIComponents["Obj_own"] as GameObject;
        Lab_own = UIComponents["Lab_own"] as Text;

        Img_yellow = UIComponents["Img_yellow"] as Image;
        Img_gray = UIComponents["Img_gray"] as Image;
        Obj_uckyspin = UIComponents["Obj_uckyspin"] as GameObject;
        Obj_freeIcon = UIComponents["Obj_freeIcon"] as GameObject;
        RectTr_Free = UIComponents["RectTr_Free"] as RectTransform;
        Tr_FlyCoinIcon = UIComponents["Tr_FlyCoinIcon"] as Transform;
        // The spin animator sits on the same object whose first three children AwardSkin and
        // WuLianChou switch on and off.
        anim = Obj_uckyspin.GetComponent<Animator>();

        Btn_get = UIComponents["Btn_get"] as Button;
        Btn_Close = UIComponents["Btn_Close"] as Button;
        Btn_continue = UIComponents["Btn_continue"] as Button;
        Obj_tips = UIComponents["Obj_tips"] as GameObject;
        Obj_restips = UIComponents["Obj_restips"] as GameObject;

        Btn_wuClick = UIComponents["Btn_wuClick"] as Button;
        Obj_wuyellow = UIComponents["Obj_wuyellow"] as GameObject;
        Obj_wugray1 = UIComponents["Obj_wugray1"] as GameObject;
        Obj_wugray2 = UIComponents["Obj_wugray2"] as GameObject;
        Lab_timerFree = UIComponents["Lab_timerFree"] as Text;

        Obj_wuSkin = UIComponents["Obj_wuSkin"] as GameObject;
        Tr_fiveSkins = UIComponents["Tr_fiveSkins"] as Transform;
        Obj_wuskinGet = UIComponents["Obj_wuskinGet"] as GameObject;
        Obj_wuown = UIComponents["Obj_wuown"] as GameObject;
        Lab_wuown = UIComponents["Lab_wuown"] as Text;
        Btn_wuGet = UIComponents["Btn_wuGet"] as Button;
        Tr_wuRotate = UIComponents["Tr_wuRotate"] as Transform;

        // Each handler starts a spin only when its bool argument is true.
        EventControl.AddListener<string, bool>(this, "Ads_Niudan", NiudanAward);
        EventControl.AddListener<string, bool>(this, "jiesuanniudan", ResultNDAward);
        EventControl.AddListener<string, bool>(this, "mianfeiniudan3", FreeAward);
        EventControl.AddListener<string, bool>(this, "wulianchou", WuLianChou);
    }

    public override void Show()
    {
        base.Show();
        // Multi-touch stays off while the panel is open and is turned back on only by Btn_Close.
        Input.multiTouchEnabled = false;
        Singleton<AdsManager>.Instance.HideAds(Singleton<AdsManager>.Instance.bannerAds);
        Obj_uckyspin.layer = LayerMask.NameToLayer("robot19");
        // In result mode ResultInit has already set the buttons and labels, so RefreshUI is
        // skipped here and does not overwrite them.
        if (!isResult)
        {
            Obj_restips.SetActive(false);//扭蛋的次数
            Btn_click.gameObject.SetActive(true);
            Btn_Close.gameObject.SetActive(true);
            RefreshUI();
        }
        // Rolls the skin that the next spin will reveal.
        AwardSkin();
    }

    public void ResultInit()
    {
        Singleton<SDKManager>.Instance.Event("show_endegg");
        // Incremented before Show, once per call to ResultInit.
        BlackHole.HoleDataMgr.UserData.showResultAward++;
        continueShow = true;
        isResult = true;
        Btn_continue.gameObject.SetActive(false);
        Obj_tips.SetActive(false);
        Obj_free.SetActive(true);
        Obj_freeIcon.SetActive(true);
        Obj_cost.SetActive(false);
        // Offset to the right to leave space for the free icon, matching the icon position that
        // RefreshUI uses for ad-backed free spins.
        RectTr_Free.anchoredPosition = new Vector2(21.4f, 6.9f);
        Lab_coin.text = BlackHole.HoleDataMgr.UserData.CurCoin.ToString();
        Img_yellow.gameObject.SetActive(true);
        Img_gray.gameObject.SetActive(false);
        Obj_restips.SetActive(true);
        Btn_wuClick.gameObject.SetActive(false);
        // Must come after isResult is set, or Show would run RefreshUI and replace these settings.
        Show();
    }

    //扭出东西后，当flypanel出现那刻显示btn_continue
    private void BtnContinueState()
    {
        // continueShow is false after a result-mode ad spin has started, so the continue button
        // stays hidden for that spin.
        if (continueShow)
        {
            Btn_continue.gameObject.SetActive(true);
            BlackHole.AnimMgr.Enlarge(Btn_continue.transform.GetComponentInChildren<Text>().transform, 1f, 0.5f, null);
        }
    }

    public void FreeStep(int _index)
    {
        Log.Error(_index + " === FreeStep");
        // RefreshUI recomputes freeStep, so this value only lasts until the next refresh.
        freeStep = _index;
    }

    private void RefreshUI(bool refreashCoin = true)
    {
        // Passing false keeps the label as it is while CoinFlyEffect is still rolling it up to the
        // new total.
        if (refreashCoin)
            Lab_coin.text = BlackHole.HoleDataMgr.UserData.CurCoin.ToString();

        if (Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.wulianchou))
        {
            var timeLogin = TimeTools.GetTimeStamp(DateTime.Now);
            // The five-skin draw is open when it has never been used or when 12 or more hours have
            // passed since the timesNdwu stamp.
            if (BlackHole.HoleDataMgr.UserData.timesNdwu == string.Empty || (TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(BlackHole.HoleDataMgr.UserData.timesNdwu)).TotalHours >= 12)
            {
                Obj_wuyellow.SetActive(true);
                Obj_wugray1.SetActive(false);
                Obj_wugray2.SetActive(false);
                Btn_wuClick.enabled = true;
                Singleton<SDKManager>.Instance.Event("show_5spin");
            }
            else
            {
                Obj_wuyellow.SetActive(false);
                Obj_wugray1.SetActive(false);
                Obj_wugray2.SetActive(true);
                Btn_wuClick.enabled = false;

                Log.Error("  timeLogin ========= " + (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(BlackHole.HoleDataMgr.UserData.timesNdwu)).TotalHours);
                if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
                {
                    // Remaining hours are 12 minus the truncated elapsed hours; for example, 4.7
                    // hours elapsed truncates to 4 and shows 8.
                    Lab_timerFree.text = 12 - (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(BlackHole.HoleDataMgr.UserData.timesNdwu)).TotalHours + "小时后免费";
                }
                else
                {
                    Lab_timerFree.text = "Free in " + (12 - (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(BlackHole.HoleDataMgr.UserData.timesNdwu)).TotalHours) + " hours";
                }
            }
        }
        else
        {
            // gray1 marks an ad that isn't ready, while gray2 marks the cooldown.
            Btn_wuClick.enabled = false;
            Obj_wuyellow.SetActive(false);
            Obj_wugray1.SetActive(true);
            Obj_wugray2.SetActive(false);
        }


        // A daily free ad spin is offered while fewer than 3 have been claimed, and only when that
        // ad is ready.
        var firstCheck = (BlackHole.HoleDataMgr.UserData.freeAwardCount < 3) && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.mianfeiniudan3);
        // Step 1 comes first: it opens as soon as TimerCount is non-negative and awardStep1 is
        // unset; step 5 needs TimerCount of at least 2700 and awardStep5 unset.
        if (!BlackHole.HoleDataMgr.UserData.awardStep1 && BlackHole.HoleDataMgr.UserData.TimerCount >= 0)
        {
            freeStep = 1;
        }
        else if (!BlackHole.HoleDataMgr.UserData.awardStep5 && BlackHole.HoleDataMgr.UserData.TimerCount >= 2700)
        {
            freeStep = 5;
        }
        else
        {
            freeStep = 0;
        }

        var secondCheck = Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.mianfeiniudan);
        Log.Error("  RefreshUI ===== " + freeStep + " ," + BlackHole.CommonData.freeAward);
        // The free option shows for step 1, for step 5 when its ad is ready, or for the daily ad
        // spin, but never while watchAdsAward is set.
        Obj_free.SetActive(((BlackHole.CommonData.freeAward && freeStep == 1) || (BlackHole.CommonData.freeAward && freeStep == 5 && secondCheck) || firstCheck) && !watchAdsAward);
        Log.Error(watchAdsAward + " , ===== watchAdsAward");

        if (Obj_free.activeInHierarchy)
        {
            // Step 1 needs no ad, so it gets no free icon; the ad-backed cases get one.
            if (freeStep == 1)
            {
                Obj_freeIcon.SetActive(false);
            }
            else if ((freeStep == 5 && secondCheck) || firstCheck)
            {
                Obj_freeIcon.SetActive(true);
            }
            else
            {
                Obj_freeIcon.SetActive(false);
            }

            if (freeStep == 5 && secondCheck)
            {
                Singleton<SDKManager>.Instance.Event("show_stage4");
            }

            // The label moves right (x 21.4) only when the icon is showing and is centred (x 0)
            // otherwise.
            if (((freeStep == 5 && secondCheck) || firstCheck) && freeStep != 1)
            {
                RectTr_Free.anchoredPosition = new Vector2(21.4f, 6.9f);
            }
            else
            {
                RectTr_Free.anchoredPosition = new Vector2(0f, 6.9f);
            }
        }

        // Price and free label are exclusive; activeInHierarchy also reads false when a parent is
        // inactive, which then shows the price.
        Obj_cost.SetActive(!Obj_free.activeInHierarchy);
        // The price grows by 10 per paid spin: with awardCount 3 it is 80 + 30 = 110.
        int temp = 80 + 10 * BlackHole.HoleDataMgr.UserData.awardCount;
        Lab_cost.text = temp.ToString();
        // Yellow means the spin can start, either because a free option is open or because coins
        // cover the price.
        if ((BlackHole.CommonData.freeAward && freeStep == 1) || (BlackHole.CommonData.freeAward && freeStep == 5 && secondCheck) || BlackHole.HoleDataMgr.UserData.CurCoin >= temp || firstCheck)
        {
            Img_yellow.gameObject.SetActive(true);
            Img_gray.gameObject.SetActive(false);
        }
        else
        {
            Img_yellow.gameObject.SetActive(false);
            Img_gray.gameObject.SetActive(true);
        }

        // If the price is showing, a shortfall of coins forces gray even when a free condition
        // above was true.
        if (Obj_cost.activeInHierarchy && BlackHole.HoleDataMgr.UserData.CurCoin < temp)
        {
            Img_yellow.gameObject.SetActive(false);
            Img_gray.gameObject.SetActive(true);
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");
        // Branches are matched by button name; the names are distinct, so at most one runs per
        // click.
        if (btn.name == "Btn_Close")
        {
            Input.multiTouchEnabled = true;
            Btn_continue.gameObject.SetActive(false);
            Obj_tips.SetActive(true);
            Btn_Close.gameObject.SetActive(true);
            Hide();
            // Drops any pending SkinAward or coin callbacks, so closing in mid-spin skips the
            // reveal.
            CancelInvoke();
            PanelRoot.WinPanel.GetChildPanel<BlackHole.UiMenuPanel>().Show();
            isResult = false;
        }

        if (btn.name == "Btn_click")
        {
            Singleton<SDKManager>.Instance.Event("tap_spin");
            // The free path is taken only while the free label is visible and either the freeAward
            // flag or result mode applies.
            if ((BlackHole.CommonData.freeAward || isResult) && Obj_free.activeInHierarchy)
            {
                Log.Error(" CommonData.freeAward ===== " + BlackHole.CommonData.freeAward);
                if (freeStep == 1 && !isResult)
                {
                    // Claiming step 1 marks it done and leaves freeAward set only if step 5 is
                    // already reachable (TimerCount at least 2700 and not yet claimed); the spin
                    // then starts directly below without an ad.
                    BlackHole.CommonData.freeAward = (BlackHole.HoleDataMgr.UserData.TimerCount >= 2700 && !BlackHole.HoleDataMgr.UserData.awardStep5) ? true : false;
                    BlackHole.HoleDataMgr.UserData.awardStep1 = true;
                    Log.Error(" awardStep1 == " + BlackHole.HoleDataMgr.UserData.awardStep1);
                }
                else
                {
                    AdsItem adsObj;

                    if (isResult)
                    {
                        Singleton<SDKManager>.Instance.Event("tap_endegg");
                        adsObj = Singleton<AdsManager>.Instance.jiesuanniudan;
                    }
                    else if (freeStep == 5)
                    {
                        Singleton<SDKManager>.Instance.Event("tap_stage4");
                        adsObj = Singleton<AdsManager>.Instance.mianfeiniudan;
                    }
                    else
                    {
                        Log.Error(" 没有免费的扭蛋可抽取 ====");
                        RefreshUI();
                        return;
                    }
                    // The ad paths return early, and the spin itself starts from the matching
                    // EventControl handler.
                    BlackHole.CommonData.closeNdResult = 0;
                    if (!Singleton<AdsManager>.Instance.AdsReady(adsObj))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                        return;
                    }
                    if(isResult)
                    {
                        // In result mode the continue button is kept hidden for this ad spin.
                        continueShow = false;
                    }
  
                    Singleton<AdsManager>.Instance.ShowAds(adsObj);
                    return;
                }
            }
            else
            {
                // The daily ad spin (freeAwardCount below 3) is tried before the paid spin.
                if ((BlackHole.HoleDataMgr.UserData.freeAwardCount < 3) && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.mianfeiniudan3) && Obj_free.activeInHierarchy)
                {
                    Singleton<SDKManager>.Instance.Event("tap_freespin");
                    if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.mianfeiniudan3))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                        return;
                    }
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.mianfeiniudan3);
                    return;
                }
                else
                {
                    if (Obj_cost.activeInHierarchy)
                    {
                        // Same price formula as RefreshUI; awardCount is raised only after a
                        // successful payment, so the next price goes up by 10.
                        int temp = 80 + 10 * BlackHole.HoleDataMgr.UserData.awardCount;
                        if (BlackHole.HoleDataMgr.UserData.CurCoin < temp)
                        {
                            PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel", LoadType.Resources).Init(string.Empty, true, null);
                            Btn_click.enabled = true;
                            return;
                        }
                        else
                        {
                            BlackHole.HoleDataMgr.UserData.awardCount += 1;
                            BlackHole.HoleDataMgr.UserData.CurCoin -= temp;
                        }
                    }
                    else
                    {
                        // Reached when neither the free label nor the price is visible; no spin
                        // starts.
                        Log.Error("状态显示不正常");
                        return;
                    }
                }
            }
            // Shared start for the step-1 free spin and the paid spin: buttons are hidden until
            // the reveal, which comes 4 seconds later.
            isfiveNd = false;
            Btn_click.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            Btn_Close.gameObject.SetActive(false);
            Lab_coin.text = BlackHole.HoleDataMgr.UserData.CurCoin.ToString();
            anim.Play("an");
            SoundManager.PlaySound("spin");
            Invoke("SkinAward", 4f);
        }

        if (btn.name == "Btn_get")
        {
            // The panel that AwardSkin made active (new skin or already owned) decides whether
            // this press unlocks the skin or pays coins.
            if (Obj_skinGet.activeInHierarchy)
            {
                BlackHole.HoleDataMgr.UserData.UnlockSkinCount += 1;
                BlackHole.HoleDataMgr.UserData.UpdateSkin(skinId, true);
                // Skins 23, 24 and 25 each send their own analytics event.
                if (skinId == 23)
                {
                    Singleton<SDKManager>.Instance.Event("unlock_skin23");
                }
                else if (skinId == 24)
                {
                    Singleton<SDKManager>.Instance.Event("unlock_skin24");
                }
                else if (skinId == 25)
                {
                    Singleton<SDKManager>.Instance.Event("unlock_skin25");
                }
                Btn_click.gameObject.SetActive(true);
                Btn_Close.gameObject.SetActive(true);
                Btn_wuClick.gameObject.SetActive(true);
                Obj_Skin.SetActive(false);
                if (!isResult)
                {
                    // Outside result mode a fresh skin is rolled right away for the next spin.
                    AwardSkin();
                    RefreshUI();
                }
                else
                {
                    // true makes ResultPanel equip the skin that was just won.
                    ResultPanel(true);
                }
            }
            else if (Obj_own.activeInHierarchy)
            {
                Btn_get.gameObject.SetActive(false);
                // Coins are credited inside CoinFlyEffect; the buttons come back when
                // CoinEffectInvoke runs 3 seconds later.
                CoinFlyEffect(fenjie);
                Invoke("CoinEffectInvoke", 3f);
            }

            // Counts a free ad spin only once it is claimed, whichever branch above ran.
            if (isFreeNdCount)
            {
                BlackHole.HoleDataMgr.UserData.freeAwardCount += 1;
                isFreeNdCount = false;
            }
        }

        if (btn.name == "Btn_continue")
        {
            // closeNdResult is reset to 0 when a result-mode ad spin is requested and counts
            // continue presses.
            BlackHole.CommonData.closeNdResult++;
            ResultPanel();
        }
        //每日扭蛋
        if (btn.name == "Btn_AdsClick")
        {
            Singleton<SDKManager>.Instance.Event("tap_freespin");
            if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.mianfeiniudan3))
            {
                PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                return;
            }
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.mianfeiniudan3);
        }
        //5次扭蛋
        if (btn.name == "Btn_wuClick")
        {
            Singleton<SDKManager>.Instance.Event("tap_5spin");
            // The draw starts from WuLianChou when its event arrives, not here.
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.wulianchou);
        }

        if (btn.name == "Btn_wuGet")
        {
            // fiveFenjie was zero at roll time, so none of the five were owned then.
            if (Obj_wuskinGet.activeInHierarchy)
            {
                // A HashSet counts each distinct id once, so two equal rolls add 1 to
                // UnlockSkinCount.
                BlackHole.HoleDataMgr.UserData.UnlockSkinCount += new HashSet<int>(skinIds).Count;
                for (int i = 0; i < skinIds.Length; i++)
                {
                    BlackHole.HoleDataMgr.UserData.UpdateSkin(skinIds[i], true);
                    if (skinIds[i] == 23)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin23");
                    }
                    else if (skinIds[i] == 24)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin24");
                    }
                    else if (skinIds[i] == 25)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin25");
                    }
                }
                Btn_click.gameObject.SetActive(true);
                Btn_Close.gameObject.SetActive(true);
                Btn_wuClick.gameObject.SetActive(true);
                Obj_wuSkin.SetActive(false);

                if (!isResult)
                {
                    RefreshUI();
                }
                else
                {
                    ResultPanel();
                }
            }
            else if (Obj_wuown.activeInHierarchy)
            {
                int count = 0;
                for (int i = 0; i < skinIds.Length; i++)
                {
                    // Each id is checked just before it is unlocked, so the count covers only ids
                    // that IsGetSkin still reported as not owned.
                    if (!BlackHole.HoleDataMgr.UserData.IsGetSkin(skinIds[i]))
                    {
                        count++;
                    }
                    BlackHole.HoleDataMgr.UserData.UpdateSkin(skinIds[i],true);
                    if (skinIds[i] == 23)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin23");
                    }
                    else if (skinIds[i] == 24)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin24");
                    }
                    else if (skinIds[i] == 25)
                    {
                        Singleton<SDKManager>.Instance.Event("unlock_skin25");
                    }
                }
                BlackHole.HoleDataMgr.UserData.UnlockSkinCount += count;
                Btn_wuGet.gameObject.SetActive(false);
                // All five ids are unlocked and the owned-skin coins are paid; buttons come back
                // after 3 seconds.
                CoinFlyEffect(fiveFenjie);
                Invoke("CoinEffectInvoke", 3f);
            }
        }
    }

    private void AdsBtnState()
    {
    }

    //结算界面的点击
    private void ResultPanel(bool isGetNewSkin = false)
    {
        // Calls base.Hide instead of this class's Hide, so continueShow, isfiveNd and
        // watchAdsAward keep their current values.
        isResult = false;
        Btn_continue.gameObject.SetActive(false);
        Obj_tips.SetActive(true);
        Btn_Close.gameObject.SetActive(true);
        base.Hide();
        base.CancelInvoke();
        if (isGetNewSkin)
        {
            // Only the single-skin new-unlock path passes true, so this equips the skin that was
            // just claimed.
            BlackHole.HoleDataMgr.UserData.CurSkin = skinId;
        }
        BlackHole.CommonData.IsTryUsingSkin = false; // a new spun skin is worn, else the own skin (a trial from the match would stay on)
        PanelRoot.WinPanel.GetChildPanel<BlackHole.UiMenuPanel>().Show();
    }

    //领币界面完成金币滚动的回调
    private void CoinEffectInvoke()
    {
        // Brings back every button and closes both reveal panels, whichever draw led here.
        Btn_get.gameObject.SetActive(true);
        Btn_wuGet.gameObject.SetActive(true);
        Btn_click.gameObject.SetActive(true);
        Btn_Close.gameObject.SetActive(true);
        Btn_wuClick.gameObject.SetActive(true);
        Obj_Skin.SetActive(false);
        Obj_wuSkin.SetActive(false);
        if (!isResult)
        {
            // After a five-skin draw the pre-rolled skinId was never shown, so it is kept rather
            // than rolled again.
            if (!isfiveNd)
            {
                AwardSkin();
            }
            // false keeps the coin label under the control of the roll-up animation.
            RefreshUI(false);
        }
        else
        {
            ResultPanel();
        }
    }

    private void NiudanAward(string name, bool state)
    {
        if (state)
        {
            // Hides the free options until Hide, so the same offer can't be started again while
            // this spin runs.
            watchAdsAward = true;
            isfiveNd = false;
            Singleton<SDKManager>.Instance.Event("reward_stage4");
            // Claiming step 5 marks it done and leaves freeAward set only if step 1 is still
            // unclaimed.
            BlackHole.CommonData.freeAward = (BlackHole.HoleDataMgr.UserData.TimerCount >= 0 && !BlackHole.HoleDataMgr.UserData.awardStep1) ? true : false;
            BlackHole.HoleDataMgr.UserData.awardStep5 = true;
            Btn_Close.gameObject.SetActive(false);
            Btn_click.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            Lab_coin.text = BlackHole.HoleDataMgr.UserData.CurCoin.ToString();
            anim.Play("an");
            SoundManager.PlaySound("spin");
            // Reveals the pre-rolled skinId; this branch does not recount the price.
            Invoke("SkinAward", 4f);
        }
    }

    private void ResultNDAward(string name, bool state)
    {
        if (state)
        {
            // Result-mode ad spin: it changes no free-step flags and only starts the animation and
            // the timed reveal.
            isfiveNd = false;
            Singleton<SDKManager>.Instance.Event("reward_endegg");
            Btn_Close.gameObject.SetActive(false);
            Btn_click.gameObject.SetActive(false);
            Btn_continue.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            anim.Play("an");
            SoundManager.PlaySound("spin");
            Invoke("SkinAward", 4f);
        }
    }

    //皮肤的随机抽取
    private void AwardSkin()
    {
        skinId = RandomSkin();
        var array = BlackHole.ConfigMgr.SkinConfig[skinId.ToString()];

        GameObject temp = null;
        // Ids from 6 up load the prefab named in column 7 of their config row, while ids below 6
        // load a prefab named after the id itself.
        if (skinId >= 6)
        {
            temp = Resources.Load<GameObject>("Prefabs/UiSkins/" + array[7]);
        }
        else
        {
            temp = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinId);
        }
        Img_Skin.sprite = temp.GetComponent<Image>().sprite;
        Img_Skin.SetNativeSize();
        fenjie = 0;

        // Column 9 holds the tier that the coin amount comes from; any tier other than 1 to 4
        // leaves fenjie at 0.
        switch (int.Parse(array[9]))
        {
            case 1:
                fenjie = 15;
                break;
            case 2:
                fenjie = 20;
                break;
            case 3:
                fenjie = 40;
                break;
            case 4:
                fenjie = 100;
                break;
        }

        // Already-owned skins show the coin panel with a "+15"-style label in place of the unlock
        // panel.
        if (BlackHole.HoleDataMgr.UserData.IsGetSkin(skinId))
        {
            Obj_skinGet.SetActive(false);
            Obj_own.SetActive(true);
            Lab_own.text = "+" + fenjie;
        }
        else
        {
            Obj_skinGet.SetActive(true);
            Obj_own.SetActive(false);
        }
        // Random.Range with int bounds excludes the maximum, so one of the first three children (0
        // to 2) is shown.
        int rand = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < 3; i++)
        {
            if (i == rand)
            {
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    //随机属性
    private int RandomSkin()
    {
        // The roll runs from 1 to 100: 1–4 gives tier 4 (4%), 5–29 tier 3 (25%), 30–59 tier 2
        // (30%) and 60–100 tier 1 (41%).
        int random = UnityEngine.Random.Range(1, 101);
        List<int> skinIndexs = null;
        if (random < 5)
        {
            skinIndexs = SkinAttr(4);
        }
        else if (random < 30)
        {
            skinIndexs = SkinAttr(3);
        }
        else if (random < 60)
        {
            skinIndexs = SkinAttr(2);
        }
        else if (random < 101)
        {
            skinIndexs = SkinAttr(1);
        }
        // Each tier needs at least one config entry; on an empty list Range(0, 0) returns 0 and
        // indexing it throws.
        int index = skinIndexs[UnityEngine.Random.Range(0, skinIndexs.Count)];
        return index;
    }

    /// <summary>
    /// 根据属性找对应id集合
    /// </summary>
    /// <param name="_attr">属性的序号</param>
    /// <returns></returns>
    private List<int> SkinAttr(int _attr)
    {
        var result = new List<int>();
        // Config keys are read as "0" up to Count - 1, so the ids must be numbered in that way
        // with no gaps.
        for (int i = 0; i < BlackHole.ConfigMgr.SkinConfig.Count; i++)
        {
            int attrt = int.Parse(BlackHole.ConfigMgr.SkinConfig[i.ToString()][9]);
            if (_attr == attrt)
            {
                result.Add(i);
            }
        }
        return result;
    }

    private void SkinAward()
    {
        // Single-skin reveal, run by Invoke 4 seconds after any single spin starts.
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_Skin.SetActive(true);
        if (!isResult)
        {
            // Spin counters and usage events are updated only outside result mode.
            BlackHole.HoleDataMgr.UserData.niudanCount_N++;
            BlackHole.HoleDataMgr.UserData.niudanCount++;
            // spin_use1 to spin_use7 fire when the count reaches that number; counts 8 to 10 fire
            // none.
            for (int i = 1; i < 8; i++)
            {
                if (BlackHole.HoleDataMgr.UserData.niudanCount == i)
                {
                    Singleton<SDKManager>.Instance.Event("spin_use" + i);
                }
            }
            // Fires again on every spin after the tenth.
            if (BlackHole.HoleDataMgr.UserData.niudanCount > 10)
            {
                Singleton<SDKManager>.Instance.Event("spin_use10");
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (Obj_Skin.activeInHierarchy)
        {
            // Speed is 90 degrees per second, scaled by frame time so it does not depend on the
            // frame rate.
            Tr_effect.Rotate(Vector3.back * Time.deltaTime * 90);
        }
        if (Obj_wuSkin.activeInHierarchy)
        {
            // Every child of Tr_wuRotate spins at that same speed.
            for (int i = 0; i < Tr_wuRotate.childCount; i++)
            {
                Tr_wuRotate.GetChild(i).Rotate(Vector3.back * Time.deltaTime * 90);
            }
        }
    }

    public void CoinFlyEffect(int addNum)
    {
        FlyMove lm = Tr_FlyCoinIcon.GetComponent<FlyMove>();
        // The start and end totals are captured before the credit, for the roll-up animation.
        int startCoin = BlackHole.HoleDataMgr.UserData.CurCoin;
        int resultCoin = BlackHole.HoleDataMgr.UserData.CurCoin + addNum;
        // The coins are credited at once; the rest of the method is only animation.
        BlackHole.HoleDataMgr.UserData.CurCoin += addNum;
        // With a 50% chance the target is mirrored on x, and since pos2 itself is changed, the
        // mirroring carries over to later calls.
        lm.pos2.localPosition = UnityEngine.Random.Range(0, 2) == 0 ? lm.pos2.localPosition : new Vector3(-lm.pos2.localPosition.x, lm.pos2.localPosition.y, lm.pos2.localPosition.z);
        PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel", LoadType.Resources).Init(string.Format("+{0}", addNum), false, () =>
          {
              // Saves the icon's start position so it can be put back after each flight.
              var temoPos = Tr_FlyCoinIcon.localPosition;
              Tr_FlyCoinIcon.gameObject.SetActive(true);
              lm.isFly = true;
              lm.callBack = () =>
              {
                  Sequence seq = DOTween.Sequence();
                  seq.SetAutoKill(true);
                  // Rolls the label from startCoin to resultCoin over 1.5 seconds; for example,
                  // 200 with addNum 40 counts up to 240.
                  BlackHole.AnimMgr.ChangeRollNum(seq, Lab_coin, startCoin, resultCoin, 1.5f);
                  Tr_FlyCoinIcon.gameObject.SetActive(false);
                  Tr_FlyCoinIcon.localPosition = temoPos;
              };
          });
    }

    private void WuLianChou(string name, bool state)
    {
        if (state)
        {
            Singleton<SDKManager>.Instance.Event("success_5spin");
            // Each draw rolls five fresh ids and sets their sprites on the first five children of
            // Tr_fiveSkins.
            fiveFenjie = 0;
            skinIds = new int[5];
            for (int i = 0; i < skinIds.Length; i++)
            {
                skinIds[i] = RandomSkin();
                var array = BlackHole.ConfigMgr.SkinConfig[skinIds[i].ToString()];
                GameObject temp = null;
                if (skinIds[i] >= 6)
                {
                    temp = Resources.Load<GameObject>("Prefabs/UiSkins/" + array[7]);
                }
                else
                {
                    temp = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinIds[i]);
                }
                Tr_fiveSkins.GetChild(i).GetComponent<Image>().sprite = temp.GetComponent<Image>().sprite;
                Tr_fiveSkins.GetChild(i).GetComponent<Image>().SetNativeSize();
                if (BlackHole.HoleDataMgr.UserData.IsGetSkin(skinIds[i]))
                {
                    // Only owned ids add coins, using the same tier values as AwardSkin: owned
                    // tier 1 and tier 3 skins give 15 + 40 = 55.
                    switch (int.Parse(array[9]))
                    {
                        case 1:
                            fiveFenjie += 15;
                            break;
                        case 2:
                            fiveFenjie += 20;
                            break;
                        case 3:
                            fiveFenjie += 40;
                            break;
                        case 4:
                            fiveFenjie += 100;
                            break;
                    }
                }
            }
            // Any owned roll switches the whole draw to the coin panel, whose claim still unlocks
            // all five.
            if (fiveFenjie > 0)
            {
                Obj_wuskinGet.SetActive(false);
                Obj_wuown.SetActive(true);
                Lab_wuown.text = "+" + fiveFenjie;
            }
            else
            {
                Obj_wuskinGet.SetActive(true);
                Obj_wuown.SetActive(false);
            }
            int rand = UnityEngine.Random.Range(0, 3);
            for (int i = 0; i < 3; i++)
            {
                if (i == rand)
                {
                    Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            isfiveNd = true;
            // Stamping the time here starts the 12-hour cooldown that RefreshUI checks.
            BlackHole.HoleDataMgr.UserData.timesNdwu = TimeTools.GetTimeStamp(DateTime.Now);
            Btn_Close.gameObject.SetActive(false);
            Btn_click.gameObject.SetActive(false);
            Btn_continue.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            anim.Play("an");
            SoundManager.PlaySound("spin");
            // The five skins are revealed by FiveAwardInvoke after 4 seconds.
            Invoke("FiveAwardInvoke", 4f);
        }
    }

    private void FiveAwardInvoke()
    {
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_wuSkin.SetActive(true);
    }

    private void FreeAward(string name, bool state)
    {
        // This event is sent before the state check, so it fires even when the bool is false.
        Singleton<SDKManager>.Instance.Event("reward_freespin");
        if (state)
        {
            watchAdsAward = true;
            isfiveNd = false;
            Btn_Close.gameObject.SetActive(false);
            Btn_click.gameObject.SetActive(false);
            Btn_continue.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            anim.Play("an");
            SoundManager.PlaySound("spin");
            // The reveal shows the skinId that was rolled earlier and goes through
            // FreeAwardInvoke, which arms the free-spin count.
            Invoke("FreeAwardInvoke", 4f);
        }
    }

    private void FreeAwardInvoke()
    {
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_Skin.SetActive(true);
        // Read by the next Btn_get press, which adds one to freeAwardCount.
        isFreeNdCount = true;
    }

    public override void Hide()
    {
        base.Hide();
        // Cancels pending reveals and coin callbacks, then resets the per-visit flags for the next
        // Show.
        CancelInvoke();
        continueShow = true;
        isfiveNd = false;
        watchAdsAward = false;
    }
}
