/*
 * The skin selection panel. On the first show it builds one UiSkinItem per config row and files
 * each into one of four grids by level; later shows only refresh the existing tiles. It owns the
 * shared state that tiles read while drawing: the trial list, the offered trial tile, the pending
 * purchase tile and the grey material. Three events drive it: "mianfeipifu" ad results add the
 * trialled tile, "ClearTrySkin" resets trial state, and "Pay" results unlock skin 25. Show also
 * scrolls to the current skin's section and, when a free-skin ad is ready, offers one random
 * locked tile for trial.
 */
using SoulEngine.UI;
using SoulEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using BlackHole;

public class UiSkinPanel : UiPanel
{

    public Transform Tr_Skin;
    public GameObject Obj_ballItem;  //小球对象              
    public GameObject Obj_Grid1;
    public GameObject Obj_Grid2;
    public GameObject Obj_Grid3;
    public GameObject Obj_Grid4;
    RectTransform RectTr_Content;
    ScrollRect ScrlRect_skin;
    /// <summary>
    /// Filled by the first RefreshItem and never cleared, so tiles are only created once.
    /// </summary>
    List<UiSkinItem> skinItemList = new List<UiSkinItem>();
    /// <summary>
    /// Rebuilt on every RefreshItem. It holds tiles that are neither owned nor already trialled,
    /// and stays empty when no free-skin ad is ready.
    /// </summary>
    List<UiSkinItem> unlockList;
    /// <summary>
    /// Tiles unlocked by a watched ad; tiles treat membership as unlocked. ClearTrySkinList
    /// replaces it with a new empty list.
    /// </summary>
    public List<UiSkinItem> trySkinList = new List<UiSkinItem>();
    public UiSkinItem trySkinItem;
    public Material greyMat;
    public bool watchSkinAds; //看完广告      
    /// <summary>
    /// Tile whose buy button was pressed last; BuySkin_Callback hides that button.
    /// </summary>
    public UiSkinItem tempBuyItem;
    protected override void Awake()
    {
        base.Awake();
        Tr_Skin = (Transform)UIComponents["Tr_Skin"];
        Obj_ballItem = (GameObject)UIComponents["Obj_ballItem"];
        Obj_Grid1 = (GameObject)UIComponents["Obj_Grid1"];
        Obj_Grid2 = (GameObject)UIComponents["Obj_Grid2"];
        Obj_Grid3 = (GameObject)UIComponents["Obj_Grid3"];
        Obj_Grid4 = (GameObject)UIComponents["Obj_Grid4"];
        RectTr_Content = transform.GetChildByName("RectTr_Content").GetComponent<RectTransform>();
        ScrlRect_skin = transform.GetChildByName("ScrlRect_skin").GetComponent<ScrollRect>();

        // All three listeners are registered against this panel and removed together in OnDestroy.
        EventControl.AddListener<string, bool>(this, "mianfeipifu", TryUsingAdsCallBack);
        EventControl.AddListener(this, "ClearTrySkin", ClearTrySkinList);

        EventControl.AddListener<bool, string>(this, "Pay", BuySkin_Callback);

        // Loaded once here; tiles assign it to grey out locked skins.
        greyMat = Resources.Load<Material>("Shader/UIGrey");
        // Created hidden; tiles open it later through GetChildPanel.
        NewChildPanel<UiSkinTipsPanel>("UI/UiMenu/SecondPanel/UiSkinTipsPanel", LoadType.Resources).Hide();
    }

