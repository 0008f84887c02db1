/*
 * Lets the player spend coins to unlock a map. ShowUnLockMap loads the price from the scene
 * config, styles the unlock button by whether the player can afford it, and then shows the panel.
 * Show builds the description from the stored map id, so it depends on ShowUnLockMap having set
 * index. On unlock, the coins are deducted, the map is added to the player's cities, the scene
 * state is recorded and the optional callback runs.
 */
using System;
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解锁旧地图的界面
/// </summary>
public class UiUnlockOldMapPanel : UiPanel
{
    public GameObject Obj_bg;
    public Text Label_Coin;
    public Text Lab_desc;
    public Text Lab_unlock;
    public GameObject Obj_green;
    public GameObject Obj_grey;

    private int costCoin;

    private int index;

    /// <summary>
    /// Optional action that runs only after a successful unlock; closing the panel never invokes
    /// it.
    /// </summary>
    private Action callback;

    public UiUnlockOldMapPanel()
        : base()
    {

    }
    protected override void Awake()
    {
        base.Awake();

        Label_Coin = transform.GetTextByName("Label_Coin");
        Lab_desc = transform.GetTextByName("Lab_desc");

        Obj_bg = (GameObject)UIComponents["Obj_bg"];
        Obj_green = (GameObject)UIComponents["Obj_green"];
        Obj_grey = (GameObject)UIComponents["Obj_grey"];
        Lab_unlock = (Text)UIComponents["Lab_unlock"];
    }

    public override void Show()
    {
        base.Show();
        Obj_bg.transform.localScale = new Vector3(0, 0, 0);
        Obj_bg.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        // For map 3 the map name comes from text 11004, appended after text 11201.
        Lab_desc.text = MultiLanguageMgr.GetText(11201) + MultiLanguageMgr.GetText(11001 + index) + "？";
    }

    public void ShowUnLockMap(int id, Action _callback = null)
    {
        index = id;
        callback = _callback;
        var mapInfo = ConfigMgr.ScenesConfig[id.ToString()];
        // Column 4 of the map's scene config row holds the coin price.
        costCoin = int.Parse(mapInfo[4]);

        Label_Coin.text = costCoin.ToString();


        // A green button with an outlined label means the player can afford the map; a grey button
        // without an outline means they cannot.
        if (HoleDataMgr.UserData.CurCoin < costCoin)
        {
            Obj_green.SetActive(false);
            Obj_grey.SetActive(true);
            Lab_unlock.GetComponent<Outline>().enabled = false;

        }
        else
        {
            Obj_green.SetActive(true);
            Obj_grey.SetActive(false);
            Lab_unlock.GetComponent<Outline>().enabled = true;
        }

        Show();
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);

        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
        {
            Close(false);
        }

        if (btn.name == "Btn_Unlock")
        {
            // Coins are checked again at click time instead of relying on the button style set
            // when the panel opened.
            if (HoleDataMgr.UserData.CurCoin >= costCoin)
            {

                // The analytics event id is 70000 plus the map id, for example 70003 for map 3.
                Singleton<SDKManager>.Instance.EventID(70000 + index);

                HoleDataMgr.UserData.CurCoin -= costCoin;
                EventControl.Dispatch(this, "CoinUpdate");
                HoleDataMgr.UserData.AddCity(index, true, true);
                UnitySingleton<SceneMgr>.Instance.Record();
                if (callback != null) callback();
                Hide();
            }
            else
            {
                // With too few coins the panel stays open and only an error is logged.
                Debug.LogError("金币不足 == " + index);
            }
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventControl.RemvoeListener(this);
    }
}
