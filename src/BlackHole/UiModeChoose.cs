/*
 * Mode-selection panel for three game modes: Btn_Tr1 to Btn_Tr3 set UserData.GameModel and
 * CommonData to 1, 2 or 3. Modes 2 and 3 are limited by their ad counters and may require a
 * rewarded ad first. In that case the chosen mode waits in gameModel until the "jiesuomoshi" ad
 * callback applies it. Show animates the panel in and calls BtnEffect and Refresh. A completed
 * choice scales the selected button, then Hide runs after 0.5 s and reopens the menu panel.
 */
using DG.Tweening;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

public class UiModelChoose : UiPanel
{

    public Transform TrContent;

    public Transform Tr_Bg1;
    public Button Btn_Tr1;
    public Button Btn_Tr2;
    public Button Btn_Tr3;

    /// <summary>
    /// Buttons in mode order, so mode number i maps to btns[i - 1]. Filled at the end of Awake and
    /// read by BtnEffect.
    /// </summary>
    Button[] btns;

    public GameObject Obj_freetips2;
    public GameObject Obj_adstips2;
    public GameObject Obj_freetips3;
    public GameObject Obj_adstips3;
    public Text Lab_remainDes2;
    public Text Lab_remainDes3;

    public Text Lab_FreeChan2;
    public Text Lab_FreeChan3;

    bool adsCanOpen;

    /// <summary>
    /// Mode (2 or 3) waiting on a rewarded ad. It is set just before ShowAds and read by
    /// ADSjiesuomoshi when the ad result arrives, and it keeps its last value between ads.
    /// </summary>
    int gameModel;
    
    /// <summary>
    /// Caches the controls and builds btns. It also subscribes ADSjiesuomoshi to the "jiesuomoshi"
    /// event so ad results reach this panel.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        adsCanOpen = true;

        // Each control is fetched by name from the base panel's UIComponents table and cast to the
        // field's type.
        TrContent = (Transform)UIComponents["Tr_Content"];

        Tr_Bg1 = (Transform)UIComponents["Tr_Bg1"];
        Btn_Tr1 = (Button)UIComponents["Btn_Tr1"];
        Btn_Tr2 = (Button)UIComponents["Btn_Tr2"];
        Btn_Tr3 = (Button)UIComponents["Btn_Tr3"];

        Obj_freetips2 = (GameObject)UIComponents["Obj_freetips2"];
        Obj_adstips2 = (GameObject)UIComponents["Obj_adstips2"];
        Obj_freetips3 = (GameObject)UIComponents["Obj_freetips3"];
        Obj_adstips3 = (GameObject)UIComponents["Obj_adstips3"];
        Lab_remainDes2 = (Text)UIComponents["Lab_remainDes2"];
        Lab_remainDes3 = (Text)UIComponents["Lab_remainDes3"];

        Lab_FreeChan2 = (Text)UIComponents["Lab_FreeChan2"];
        Lab_FreeChan3 = (Text)UIComponents["Lab_FreeChan3"];

        btns = new[] {
            Btn_Tr1,
            Btn_Tr2,
            Btn_Tr3
        };

