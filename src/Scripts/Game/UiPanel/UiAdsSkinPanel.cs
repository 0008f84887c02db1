/*
 * Offers the player a free trial of one locked skin in exchange for watching a rewarded ad. Show
 * picks a random locked skin and pops the panel in, the arrow buttons move curIndex through the
 * list, and SetSkin redraws the preview. Pay shows the "mainskin" ad, and the "ADS_mainskin" event
 * registered in Awake reaches AdsDone, which stores the previewed skin as the trial skin in
 * CommonData and starts the current map.
 */
using System;
using System.Collections.Generic;
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推荐皮肤界面面板
/// </summary>
public class UiSkinAdsPanel : UiPanel
{
    public Transform Tr_bg;
    public Button Btn_Pay;
    public GameObject Obj_cntitle;
    public GameObject Obj_entitle;
    /// <summary>
    /// Position in skins of the skin being previewed; the arrow buttons wrap it so it stays within
    /// 0..skins.Count-1.
    /// </summary>
    private int curIndex;
    /// <summary>
    /// Locked skin ids, reloaded from user data on every Show.
    /// </summary>
    private List<int> skins;
    public Image SkinImage;

    private Action callback;

    public UiSkinAdsPanel()
        : base()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        Tr_bg = (Transform)UIComponents["Tr_bg"];
        Btn_Pay = (Button)UIComponents["Btn_Pay"];
        Obj_cntitle = (GameObject)UIComponents["Obj_cntitle"];
        Obj_entitle = (GameObject)UIComponents["Obj_entitle"];

        SkinImage = transform.GetChildByName("Obj_Skin").GetComponent<Image>();
        EventControl.AddListener<string, bool>(this, "ADS_mainskin", AdsDone);
    }

    public override void Show()
    {
        base.Show();
        skins = HoleDataMgr.UserData.GetLockSkinList();
        // Starts from a random locked skin, so the first skin offered differs between shows.
        curIndex = UnityEngine.Random.Range(0, skins.Count);
        SetSkin();
        // The background starts at scale 0 and grows to full size over 0.3 s; OutBack overshoots
        // slightly before it settles.
        Tr_bg.localScale = new Vector3(0, 0, 0);
        Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
    }

    void SetSkin()
    {
        var skin = skins[curIndex];
        var skinInfo = ConfigMgr.SkinConfig[skin.ToString()];

        GameObject prefabSkin;
        // Skins below 6 have prefabs named by their id; later skins use the name in column 7 of
        // their config row.
        if (skin < 6)
        {
            prefabSkin = Resources.Load<GameObject>("Prefabs/UiSkins/" + skin);
        }
        else
        {
            prefabSkin = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinInfo[7]);
        }

        // Only the prefab's sprite is copied; the prefab is not instantiated.
        SkinImage.sprite = prefabSkin.GetComponent<Image>().sprite;
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);

        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
        {
            Hide();
            EventControl.Dispatch(this, "GotoGame");
            if (callback != null) callback();
        }

        if (btn.name == "Btn_skinleft")
        {
            curIndex--;
            if (curIndex < 0)
            {
                // Left wraps to the last skin: with 4 skins, index 0 becomes 3.
                curIndex = skins.Count - 1;
            }

            SetSkin();
        }

        if (btn.name == "Btn_skinright")
        {
            curIndex++;
            if (curIndex > skins.Count - 1)
            {
                // Right wraps to the first skin: with 4 skins, index 3 becomes 0.
                curIndex = 0;
            }

            SetSkin();
        }

        if (btn.name == "Btn_Continue")
        {
            Hide();
            // Starts the current map without any trial skin.
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().GameStart(HoleDataMgr.UserData.CurMapId);
        }

        if (btn.name == "Btn_Pay")
        {
            if (!AdsManager.Instance.AdsReady(AdsManager.Instance.mainskin))
            {
                // If no ad is ready, only the network tip appears and the ad is not requested.
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                return;
            }

            AdsManager.Instance.ShowAds(AdsManager.Instance.mainskin);
            SDKManager.Instance.Event("BuyAdsSkin");
        }
    }

    private void AdsDone(string name, bool state)
    {
        if (state)
        {
            Hide();
            SDKManager.Instance.Event("use_freeskin");
            // The skin previewed when the ad finished becomes the trial skin for the game started
            // below; nothing is unlocked in user data here.
            BlackHole.CommonData.tryUsingSkinId = skins[curIndex];
            BlackHole.CommonData.IsTryUsingSkin = true;

            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().GameStart(HoleDataMgr.UserData.CurMapId);
        }
    }
}
