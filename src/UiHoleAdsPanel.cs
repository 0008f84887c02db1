/*
 * Offers a power-up boost for watching an ad, sending analytics events at show, tap, close and
 * use. Closing records a declined award, hides the panel and invokes the optional callback. Paying
 * checks that the buffjiacheng ad is ready, plays it and hides the panel. The result arrives
 * through "Ads_buffjiacheng" at AdsDone. A successful result clears the decline counters, sets
 * awardAdd and switches on the award-add state of the UiMenuPanel under WinPanel.
 */
using DG.Tweening;
using BlackHole;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;

public class UiHoleAdsPanel : UiPanel
{
    public Transform Tr_bg;
    public Button Btn_Pay;

    public GameObject Obj_cntitle;
    public GameObject Obj_entitle;
    private System.Action callback;

    protected override void Awake()
    {
        base.Awake();

        Tr_bg = (Transform)UIComponents["Tr_bg"];
        Btn_Pay = (Button)UIComponents["Btn_Pay"];
        Obj_cntitle = (GameObject)UIComponents["Obj_cntitle"];
        Obj_entitle = (GameObject)UIComponents["Obj_entitle"];
        EventControl.AddListener<string, bool>(this, "Ads_buffjiacheng", AdsDone);
    }

    public override void Show()
    {
        base.Show();
        Singleton<SDKManager>.Instance.Event("powerup_show");
        Tr_bg.localScale = new Vector3(0, 0, 0);
        Tr_bg.DOScale(1f, 0.3f).SetEase(global::DG.Tweening.Ease.OutBack);

        // Each title is active only for its own language, so for any other LanguageType both
        // titles stay hidden.
        Obj_cntitle.SetActive(MultiLanguageMgr.LType == LanguageType.ChineseSimplified);
        Obj_entitle.SetActive(MultiLanguageMgr.LType == LanguageType.English);
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);

        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
        {
            Singleton<SDKManager>.Instance.Event("powerup_close");
            // The count rises by one per dismissal and is reset to 0 in AdsDone. For example, two
            // closes and then a completed ad take it to 2 and then 0.
            CommonData.closeAwardCount++;
            CommonData.closeAward = true;
            Hide();

            // The callback runs only on the close path, after Hide; the Pay path never invokes it.
            if (callback != null)
                callback();
        }

        if (btn.name == "Btn_Pay")
        {
            Singleton<SDKManager>.Instance.Event("powerup_tap");
            // 增加奖励
            if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.buffjiacheng))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }

            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.buffjiacheng);
            // The panel hides right after the ad starts; the reward comes later through AdsDone,
            // and only on success.
            Hide();
        }
    }

    private void AdsDone(string name, bool state)
    {
        if (state)
        {
            Singleton<SDKManager>.Instance.Event("powerup_use");
            CommonData.closeAwardCount = 0;
            CommonData.closeAward = false;
            CommonData.awardAdd = true;
            // The UiMenuPanel child of WinPanel must exist when the ad completes, since its
            // mediator is reached directly here.
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.AwardAddState(true);
        }
    }
}
