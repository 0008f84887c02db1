/*
 * Shows a discounted coin offer, starts a store payment for product "hole0002", and grants the
 * reward when the matching "Pay" event reports success. Awake binds the components and subscribes
 * to "Pay". Show pops the background in, and BtnClick either closes the panel or starts the
 * purchase. BuyCoin_Callback applies a successful result, and OnDestroy unsubscribes.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// 特惠金币购买面板
    /// </summary>
    public class UiActiveBuyPanel : UiPanel
    {
        public Text Lab_sure;
        public Transform Tr_bg;

        public GameObject Obj_cn;
        public GameObject Obj_en;

        public UiActiveBuyPanel() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Components come from the UIComponents lookup by key, so the prefab must register
            // each of these four keys with a matching type.
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Lab_sure = (Text)UIComponents["Lab_sure"];
            Obj_cn = (GameObject)UIComponents["Obj_cn"];
            Obj_en = (GameObject)UIComponents["Obj_en"];

            Lab_sure.text = MultiLanguageMgr.GetText(70017);
            // At most one language object is visible, and for any language other than these two
            // both stay hidden.
            Obj_cn.SetActive(MultiLanguageMgr.LType == LanguageType.ChineseSimplified);
            Obj_en.SetActive(MultiLanguageMgr.LType == LanguageType.English);
            
            // Purchase results arrive through this event as (success, text), and the handler is
            // removed again in OnDestroy.
            EventControl.AddListener<bool, string>(this, "Pay", BuyCoin_Callback);
        }


        /// <summary>
        /// 显示
        /// </summary>
        public override void Show()
        {
            base.Show();
            // Resetting to zero scale makes the 0.3 s OutExpo tween grow the background to full
            // size each time the panel opens.
            Tr_bg.localScale = new Vector3(0,0,0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        }
        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="btn"></param>
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                //运输金币特效
                EventControl.Dispatch(this, "CoinAnim");
                Hide();
            }
            if (btn.name == "Btn_Buy")
            {
                string text = MultiLanguageMgr.GetText(70018);
                // The product id passed here must match the id checked in BuyCoin_Callback, or a
                // successful payment grants nothing.
                Singleton<SDKManager>.Instance.Pay("hole0002",
                    "特惠金币",
                     text,
                     string.Empty);
            }
        }

        private void BuyCoin_Callback(bool isSuccess, string text)
        {
            Log.Debug("买金币：" + text);
            // A failure, or a "Pay" result for any other product id, is ignored and the panel
            // stays open.
            if (isSuccess && text == "hole0002")
            {
                // The reward is applied and saved through Record before the tip and the events, so
                // CoinUpdate and Skin_Unlock listeners read the new values.
                HoleDataMgr.UserData.buyCoin = 1;
                HoleDataMgr.UserData.CurCoin += 1500;
                HoleDataMgr.UserData.UpdateSkin(22, true);
                UnitySingleton<SceneMgr>.Instance.Record();
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>(
                      "UI/UiTips/UiTipsCoinPanel",
                      LoadType.Resources
                      ).Init("+1500");
                EventControl.Dispatch(this, "Skin_Unlock", 22);
                EventControl.Dispatch(this, "CoinUpdate");
                CloseImmediate(true);
            }
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemvoeListener(this);
        }

    }
}
