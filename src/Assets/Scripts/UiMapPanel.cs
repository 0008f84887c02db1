/*
 * Map selection panel that lists each map's best result or unlock progress and lets the player
 * page through maps with ScrollTools. Show fills the labels and remembers the current map. On
 * close, a different bought map selected in the scroll becomes the current map and its scene is
 * loaded behind a loading panel; otherwise the menu panel is shown again. The left and right
 * arrows are hidden at the first and last page, refreshed after each arrow press and on every
 * MapScroll event.
 */
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using BlackHole;

public class UiMapPanel : UiPanel
{
    public Transform Tr_Bg1;
    public GameObject Obj_grid;
    public Button Btn_left;
    public Button Btn_right;
    ScrollTools st;
    
    protected override void Awake()
    {
        base.Awake();

        Tr_Bg1 =            (Transform)UIComponents["Tr_Bg1"];
        Obj_grid =          (GameObject)UIComponents["Obj_grid"];
        Btn_left =          (Button)UIComponents["Btn_left"];
        Btn_right =         (Button)UIComponents["Btn_right"];
        st = transform.GetChildByName("ScrollView").GetComponent<ScrollTools>();
        // ScrollTools dispatches MapScroll when enabled and after a drag settles, keeping the
        // arrows in step with the page.
        EventControl.AddListener(this, "MapScroll",DicBtnCtrl);

    }
    int _curMapId = 0;
    public override void Show()
    {
        base.Show();
        Singleton<SDKManager>.Instance.Event("tap_map");
        Singleton<AdsManager>.Instance.HideAds(Singleton<AdsManager>.Instance.bannerAds);
        // Compared on close to tell whether the player picked another map.
        _curMapId = HoleDataMgr.UserData.CurMapId;
        for (int i = 0; i < Obj_grid.transform.childCount; i++)
        {
            int id = int.Parse(Obj_grid.transform.GetChild(i).name);
            var Obj_Tip = Obj_grid.transform.GetChild(i).GetChildByName("Obj_Tip").gameObject;
            if (HoleDataMgr.UserData.IsBuyCity(id))
            {
                Obj_Tip.transform.GetChildByName("Image").gameObject.SetActive(false);
                var Lab = Obj_Tip.GetTextByName("LabDesc");
                string t1 = MultiLanguageMgr.GetText(10007);
                string t2 = MultiLanguageMgr.GetText(10008);
                //游戏模式 1完成模式 2速度模式 3厅面占领 4最高分数
                if (HoleDataMgr.UserData.GameModel == 1 || HoleDataMgr.UserData.GameModel == 2)
                {
                    Lab.text = t1 + "：" + HoleDataMgr.UserData.GetMaxScore(id).ToString();
                }
                else
                {
                    Lab.text = t2 + "：" + HoleDataMgr.UserData.GetMaxProgress(id).ToString() + "%";
                }
            }
            else
            {
                var Lab = Obj_Tip.GetTextByName("LabDesc");
                string[] tempScene = ConfigMgr.ScenesConfig[id.ToString()];//模板ID
                // Column 12 of the scene config is the amount needed to unlock, and column 0
                // offsets the description text id.
                int need = int.Parse(tempScene[12]);//解锁锁关卡需求
                int descriptionID = 11101 + int.Parse(tempScene[0]);//前端显示

                // Each locked map reads its own counter; ids with no branch show 0.
                int curNum = 0;
                if (id == 2 || id == 4)//初次通关启动和最高分通关
                {
                    curNum = HoleDataMgr.UserData.FirstClaModel;
                }
                else if (id ==3 )//解锁皮肤
                {
                    curNum = HoleDataMgr.UserData.UnlockSkinCount;
                }
                else if (id == 1)//累计登录次数
                {
                    curNum = HoleDataMgr.UserData.LoignCount;
                }else if(id == 5)
                {
                    curNum = HoleDataMgr.UserData.FinishSingleModel;
                }
                // Counts above the need are capped, e.g. 7 of 5 shows (5/5).
                if (curNum > need)
                {
                    curNum = need;
                }
                Lab.text = MultiLanguageMgr.GetText(descriptionID) + "(" + curNum + "/" + need + ")";
            }
        }
    }
    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");

        if (btn.name == "Btn_Close")
        {
            // Only a different map that is bought is switched to; the event name numbers maps from
            // 1.
            if (_curMapId != st.Cur_MapId && HoleDataMgr.UserData.IsBuyCity(st.Cur_MapId))
            {
                HoleDataMgr.UserData.CurMapId = st.Cur_MapId;
                Singleton<SDKManager>.Instance.Event("tap_map" + (HoleDataMgr.UserData.CurMapId + 1).ToString());
                string name = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][1];
                CommonData.SceneName = name;
                Hide();
                // The chosen scene name is stored in CommonData first, and the loading panel is
                // given a callback that shows the menu panel.
                PanelRoot.TipsPanel.NewChildPanel<UiSceneLoadPanel>("UI/UiTips/UiSceneLoadPanel").Set(() =>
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

        if (btn.name == "Btn_left")
        {
            // Killing running tweens first keeps fast presses from stacking; the press shrinks to
            // 0.85 and returns in 0.1 seconds each way.
            Btn_left.transform.DOKill();
            Btn_left.transform.DOScale(new Vector3(0.85f, 0.85f, 1), 0.1f).OnComplete(() =>
            {
                Btn_left.transform.DOScale(Vector3.one, 0.1f);
            });
            st.TurnLeft();
            // TurnLeft and TurnRight dispatch no MapScroll, so the arrows are refreshed here.
            DicBtnCtrl();
        }
        if (btn.name == "Btn_right")
        {
            // The right arrow keeps a negative x scale, so its press animation uses -0.85 and
            // returns to -1.
            Btn_right.transform.DOKill();
            Btn_right.transform.DOScale(new Vector3(-0.85f, 0.85f, 1), 0.1f).OnComplete(() =>
            {
                Btn_right.transform.DOScale(new Vector3(-1, 1, 1), 0.1f);
            });
            st.TurnRight();
            DicBtnCtrl();
        }
    }
    void DicBtnCtrl()
    {
        if (st.cur_index == 5)
        {
            Btn_right.gameObject.SetActive(false);
        }
        else
        {
            Btn_right.gameObject.SetActive(true);
        }
        if (st.cur_index == 0)
        {
            Btn_left.gameObject.SetActive(false);
        }
        else
        {
            Btn_left.gameObject.SetActive(true);
        }
    }
}
