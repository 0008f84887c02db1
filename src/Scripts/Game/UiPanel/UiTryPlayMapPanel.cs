/*
 * Lets the player try a locked map by watching an ad. ShowTryPlayMap has to run first to set mapId
 * and reveal that map's preview in the current language. A successful "Ads_TryPlayMap" ad then
 * adds the map to the player's cities and dispatches "ChooseLevel" with its id.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    using SoulEngine;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    public class UiTryPlayMapPanel : UiPanel
    {
        public Transform Tr_bg;
        public Transform Tr_TryMap;
        /// <summary>
        /// Set by ShowTryPlayMap; AdsDone unlocks whatever id it holds, which is 0 until then.
        /// </summary>
        public int mapId = 0;

        public UiTryPlayMapPanel() : base() { }

        protected override void Awake()
        {
            base.Awake();
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Tr_TryMap = (Transform)UIComponents["Tr_TryMap"];
            EventControl.AddListener<string, bool>(this, "Ads_TryPlayMap", AdsDone);
        }

        public override void Show()
        {
            base.Show();
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        }

        public void ShowTryPlayMap(int mapid)
        {
            mapId = mapid;
            // Only the preview child named after the map id stays visible. Inside it, only the
            // child named after the numeric value of the current language type is shown, so a
            // value of 1 selects child "1".
            Tr_TryMap.HideAllChild();
            Transform level = Tr_TryMap.Find(mapid.ToString());
            Debug.Log(mapid + "  === ShowTryPlayMap");
            level.gameObject.SetActive(true);
            level.HideAllChild();
            var index = ((int)MultiLanguageMgr.LType).ToString();
            level.Find(index).gameObject.SetActive(true);
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);

            //点击中性点，相当于取消
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                Close(false);
            }

            if (btn.name == "Btn_Unlock")
            {
                AdsManager.Instance.ShowAds(AdsManager.Instance.ditushiwan);
            }
        }

        //看完广告，本关可以打开
        private void AdsDone(string name, bool state)
        {
            // A failed or skipped ad leaves the panel open; the ad name is only logged.
            if (!state) return;
            Debug.Log(" AdsDone ====  " + name);
            CloseImmediate(false);
            HoleDataMgr.UserData.AddCity(mapId, false, false);
            EventControl.Dispatch(this, "ChooseLevel", mapId);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes this panel's listeners so that ad events no longer reach a destroyed panel.
            EventControl.RemvoeListener(this);
        }
    }
}
