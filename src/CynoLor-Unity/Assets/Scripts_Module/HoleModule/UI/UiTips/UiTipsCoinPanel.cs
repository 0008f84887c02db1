/*
 * Shows a short coin message in one of two styles and runs an optional callback when hidden. Init
 * sets the style, text and callback and then calls Show. Show brings the panel to the front and
 * starts an animation on the background that is given Hide as its completion. A click on the
 * background calls Close.
 */
using DG.Tweening;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiTipsCoinPanel : UiPanel
    {

        public Text Lab_Content;
        public Image Img_bg;
        public GameObject obj_addCoin;
        public GameObject obj_TipsCoin;
        Action callBack;
        #region 几个关键方法
        protected override void Awake()
        {
            base.Awake();
            Img_bg = UIComponents["Img_bg"] as Image;
            Lab_Content = UIComponents["Lab_Content"] as Text;
            obj_addCoin = UIComponents["Obj_addCoin"] as GameObject;
            obj_TipsCoin = UIComponents["Obj_TipsCoin"] as GameObject;
        }

        public override void Show()
        {
            base.Show();

            transform.SetAsLastSibling();

            // Passing Hide here means the stored callback runs whenever that animation finishes.
            AnimMgr.EnlargeAndCancleByOver(Img_bg.transform, 1, 0.2f, 0.5f, Hide);
        }

        /// <summary>
        /// When tips is true, only the tips-coin object shows; otherwise only the add-coin object
        /// shows.
        /// </summary>
        public void Init(string content, bool tips = false, Action _callback = null)
        {
            obj_addCoin.SetActive(!tips);
            obj_TipsCoin.SetActive(tips);
            Lab_Content.text = content;
            // The callback is stored before Show, so the Hide handed to the animation sees it.
            callBack = _callback;
            Show();
        }

        public override void Hide()
        {
            base.Hide();
            // callBack is not cleared, so every later Hide runs it again until Init replaces it.
            if (callBack != null)
                callBack();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_BG")
            {
                Close(false);
            }
        }


        #endregion
    }
}
