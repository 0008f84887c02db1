/*
 * Shows the share-progress popup. RequestShow shows the panel, copies the saved share count into
 * shareCount and then calls ShowContent. ShowContent pops the background in, sets the progress bar
 * from that count and sets the confirm label from the language table. Both close buttons close the
 * panel, and the share button dispatches RandomMainBtn before closing. Share builds a
 * platform-specific link with the SDK user id and passes it to the SDK share call.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;
using DG.Tweening;
namespace BlackHole
{
    public class UiShareGamePanel : UiPanel
    {
        public Image Img_Skin;
        public Transform Tr_bg;
        public Text Lab_sure;

        public GameObject Obj_getskin;
        public GameObject Obj_getcoin;
        public Image Img_process;

      
        /// <summary>
        /// Copied from user data in RequestShow; ShowContent reads it, so it must be set first.
        /// </summary>
        private int shareCount;
        protected override void Awake()
        {
            base.Awake();

            Img_Skin = (Image)UIComponents["Img_Skin"];
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Lab_sure = (Text)UIComponents["Lab_sure"];
            Obj_getskin = (GameObject)UIComponents["Obj_getskin"];
            Obj_getcoin = (GameObject)UIComponents["Obj_getcoin"];
            Img_process = (Image)UIComponents["Img_process"];
        }

        public override void Show()
        {
            base.Show();
        }
        public void ShowContent()
        {
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            Img_process.fillAmount = 0.05f;
            // Counts 0 to 5 map to fixed fill steps ending at full; any other count keeps the 0.05
            // set just above.
            switch (shareCount)
            {
                case 0:
                    Img_process.fillAmount = 0.05f;
                    break;
                case 1:
                    Img_process.fillAmount =0.183f;
                    break;
                case 2:
                    Img_process.fillAmount = 0.405f;
                    break;
                case 3:
                    Img_process.fillAmount = 0.612f;
                    break;
                case 4:
                    Img_process.fillAmount =0.834f;
                    break;
                case 5:
                    Img_process.fillAmount = 1;
                    break;
                default:
                    break;
            }
            RefreshBtn();
          
        }
        protected override void Update()
        {
            base.Update();

        }
        private void RefreshBtn()
        {



            Lab_sure.text = MultiLanguageMgr.GetText(70010);





        }

      

        #region 按鈕
        public void RequestShow()
        {
            Show();
            // Show alone does not refresh the content, so the count is copied here before
            // ShowContent draws it.
            shareCount = HoleDataMgr.UserData.shareCount;
            ShowContent();
        }
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);

            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")

            {
                Close(false);
            }
            if (btn.name == "Btn_Share")
            {
                EventControl.Dispatch(this, "RandomMainBtn");
                Close(false);
            }


        }
        #endregion


        void Share()
        {

            string channelName = Singleton<SDKManager>.Instance.GetChannelName();
            string uid = Singleton<SDKManager>.Instance.UserId;
            string url = "";
            // Android passes the SDK channel name and iPhone passes a fixed channel string; on
            // other platforms nothing is shared.
            if (Application.platform == RuntimePlatform.Android)
            {
                 url = string.Format("http://share.example/application/black_hole_share.php?act=share&uid={0}&channel={1}", uid, channelName);

                Singleton<SDKManager>.Instance.ShareContext("【真人对战，疯狂吞噬整个城市】", "【快来下载“黑洞大作战”，与高手们同台竞技】",
                    url, "");
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = string.Format("http://share.example/application/black_hole_share.php?act=share&uid={0}&channel={1}", uid, "apple");

                Singleton<SDKManager>.Instance.ShareContext("【真人对战，疯狂吞噬整个城市】", "【快来下载“欢乐黑洞大战”，与高手们同台竞技】",
                    url, "");
            }
        }


    }
}