        // 此界面未广告回调
        EventControl.AddListener<string, bool>(this,"jiesuomoshi", ADSjiesuomoshi);
    }

    //界面打开，按钮效果
    public override void Show()
    {
        base.Show();
        Singleton<SDKManager>.Instance.Event("tap_mode"); //统计：点击模式选择
        Singleton<AdsManager>.Instance.HideAds(Singleton<AdsManager>.Instance.bannerAds);
        HoleDataMgr.UserData.lastOperate = "last_mode";
        EventControl.Dispatch(this, "AdsBtn", Singleton<AdsManager>.Instance.dianjimoshi);

        // Starts the background at zero scale and tweens it to full size over 0.3 s with an
        // ease-out curve, so each Show replays the pop-in.
        Tr_Bg1.localScale = new Vector3(0, 0, 0);
        Tr_Bg1.DOScale(1.0f, 0.3f).SetEase(Ease.OutExpo);
        BtnEffect();
        Refresh();
    }

    //界面打开
    void Refresh()
    {
        // The free tip shows once the free count has run out (≤ 0). The ad tip shows only while
        // free uses remain, the mode's ad has not been watched and the ad count is still zero.
        Obj_freetips2.SetActive(HoleDataMgr.UserData.challengeFreeCount <= 0);
        Obj_adstips2.SetActive(!HoleDataMgr.UserData.watchChallengeAds && (HoleDataMgr.UserData.challengeFreeCount > 0) && (HoleDataMgr.UserData.challengeAdsCount == 0)); //按理说能量是不会小于0的
        Obj_freetips3.SetActive(HoleDataMgr.UserData.personalFreeCount <= 0);
        Obj_adstips3.SetActive(!HoleDataMgr.UserData.watchPersonalAds && (HoleDataMgr.UserData.personalFreeCount > 0) && (HoleDataMgr.UserData.personalAdsCount == 0));

        if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
        {
            // The remaining count is 3 minus ads used, e.g. challengeAdsCount 1 shows 2. Languages
            // other than these two leave the label texts unchanged.
            Lab_remainDes2.text = "今日剩余挑战次数：" + (3 - HoleDataMgr.UserData.challengeAdsCount)+"次";
            Lab_remainDes3.text = "今日剩余挑战次数：" + (3 - HoleDataMgr.UserData.personalAdsCount)+"次";

            Lab_FreeChan2.text = "免费\n挑战";
            Lab_FreeChan3.text = "免费\n挑战";
        }
        else if (MultiLanguageMgr.LType == LanguageType.English)
        {
            Lab_remainDes2.text = "Remain Challenge：" + (3 - HoleDataMgr.UserData.challengeAdsCount);
            Lab_remainDes3.text = "Remain Challenge：" + (3 - HoleDataMgr.UserData.personalAdsCount);
            Lab_FreeChan2.text = "Free";
            Lab_FreeChan3.text = "Free";
        }

        // Remaining-count labels appear only while the mode still has free uses.
        Lab_remainDes2.gameObject.SetActive(HoleDataMgr.UserData.challengeFreeCount>0);
        Lab_remainDes3.gameObject.SetActive(HoleDataMgr.UserData.personalFreeCount > 0);

        // The impression is reported only when the mode 2 ad tip is actually visible in the
        // hierarchy after the updates above.
        if (Obj_adstips2.activeInHierarchy)
        {
            Singleton<SDKManager>.Instance.Event("show_trymode");//统计：展示广告模式
        }
    }

    //按钮效果
    void BtnEffect()
    {
        // i runs 1..3 to match GameModel values. The current mode's button parent grows to scale 1
        // and the others shrink to 0.75, all over 0.3 s.
        for (int i = 1; i <= btns.Length; i++)
        {
            if (HoleDataMgr.UserData.GameModel == i)
            {
                btns[i - 1].transform.parent.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
            }
            else
            {
                btns[i - 1].transform.parent.DOScale(0.75f, 0.3f).SetEase(Ease.OutExpo);
            }
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");
        // tag marks a mode chosen directly in this click and triggers the shared highlight and
        // delayed Hide at the end. Ad paths leave it false and wait for the callback instead.
        bool tag = false;
        //返回按钮
        if (btn.name == "Btn_Bg0" || btn.name=="Btn_Close")
        {
            Hide();
        }

        //普通模式
        if (btn.name == "Btn_Tr1")
        {
            HoleDataMgr.UserData.GameModel = 1;
            Singleton<SDKManager>.Instance.EventID(60001); //统计：点击普通模式
            CommonData.SetGameMode(1);
            tag = true;
        }

        if (btn.name == "Btn_Tr2")
        {
            Singleton<SDKManager>.Instance.EventID(60002);//统计：点击挑战模式
            // Nothing happens once challengeAdsCount reaches 3.
            if (HoleDataMgr.UserData.challengeAdsCount < 3)
            {
                // ADSjiesuomoshi sets showAdsForMode2 to 1 after a watched ad, so later clicks
                // select the mode at once.
                if (HoleDataMgr.UserData.showAdsForMode2 == 1)
                {
                    HoleDataMgr.UserData.GameModel = 2;
                    CommonData.SetGameMode(2);
                    BtnEffect();
                    Invoke("Hide", 0.5f);
                    return;
                }

                // An ad is required only while free uses remain and the ad was not yet watched;
                // otherwise the mode is chosen directly.
                if (HoleDataMgr.UserData.challengeFreeCount > 0 && !HoleDataMgr.UserData.watchChallengeAds)
                {
                    Singleton<SDKManager>.Instance.Event("tap_trymode");//统计：用户点击解锁
                    // If no ad is ready, a network tips panel is shown and the click ends with the
                    // mode unchanged.
                    if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jiesuomoshi))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                        return;
                    }
                    // gameModel must be set before ShowAds, because ADSjiesuomoshi reads it to
                    // know which mode to unlock.
                    gameModel = 2;
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jiesuomoshi);
                }
                else
                {
                    HoleDataMgr.UserData.GameModel = 2;
                    CommonData.SetGameMode(2);
                    tag = true;
                }

            }
            
        }

        if (btn.name == "Btn_Tr3")
        {
            Singleton<SDKManager>.Instance.Event("tap_single");//统计：点击单人竞技
            // Mode 3 mirrors mode 2 using the personal counters, flags and showAdsForMode3.
            if (HoleDataMgr.UserData.personalAdsCount < 3 )
            {
                if (HoleDataMgr.UserData.showAdsForMode3 == 1)
                {
                    HoleDataMgr.UserData.GameModel = 3;
                    CommonData.SetGameMode(3);
                    BtnEffect();
                    Invoke("Hide", 0.5f);
                    return;
                }

                if (HoleDataMgr.UserData.personalFreeCount > 0 && !HoleDataMgr.UserData.watchPersonalAds)
                {
                    Singleton<SDKManager>.Instance.Event("tap_trymode");//统计：用户点击解锁
                    if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jiesuomoshi))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                        return;
                    }
                    gameModel = 3;
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jiesuomoshi);
                }
                else
                {
                    HoleDataMgr.UserData.GameModel = 3;
                    CommonData.SetGameMode(3);
                    tag = true;

                }
            }
        }

        if (tag)
        {
            BtnEffect();
            // Hide is delayed 0.5 s, which lets the scale tween started by BtnEffect play while
            // the panel is still shown.
            Invoke("Hide", 0.5f);
        }

    }

    /// <summary>
    /// Handles the "jiesuomoshi" event, and only a true state unlocks. It applies the mode held in
    /// gameModel and sets that mode's watched flag and showAdsForMode value, so Refresh hides its
    /// ad tip and later clicks take the direct branch. A false state does nothing and leaves the
    /// panel open.
    /// </summary>
    void ADSjiesuomoshi(string name, bool state)
    {
        if (state)
        {

            if (gameModel == 2)
            {
                HoleDataMgr.UserData.GameModel = 2;
                CommonData.SetGameMode(2);
                HoleDataMgr.UserData.watchChallengeAds = true;
                HoleDataMgr.UserData.showAdsForMode2 = 1;
            }

            if (gameModel == 3)
            {
                HoleDataMgr.UserData.GameModel = 3;
                CommonData.SetGameMode(3);
                HoleDataMgr.UserData.watchPersonalAds = true;
                HoleDataMgr.UserData.showAdsForMode3 = 1;
            }
            Singleton<SDKManager>.Instance.Event("success_trymode");

            BtnEffect();
            Refresh();
            Invoke("Hide", 0.5f);
        }
    }

    /// <summary>
    /// Closing always reopens the menu panel found under PanelRoot.WinPanel.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        UiMenuPanel uiMenuPanel = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
        uiMenuPanel.Show();
    }

}
