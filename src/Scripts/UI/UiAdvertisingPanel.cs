/*
 * Offers an ad that the player can start from a confirm button. The panel closes when it is
 * dismissed or when the "qugaunggao" event arrives for that ad.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// 广告面板
    /// </summary>
    public class UiAdvertisingPanel : UiPanel
    {

        public UiAdvertisingPanel()
            : base()
        {

        }
        protected override void Awake()
        {
            base.Awake();
            EventControl.AddListener<string, bool>(this, "qugaunggao", AdsDone);
            // Closes right after subscribing in Awake, and the event subscription is removed only
            // in OnDestroy.
            Close(false);
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="btn"></param>
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Sure")
            {
                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.removeAdsAds);
            }
            if (btn.name == "Btn_X" || btn.name == "Btn_BG")
            {
                CloseImmediate(false);
            }
        }
        private void AdsDone(string name, bool state)
        {
            // The state flag is not checked, so the panel closes whether or not the ad completed.
            if (name == "qugaunggao")
            {
                CloseImmediate(false);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemvoeListener(this);

        }

    }
}
