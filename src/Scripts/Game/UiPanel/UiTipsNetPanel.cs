/*
 * Pops up a short tip that the player dismisses by tapping the background. Init sets custom text
 * and shows it; Show falls back to the default text unless Init has just run, because Show clears
 * the flag afterwards.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;


namespace BlackHole
{
    using BlackHole;
    public class UiTipsNetPanel : UiPanel
    {
        public Text Lab_Content;

        bool isInit = false;
        protected override void Awake()
        {
            base.Awake();
            Lab_Content = (Text)UIComponents["Lab_Content"];
        }

        public override void Show()
        {
            base.Show();

            if (!isInit)
            {
                Lab_Content.text = "网络开小差了";
            }

            transform.SetAsLastSibling();
            // Stops any tweens left from an earlier show so that the enlarge animation restarts
            // cleanly.
            transform.DOKill();
            AnimMgr.EnlargeAndCancleByOver(transform, 1f, 0.2f, 3.5f);
            isInit = false;
        }

        public void Init(string desc)
        {
            isInit = true;
            Lab_Content.text = desc;
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_BG")
            {
                Close(false);
            }
        }
    }
}