    public override void Show()
    {
        base.Show();
        SDKManager.Instance.Event("tap_skin");
        AdsManager.Instance.HideAds(AdsManager.Instance.bannerAds);
        HoleDataMgr.UserData.lastOperate = "last_skin";
        RefreshItem();
        // Forces the layout to update after the refresh, before the content position is set.
        Canvas.ForceUpdateCanvases();

        //根据皮肤id来决定滚动的位置

        if (HoleDataMgr.UserData.CurSkin < 12)
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 0);
        }
        else if (HoleDataMgr.UserData.CurSkin >= 12 && HoleDataMgr.UserData.CurSkin < 23)
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 806);//新增六个皮肤高度增加204
        }
        else
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 1010);
        }

        // unlockList only has entries when an ad was ready during RefreshItem. Random.Range with
        // int arguments excludes the maximum, so any index from 0 to Count-1 can be picked.
        if (AdsManager.Instance.AdsReady(AdsManager.Instance.mianfeipifu) && unlockList != null && unlockList.Count > 0)
        {
            trySkinItem = null;
            trySkinItem = unlockList[UnityEngine.Random.Range(0, unlockList.Count)];
            trySkinItem.TrySkin();
            SDKManager.Instance.Event("show_freeskin");
        }
    }

    public void RefreshItem()
    {
        unlockList = new List<UiSkinItem>();
        if (skinItemList == null || skinItemList.Count <= 0)
        {
            var targetSkins = new GameObject[] { Obj_Grid1, Obj_Grid2, Obj_Grid3, Obj_Grid4 };
            // Config keys must run "0" to "Count-1", and index 9 must be 1–4 to pick a grid; level
            // 2, for example, goes to Obj_Grid2.
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                int level = int.Parse(ConfigMgr.SkinConfig[i.ToString()][9]);
                var target = targetSkins[level - 1];
                GameObject go = UnityExtend.CreateLocalChild(target, Obj_ballItem);
                go.SetActive(true);
                // The component is added at runtime to a clone of Obj_ballItem. Its Awake does not
                // use id, so setting id afterwards but before Init works.
                UiSkinItem item = go.AddComponent<UiSkinItem>();
                item.enabled = true;
                item.id = int.Parse(ConfigMgr.SkinConfig[i.ToString()][0]);

                item.Init(this);
                skinItemList.Add(item);
                AddUnlockList(item);
            }
        }
        else
        {
            foreach (var skinItem in skinItemList)
            {
                skinItem.RefreshItem();
                AddUnlockList(skinItem);
            }
        }
    }

    /// <summary>
    /// A tile is a free-trial candidate only when an ad is ready, the skin is not owned, and it is
    /// not already trialled.
    /// </summary>
    private void AddUnlockList(UiSkinItem uiSkinItem)
    {
        if (AdsManager.Instance.AdsReady(AdsManager.Instance.mianfeipifu))
            if (!HoleDataMgr.UserData.IsGetSkin(uiSkinItem.id) && TrySkinList(uiSkinItem.id) == null)
                unlockList.Add(uiSkinItem);
    }

    /// <summary>
    /// 判断皮肤是否试用
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UiSkinItem TrySkinList(int id)
    {
        var ii = default(UiSkinItem);
        if (trySkinList != null && trySkinList.Count > 0)
        {
            for (int i = 0; i < trySkinList.Count; i++)
            {
                if (trySkinList[i].id == id)
                {
                    return trySkinList[i];
                }
            }
        }
        return ii;
    }

    public void SwitchSkin()
    {
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                item.SwitchSkin();
            }
        }
    }

    private void BuySkin_Callback(bool isSuccess, string text)
    {
        Log.Debug("买稀有皮肤：" + text);
        // Only a successful payment with the same pay id as UiSkinItem.BtnSkin_Click counts. The
        // counter and buySkin flag update on every such result; the unlock, the event and the
        // button hiding happen only while skin 25 is not yet owned.
        if (isSuccess && text == "helo3.")
        {
            HoleDataMgr.UserData.UnlockSkinCount++;
            HoleDataMgr.UserData.buySkin = true;
            if (!HoleDataMgr.UserData.IsGetSkin(25))
            {
                HoleDataMgr.UserData.UpdateSkin(25, true);  //解锁限时皮肤                     
                EventControl.Dispatch(this, "Skin_Unlock", 25);
                //隐藏购买按钮
                tempBuyItem.Btn_buyIt.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 关掉tips的文字提示板
    /// </summary>
    public void SwitchTipsSkin(int id)
    {
        // Hides the tip on every tile except the given id; -1 hides them all.
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                if (item.id != id)
                {
                    item.TipsState(false);
                }
            }
        }
    }

    void SetScrollGrid()
    {
        RectTr_Content.sizeDelta = new Vector2(0, 2000);
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        // On close, an offered trial tile that is not in trySkinList (its ad was not completed)
        // reverts to grey; the panel then returns to the menu.
        if (btn.name == "Btn_Bg0" || btn.name == "Btn_Close")   //关闭界面        
        {
            SoundManager.PlaySound("tap_button");
            if (trySkinItem != null && TrySkinList(trySkinItem.id) == null)   //如果玩家获得这个皮肤但没有去购买
            {
                trySkinItem.ResetTrySkin();
                trySkinItem = null;
            }
            Hide();
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
        }
    }

    private void TryUsingAdsCallBack(string name, bool state)
    {
        if (state)
        {
            // use_freeskin: UiMenuMediator.TryUsingAdsCallBack hears every free-skin ad and reports it once
            UiSkinItem item = null;
            foreach (var skin in skinItemList)
            {
                if (skin.id == CommonData.tryUsingSkinId)
                {
                    item = skin;
                    break;
                }
            }
            if (item == null) return; // the menu's free-skin ad: no tile on trial (UiMenuMediator.TryUsingAdsCallBack takes it)
            // Earlier trial tiles lose the in-use look but still look unlocked, so only the newest
            // trial shows as in use.
            if (trySkinList != null && trySkinList.Count > 0)
            {
                foreach (var item1 in trySkinList)
                {
                    item1.CurSkinChange();
                }
            }
            trySkinList.Add(item);
            CommonData.IsTryUsingSkin = true;
            item.TryUsingCallBack_Click();
            watchSkinAds = true;
            // The saved skin's tile also loses its in-use look because the trial now overrides it;
            // CurSkin itself is not changed.
            ChangeSkinState(HoleDataMgr.UserData.CurSkin);
        }
    }

    public void ChangeSkinState(int id)
    {
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                // Redraws only the first tile with a matching id.
                if (item.id == id)
                {
                    item.CurSkinChange();
                    break;
                }
            }
        }
    }

    public void ClearTrySkinList()
    {
        // Only the panel state is reset; tiles keep their current look until the next redraw.
        trySkinItem = null;
        trySkinList = null;
        trySkinList = new List<UiSkinItem>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventControl.RemvoeListener(this);
    }


}
