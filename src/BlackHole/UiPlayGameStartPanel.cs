/*
 * Shows a start countdown. StartGame runs at once from Awake and then every second, displaying 3,
 * 2, 1, 0 with a pulse animation. After the fourth tick it hides the panel, stops repeating and
 * dispatches "Game_StartDownTimeFinish".
 */
using SoulEngine;
using SoulEngine.UI;
using BlackHole;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiPlayGameStartPanel : UiPanel
    {
        public Text LabStartGameDownTime;

        private int _startTime = 3;


        protected override void Awake()
        {
            base.Awake();

            LabStartGameDownTime = (Text)UIComponents["Lab_StartGameDownTime"];

            InvokeRepeating("StartGame", 0, 1);
        }

        protected override void Start()
        {
            base.Start();

            // Places the panel 388 units up from its parent's origin.
            transform.localPosition = new Vector3(0, 388, 0);

        }


        /// <summary>
        /// 开始下数
        /// </summary>
        private void StartGame()
        {
            LabStartGameDownTime.text = _startTime.ToString();
            AnimMgr.EnlargeAndShrink(LabStartGameDownTime.transform, 1.6f, 0.4f);

            // The counter drops after it is displayed, so 0 is still shown before it reaches -1
            // and ends the countdown.
            _startTime--;

            //倒数结束，开始游戏
            if (_startTime < 0)
            {
                Hide();
                CancelInvoke();

                EventControl.Dispatch(this, "Game_StartDownTimeFinish");
            }
        }

    }
}
