/*
 * Shows a tip with an unlocked skin's image. The sprite is taken from a prefab named in the skin
 * config, and the callback fires after the slide animation finishes. With an unknown skin id it
 * returns right after Show, before any animation starts.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSkinUnlockTipsPanel : UiPanel
    {
        public Image SkinImage;
        public Text ContentLab;

        #region 几个关键方法

        protected override void Awake()
        {
            base.Awake();

            SkinImage = transform.GetImageByName("Image_Skin");
            ContentLab = transform.GetTextByName("Lab_Content");
        }

        public override void Show()
        {
            base.Show();
        }

        #endregion

        public void ShowSkinUnLockTips(int skinId, Action callback)
        {
            Show();
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString())) return;
            string[] skinConfig = ConfigMgr.SkinConfig[skinId.ToString()];

            // Column 7 of the config row names a prefab under Resources/Prefabs/UiSkins. That
            // prefab must carry an Image whose sprite is copied.
            GameObject svgPrefab = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinConfig[7]);

            SkinImage.sprite = svgPrefab.GetComponent<Image>().sprite;

            // This resizes the image to the sprite's own pixel size, because skins can differ in
            // size.
            SkinImage.SetNativeSize();

            // This uses the same timing as the map tip: about 0.2 s in, 1 s hold and 0.2 s out
            // before the callback.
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
