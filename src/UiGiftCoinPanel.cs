/*
 * Offers coins in exchange for watching an ad. Show pops the background in with a scale tween. The
 * unlock button checks that the jinbi ad is ready, then plays it. Completion arrives through the
 * "Ads_Coin" event at AdsDone, which grants 50 coins, records, shows a "+50" tip, notifies
 * listeners and closes. The listener registered in Awake is removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;

namespace BlackHole
{
    public class UiGiftCoinPanel : UiPanel
    {
        public Image Img_Skin;//图片
        public Transform Tr_bg;

        public UiGiftCoinPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            Tr_bg = (Transform)UIComponents["Tr_bg"];
            EventControl.AddListener<string, bool>(this, "Ads_Coin", AdsDone);
        }

        public override void Show()
        {
            base.Show();

            // Scale starts at zero so the tween grows the background from nothing to full size
            // over 0.3 s, with OutBack overshooting slightly before settling at 1.
            Tr_bg.localScale = new Vector3(0, 0, 0);

            Tr_bg.DOScale(1f, 0.3f).SetEase(global::DG.Tweening.Ease.OutBack);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                CloseImmediate();
            }

            if (btn.name == "Btn_Unlock")
            {
                // Readiness is checked first, so an unavailable ad shows the network tips panel
                // and returns without calling ShowAds.
                if (!Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jinbi))
                {
                    Debug.LogError("Unity ======= " + Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.jinbi));
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }

                Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.jinbi);
            }
        }

        private void AdsDone(string name, bool state)
        {
            // A false state grants nothing but still closes the panel.
            if (state)
            {
                HoleDataMgr.UserData.GiftCoinCount++;
                HoleDataMgr.UserData.CurCoin += 50;
                // Record runs after both counters change, so the recorded state includes the
                // reward; for example, 120 coins becomes 170 before recording.
                UnitySingleton<SceneMgr>.Instance.Record();

                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+50");
                // Both events go out after CurCoin changes, so any listener reading it sees the
                // new total.
                EventControl.Dispatch(this, "ResetCoin");
                EventControl.Dispatch(this, "CoinUpdate");
            }

            CloseImmediate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventControl.RemvoeListener(this);
        }
    }
}
