/*
 * Lists the maps as children of Tr_grid, shows score or progress for owned maps and unlock
 * progress for locked ones, and loads the chosen scene on close. Show records the map that is
 * current at opening and may pick one locked map that can be unlocked by an ad, and Refresh then
 * builds every entry. Clicking an owned map changes UserData.CurMapId and re-tweens the scales
 * through BigSmall. Clicking the picked map plays the "jiesuoditu" ad, and its result event
 * reaches Jiesuoditu. On Btn_Close the scene is loaded only if CurMapId differs from the map
 * recorded in Show.
 */
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiMapsPanel : UiPanel
{
    public Transform Tr_grid;
    /// <summary>
    /// Holds the map that was current when the panel opened, and Btn_Close compares against it to
    /// decide whether a new scene must load.
    /// </summary>
    int tempCurMapId;

    int tempTryMap;//尝试解锁的地图
    /// <summary>
    /// Holds the grid entry of the try map, set by Refresh so Jiesuoditu can hide its lock and tip
    /// objects.
    /// </summary>
    GameObject tempObjItem;

    static System.Action ct;
    public UiMapsPanel()
    {
    }
    protected override void Awake()
    {
        base.Awake();
        Tr_grid = (Transform)UIComponents["Tr_grid"];
        EventControl.AddListener<string, bool>(this, "jiesuoditu", Jiesuoditu);
    }

    public override void Show()
    {
        base.Show();

        tempCurMapId = HoleDataMgr.UserData.CurMapId;

        // A try map is picked only when fewer than six cities are owned, the unlock ad is ready
        // and no try map was used before; otherwise tempTryMap keeps its previous value.
        if (HoleDataMgr.UserData.CityList.Count < 6 && Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jiesuoditu) && HoleDataMgr.UserData.tryMapId == 0)
        {
            tempTryMap = RandomUnlockMap();
        }

        Refresh();
    }
    private int RandomUnlockMap()
    {
        int tryMap = 1;
        List<int> tryMapList = new List<int>();
        // Candidates are maps 1 to 5 that are not bought, and map 0 is never offered. For example,
        // with maps 1 and 4 bought the pick is uniform over 2, 3 and 5.
        for (int i = 1; i < 6; i++)
        {
            if (!HoleDataMgr.UserData.IsBuyCity(i)) tryMapList.Add(i);
        }
        tryMap = tryMapList[UnityEngine.Random.Range(0, tryMapList.Count)];
        return tryMap;
    }

    void Refresh()
    {
        for (int i = 0; i < Tr_grid.childCount; i++)
        {
            Transform tr = Tr_grid.GetChild(i);
            // Each grid child must be named with its integer map id and must hold a button named
            // "Btn_bg" plus that id.
            var mapId = System.Convert.ToInt32(tr.name);
            var titaobj = UnityExtend.GetTextByName(tr.gameObject, "Lab_unlock");
            // This is the map's config row as strings. Column 12 is read as the unlock target and
            // column 0 as an offset to the unlock text id, and BtnClick uses column 1 as the scene
            // name.
            var npcname = ConfigMgr.ScenesConfig[mapId.ToString()];
            var thisBtn = UnityExtend.GetButtonByName(tr.gameObject, "Btn_bg" + mapId);
            if (HoleDataMgr.UserData.CurMapId == mapId)
            {
                thisBtn.transform.localScale = Vector3.one;
            }
            else
            {
                thisBtn.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            if (HoleDataMgr.UserData.IsBuyCity(mapId))
            {
                thisBtn.enabled = true;
                UnityExtend.GetChildByName(tr.gameObject, "Obj_Tips").SetActive(false);
                UnityExtend.GetChildByName(tr.gameObject, "Obj_unlock").SetActive(false);
                //design确定第一个参数是最高分  第二个参数是最高进度
                var peopleName = MultiLanguageMgr.GetText(10007);
                var processName = MultiLanguageMgr.GetText(10008);
                // Game modes 1 and 2 show the best score, and every other mode shows the best
                // progress as a percentage.
                if (HoleDataMgr.UserData.GameModel == 1 || HoleDataMgr.UserData.GameModel == 2)
                {
                    titaobj.text = peopleName + "：" + HoleDataMgr.UserData.GetMaxScore(mapId).ToString();
                }
                else
                {
                    titaobj.text = processName + "：" + HoleDataMgr.UserData.GetMaxProgress(mapId).ToString() + "%";
                }
            }
            else
            {
                var scre01 = int.Parse(npcname[12]);
                // For example, a column 0 value of 3 gives text id 11104.
                int unlockbg0 = 11101 + int.Parse(npcname[0]);
                int temp = 0;
                // Each locked map counts a different player statistic toward its target, and a map
                // id outside 1 to 5 leaves the count at 0.
                if(mapId == 1)
                {
                    temp = HoleDataMgr.UserData.LoignCount;
                  
                }else if(mapId == 2)
                {
                    temp = HoleDataMgr.UserData.PlayGameCount;
                }
                else if(mapId == 3)
                {
                    temp = HoleDataMgr.UserData.UnlockSkinCount;
                }
                else if (mapId == 4)
                {
                    temp = HoleDataMgr.UserData.FirstClaModel;
                }
                else if (mapId == 5)
                {
                    temp = HoleDataMgr.UserData.FinishSingleModel;
                }

                // The count is capped at the target, so a count of 8 against a target of 5 reads
                // (5/5).
                if (temp > scre01)
                {
                    temp = scre01;
                }
                titaobj.text = MultiLanguageMgr.GetText(unlockbg0) + "(" + temp + "/" + scre01 + ")";
                UnityExtend.GetChildByName(tr.gameObject, "Obj_unlock").SetActive(true);

                GameObject unlock_Tips = UnityExtend.GetChildByName(tr.gameObject, "Obj_Tips");
                // Among locked maps only the try map keeps its button enabled, so the other locked
                // maps cannot be clicked.
                if (tempTryMap != 0 && mapId == tempTryMap)
                {
                    Singleton<SDKManager>.Instance.Event("show_trymap");

                    unlock_Tips.SetActive(true);
                    tempObjItem = tr.gameObject;
                    thisBtn.enabled = true;
                }
                else
                {
                    unlock_Tips.SetActive(false);
                    thisBtn.enabled = false;
                }
            }
        }
    }

    private void BigSmall()
    {
        for (int i = 0; i < Tr_grid.childCount; i++)
        {
            var mapId = System.Convert.ToInt32(Tr_grid.GetChild(i).name);

            if (HoleDataMgr.UserData.CurMapId == mapId)
            {
                UnityEngine.UI.Button temp = UnityExtend.GetButtonByName(Tr_grid.GetChild(i).gameObject, "Btn_bg" + mapId);

                // Uses the same scales as Refresh, but tweened over 0.2 s so that switching maps
                // animates.
                temp.transform.DOScale(Vector3.one, 0.2f).SetEase<Tweener>(Ease.Linear);
            }
            else
            {
                UnityEngine.UI.Button temp = UnityExtend.GetButtonByName(Tr_grid.GetChild(i).gameObject, "Btn_bg" + mapId);

                temp.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.2f).SetEase<Tweener>(Ease.Linear);
            }
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        int clickMapId = -1;
        // Any name outside Btn_bg0 to Btn_bg5 leaves clickMapId at -1, which skips both map
        // branches below.
        if (btn.name == "Btn_bg0")
        {
            clickMapId = 0;
        }
        if (btn.name == "Btn_bg1")
        {
            clickMapId = 1;
        }
        if (btn.name == "Btn_bg2")
        {
            clickMapId = 2;
        }
        if (btn.name == "Btn_bg3")
        {
            clickMapId = 3;
        }
        if (btn.name == "Btn_bg4")
        {
            clickMapId = 4;
        }
        if (btn.name == "Btn_bg5")
        {               
            clickMapId = 5;
        }
        Log.Error(clickMapId + " , tempCurMapId == " + tempCurMapId);

        //点击地图
        if (clickMapId!=-1 && HoleDataMgr.UserData.IsBuyCity(clickMapId))
        {
            HoleDataMgr.UserData.CurMapId = clickMapId;
            BigSmall();
        }//尝试解锁地图
        else if (tempTryMap != 0 && clickMapId == tempTryMap)
        {
            // When no ad is ready, a network tip is shown and the click ends here.
            if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jiesuoditu))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.Resources).Show();
                return;
            }
            Singleton<SDKManager>.Instance.Event("tap_trymap");
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jiesuoditu);
        }


        if (btn.name == "Btn_Close")
        {
            // A new scene loads only if the selection changed and the selected map is owned. The
            // event suffix is the id plus one, so map 2 sends "tap_map3".
            if (tempCurMapId != HoleDataMgr.UserData.CurMapId && HoleDataMgr.UserData.IsBuyCity(HoleDataMgr.UserData.CurMapId))
            {
                Singleton<SDKManager>.Instance.Event("tap_map" + (BlackHole.HoleDataMgr.UserData.CurMapId + 1).ToString());
                string name = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][1];
                CommonData.SceneName = name;

                Hide();

                // Unlike the else branch, the menu is not shown directly here; showing it is
                // handed to the load panel as a callback.
                PanelRoot.TipsPanel.NewChildPanel<UiSceneLoadPanel>("UI/UiTips/UiSceneLoadPanel", LoadType.Resources).Set(() =>
                {
                    PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                });
                SceneManager.LoadScene(name);
            }
            else
            {
                Hide();
                PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            }
        }
    }

    private void Jiesuoditu(string name, bool state)
    {
        // The event name is ignored, and a failed ad changes nothing. On success the map becomes
        // owned and current and is stored as tryMapId, which stops Show from offering another try
        // map.
        if (state)
        {
            Singleton<SDKManager>.Instance.Event("success_trymap");
            UnityExtend.GetChildByName(tempObjItem, "Obj_unlock").SetActive(false);
            UnityExtend.GetChildByName(tempObjItem, "Obj_Tips").SetActive(false);
            HoleDataMgr.UserData.AddCity(tempTryMap, false, false);

            HoleDataMgr.UserData.CurMapId = tempTryMap;
            HoleDataMgr.UserData.tryMapId = tempTryMap;

            BigSmall();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes the listener that Awake added with this panel as owner.
        EventControl.RemvoeListener(this);
    }
}
