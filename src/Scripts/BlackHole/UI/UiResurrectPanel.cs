/*
 * A countdown panel that offers resurrection through an ad. Set shows the panel, which pauses the
 * game, and stores the duration, the message and a timeout callback. Update fills the timer image
 * with elapsed time over the maximum time, and at the limit it hides the panel and runs the
 * callback. A button click requests the "siwangfuhuo" ad. A successful result reaches AdsDone,
 * which applies a mode-specific revival through the parent UiPlayPanel and then hides. Hide clears
 * the pause flag on every call.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiResurrectPanel : UiPanel
    {
        private float _curTime;
        private Action _finishAction;
        /// <summary>
        /// The default duration, used until Set replaces it.
        /// </summary>
        private float _maxTime = 5f;

        protected override void Awake()
        {
            base.Awake();
            EventControl.AddListener<string, bool>(this, "siwangfuhuo", AdsDone);
        }

        public override void Show()
        {
            base.Show();
            if (CommonData.GameMode == 1)
            {
                Singleton<SDKManager>.Instance.Event("show_fuhuo_jd");
            }
            else if (CommonData.GameMode == 2)
            {
                Singleton<SDKManager>.Instance.Event("show_fuhuo_gj");
            }
            else if (CommonData.GameMode == 3)
            {
                Singleton<SDKManager>.Instance.Event("show_fuhuo_dr");
            }
            // Show restarts the countdown. Set calls Show first, so the reset happens before the
            // new duration and callback are stored.
            _curTime = 0;
            CommonData.IsPause = true;
        }

        public override void Hide()
        {
            base.Hide();
            CommonData.IsPause = false;
        }

        public void Set(float time, string str, Action callback)
        {
            Show();

            _maxTime = time;
            _finishAction = callback;

            ((Text)UIComponents["Lab_Content"]).text = str;
        }

        protected override void Update()
        {
            base.Update();

            _curTime += Time.deltaTime;
            ((Image)UIComponents["Img_Time"]).fillAmount = _curTime / _maxTime;

            // Hide runs before the callback so that the pause is cleared first. For example, a
            // time of 5 at 60 fps fills after about 300 frames.
            if (_curTime >= _maxTime)
            {
                Hide();
                if (_finishAction != null)
                {
                    _finishAction();
                }
            }
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (CommonData.GameMode == 1)
            {
                Singleton<SDKManager>.Instance.Event("tap_fuhuo_jd");
            }
            else if (CommonData.GameMode == 2)
            {
                Singleton<SDKManager>.Instance.Event("tap_fuhuo_gj");
            }
            else if (CommonData.GameMode == 3)
            {
                Singleton<SDKManager>.Instance.Event("tap_fuhuo_dr");
            }
            // Any button on this panel requests the ad, and the result comes back through the
            // "siwangfuhuo" listener.
            Singleton<AdsManager>.Instance.ShowAds(Singleton<AdsManager>.Instance.siwangfuhuo);
        }

        private void AdsDone(string name, bool state)
        {
            // A false result is ignored, so the countdown keeps running.
            if (!state) return;
            CommonData.siwangfuhuoAds = true;
            ((UiPlayPanel) ParentPanel).Mediator.AdResrrentCount++;
            Log.Warning(" UiResurrectPanel AdsContinueDone: " + name);
            if (CommonData.GameMode == 1)
            {
                Singleton<SDKManager>.Instance.Event("success_fuhuo_jd");
                // Mode 1 revives by adding UpLevelExp to the score. Mode 2 reactivates the player
                // and resurrects them. Mode 3 calls DownTime(10) on the parent's mediator.
                PlayerPool.Player.AddScore(PlayerPool.Player.UpLevelExp);
            }
            else if (CommonData.GameMode == 2)
            {
                Singleton<SDKManager>.Instance.Event("success_fuhuo_gj");
                PlayerPool.Player.gameObject.SetActive(true);
                PlayerPool.Player.Resurrection();
            }
            else if (CommonData.GameMode == 3)
            {
                Singleton<SDKManager>.Instance.Event("success_fuhuo_dr");
                ParentPanel.GetMediator<UiPlayMediator>().DownTime(10);
            }
            Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes this panel's listeners, including the "siwangfuhuo" one added in Awake.
            EventControl.RemvoeListener(this);
        }
    }
}
