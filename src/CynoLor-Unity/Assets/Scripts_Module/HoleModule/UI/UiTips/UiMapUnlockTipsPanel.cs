/*
 * Shows a drop-down tip naming an unlocked map, then calls back once its slide-in, hold and
 * slide-out animation is done. The text comes from a localisation id derived from the scene config
 * row, followed by a count shown as count/count.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiMapUnlockTipsPanel : UiPanel
    {

        public Text Lab_unlock;
        public Text Lab_Content;

        #region 几个关键方法

        protected override void Awake()
        {
            base.Awake();

            Lab_unlock = transform.GetTextByName("Lab_unlock");
            Lab_Content = transform.GetTextByName("Lab_Content");
        }

        public override void Show()
        {
            base.Show();
        }

        #endregion

        public void ShowTips(int mapId,Action callback)
        {
            Show();

            if (!ConfigMgr.ScenesConfig.ContainsKey(mapId.ToString())) return;
            string[] sceneConfig = ConfigMgr.ScenesConfig[mapId.ToString()];

            // For example, a column 0 value of "3" gives text id 11104.
            int index = 11101 + (int.Parse(sceneConfig[0]));

            int count = int.Parse(sceneConfig[12]);

            Lab_Content.text = MultiLanguageMgr.GetText(index) + "(" + count + "/" + count + ")";

            // The sequence starts 200 units above its rest position. It drops in over 0.2 s, then
            // a 1 s tween from 0 to 0 acts as a pause, then it rises back over 0.2 s. That makes
            // about 1.4 s before the callback.
            transform.localPosition = new Vector3(0, 200, 0);
            transform.DOLocalMoveY(0, 0.2f).SetEase(DG.Tweening.Ease.OutExpo).OnComplete(() =>
            {
                transform.DOLocalMoveY(0, 1).OnComplete(() =>
                {
                    transform.DOLocalMoveY(200, 0.2f).SetEase(DG.Tweening.Ease.InExpo).OnComplete(() =>
                    {
                        if (callback != null) callback();
                    });
                });
            });


        }

    }
}
