/*
 * Sells the VIP subscription. Buy starts a payment through SDKManager, and the result comes back
 * on the shared "Pay" event. BuyVip_Callback acts only on a successful result for this panel's
 * product id: it records the purchase time, sets the VIP flag, grants skin 24 if it is not yet
 * owned, adds 150 coins and returns to the menu.
 */
using System;
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using DateTime = System.DateTime;

/// <summary>
/// VIP界面
/// </summary>
public class UiVIPBuyPanel : UiPanel
{
    public GameObject Obj_EnTitle;
    public GameObject Obj_CnTitle;
    public Transform Tr_bg;
    public Button Btn_Buy;

    public UiVIPBuyPanel()
        : base()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        Tr_bg = (Transform)UIComponents["Tr_bg"];
        Obj_EnTitle = (GameObject)UIComponents["Obj_EnTitle"];
        Obj_CnTitle = (GameObject)UIComponents["Obj_CnTitle"];
        Btn_Buy = (Button)UIComponents["Btn_Buy"];

        EventControl.AddListener<bool, string>(this, "Pay", BuyVip_Callback);
    }

    public override void Show()
    {
        base.Show();
        // Re-enabled on every show, because a successful purchase disables it.
        Btn_Buy.enabled = true;
        Tr_bg.localScale = new Vector3(0, 0, 0);
        Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);

        // English shows the English title and either Chinese variant shows the Chinese one; any
        // other language shows neither.
        Obj_EnTitle.SetActive(MultiLanguageMgr.LType == LanguageType.English);
        Obj_CnTitle.SetActive(MultiLanguageMgr.LType == LanguageType.ChineseSimplified ||
                              MultiLanguageMgr.LType == LanguageType.ChineseTraditional);
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);

        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close")
        {
            CloseImmediate(false);
        }

        if (btn.name == "Btn_Buy")
        {
            Singleton<SDKManager>.Instance.Pay("helo4.", "包月vip", "1.99", string.Empty);
        }
    }

    //点击购买之后的回调  所有购买统一回调
    private void BuyVip_Callback(bool isSuccess, string text)
    {
        Log.Debug("购买VIP：" + text);
        // All purchases share this event, so the product id check ignores results that belong to
        // other purchases.
        if (isSuccess && text == "helo4.")
        {
            Btn_Buy.enabled = false;
            HoleDataMgr.UserData.buVipTimeStamp = TimeTools.GetTimeStamp(DateTime.Now);
            Log.Error(HoleDataMgr.UserData.buVipTimeStamp);
            HoleDataMgr.UserData.buyVip = true;
            // The skin and the unlock count are granted only once, so a repeat purchase still adds
            // coins but no duplicate skin.
            if (!HoleDataMgr.UserData.IsGetSkin(24))
            {
                HoleDataMgr.UserData.UnlockSkinCount++;
                HoleDataMgr.UserData.UpdateSkin(24, true);
                EventControl.Dispatch(this, "Skin_Unlock", 24);
            }

            EventControl.Dispatch(this, "AddCoin", 150);
            CloseImmediate(false);
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
        }
    }

    protected override void OnDestroy()
    {
        // Removes only the "Pay" listener that Awake registered.
        EventControl.RemvoeListener<bool, string>(this, "Pay", BuyVip_Callback);
    }
}
