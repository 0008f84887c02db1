/*
 * Shows the panel for one map by activating the matching child under Tr_TryMap, with the
 * background growing in from zero scale. Close buttons hide the panel and run the callback. The
 * unlock button also sets the current map id and dispatches a ChooseLevel event. OnDestroy removes
 * every listener registered under this panel.
 */
using BlackHole;
using DG.Tweening;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiUnlockMapPanel : UiPanel {

    public Transform Tr_bg;
    public Transform Tr_TryMap;
    public int index;
    Action callback;
    #region 几个关键方法
    protected override void Awake()
    {
        base.Awake();

        Tr_bg = UIComponents["Tr_bg"] as Transform;

        Tr_TryMap = UIComponents["Tr_TryMap"] as Transform;
    }

    public override void Show()
    {
        base.Show();
        Tr_bg.transform.localScale = new Vector3(0, 0, 0);

        // The background scales from 0 to 1 over 0.3 s with OutExpo, so it pops in fast and then
        // settles.
        Tr_bg.transform.DOScale(1, 0.3f).SetEase(DG.Tweening.Ease.OutExpo);
    }

    #endregion

    public void ShowUnLockMap(int id, Action _callback = null)
    {
        index = id;
        callback = _callback;
        // Every child's name must parse as an integer, or int.Parse throws. Only a child whose
        // name equals id is left active; if none matches, all stay hidden.
        for (int i = 0; i < Tr_TryMap.childCount; i++)
        {
            Transform child = Tr_TryMap.GetChild(i);
            int childId = int.Parse(child.name);
            if (childId == index)
                child.gameObject.SetActive(true);
            else
                child.gameObject.SetActive(false);
        }
        Show();
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
        {
            Hide();
            if (callback != null)
                callback();
        }
        if (btn.name == "Btn_Unlock")
        {
            // The id is written to user data before the dispatch, so listeners of ChooseLevel read
            // the same value that is passed to them.
            HoleDataMgr.UserData.CurMapId = index;
            Hide();
            if (callback != null)
                callback();
            // The callback runs before this event, so the next queued tip may already have started
            // when ChooseLevel is handled.
            SoulEngine.EventControl.Dispatch(this, "ChooseLevel", HoleDataMgr.UserData.CurMapId);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SoulEngine.EventControl.RemvoeListener(this);
    }
}
