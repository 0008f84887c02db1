/*
 * Offers one skin through an ad, either as a gift or as a trial. Init stores the map id, skin id
 * and type, toggles the description, then calls Show, which loads the skin's sprite using skinId.
 * So Init must come before Show. The unlock button picks an ad slot by type. Two event handlers
 * receive the ad result. "Ads_GiftSkin" permanently unlocks the skin if it is not owned.
 * "Ads_TryPlaySkin" marks the skin as being tried and dispatches ChooseLevel with the stored map
 * id.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;

namespace BlackHole
{
    public class UiGiftSkinPanel : UiPanel
    {
        public Image Img_Skin;//图片
        public Transform Tr_bg;
        public GameObject Obj_desc;

        private int skinId;
        private string type;
        private int mapId;

        public UiGiftSkinPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            Img_Skin = (Image)UIComponents["Img_Skin"];
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Obj_desc = (GameObject)UIComponents["Obj_desc"];
            EventControl.AddListener<string, bool>(this, "Ads_GiftSkin", AdsGiftSkinDone);
            EventControl.AddListener<string, bool>(this, "Ads_TryPlaySkin", AdsTryPlaySkinDone);
        }

        public override void Show()
        {
            base.Show();

            Tr_bg.localScale = new Vector3(0, 0, 0);

            Tr_bg.DOScale(1f, 0.3f).SetEase(global::DG.Tweening.Ease.OutBack);

            // Column 7 of the skin's config row names a prefab under Prefabs/UiSkins whose Image
            // sprite is copied. If Show runs before Init, this looks up skin id 0.
            string[] skinItem = ConfigMgr.SkinConfig[skinId.ToString()];
            GameObject go = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinItem[7]);
            Img_Skin.sprite = go.GetComponent<Image>().sprite;

            // Resizes the image to the copied sprite's own pixel size, so prefabs with different
            // sprite dimensions display at their natural size.
            Img_Skin.SetNativeSize();
        }

        public void Init(int _mapId, int _skinId, string _type)
        {
            mapId = _mapId;
            skinId = _skinId;
            type = _type;

            // The description is hidden for types "mingripifu" and "2" and shown for every other
            // type, including "pifushiwan".
            if (type == "mingripifu" || type == "2")
            {
                Obj_desc.SetActive(false);
            }
            else
            {
                Obj_desc.SetActive(true);
            }

            Show();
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
                // The ad slot checked depends on type: pifushiwan for "pifushiwan", and getSkinAds
                // for any other value.
                if (!Singleton<AdsManager>.Instance.AdsReady(type == "pifushiwan" ? Singleton<AdsManager>.Instance.pifushiwan : Singleton<AdsManager>.Instance.getSkinAds))
                {
                    Debug.LogError("Unity ======= " + Singleton<AdsManager>.Instance.AdsReady(Singleton<AdsManager>.Instance.getSkinAds));
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }

                // Only these two types start an ad; any other type does nothing after passing the
                // readiness check.
                if (type == "pifushiwan")
                {
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.pifushiwan);
                }
                else if (type == "mingripifu")
                {
                    Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.getSkinAds);
                }
            }
        }

        private void AdsGiftSkinDone(string name, bool state)
        {
            if (state)
            {
                // This ownership check stops UnlockSkinCount from counting an already owned skin a
                // second time. Record and RandomMainBtn still run in that case.
                if (!HoleDataMgr.UserData.IsGetSkin(skinId))
                {
                    HoleDataMgr.UserData.UnlockSkinCount++;
                    HoleDataMgr.UserData.UpdateSkin(skinId, true);
                    EventControl.Dispatch(this, "Skin_Unlock", skinId);
                }
                UnitySingleton<SceneMgr>.Instance.Record();
                EventControl.Dispatch(this, "RandomMainBtn");
            }

            CloseImmediate();
        }

        private void AdsTryPlaySkinDone(string name, bool state)
        {
            // On failure this returns without closing the panel, unlike AdsGiftSkinDone, which
            // closes either way.
            if (!state) return;
            // The trial flags are set before ChooseLevel is dispatched, so a handler of that event
            // can read the trial skin id.
            CommonData.IsTryUsingSkin = true;
            CommonData.tryUsingSkinId = skinId;
            EventControl.Dispatch(this, "ChooseLevel", mapId);
            CloseImmediate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Undoes the registrations that Awake made with this panel as owner.
            EventControl.RemvoeListener(this);
        }
    }
}
