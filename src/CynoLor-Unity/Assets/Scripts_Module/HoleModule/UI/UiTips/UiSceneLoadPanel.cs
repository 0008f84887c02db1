/*
 * Shows a loading overlay on top of its siblings with a spinning icon, then after 1.5 s runs the
 * given callback and hides itself.
 */
using SoulEngine.UI;
using System;
using UnityEngine;

namespace BlackHole
{
    public class UiSceneLoadPanel : UiPanel
    {
        public Transform Tr_jh;

        Action callBack;
        protected override void Awake()
        {
            base.Awake();
            Tr_jh = UIComponents["Tr_jh"] as Transform;
        }

        public override void Show()
        {
            base.Show();

            transform.SetAsLastSibling();
        }

        public void Set(Action _callBack)
        {
            Show();
            callBack = _callBack;
            // Invoke finds the method by its name string, so renaming InvokMethod breaks the call.
            Invoke("InvokMethod", 1.5f);
        }

        void InvokMethod()
        {
            callBack.Invoke();
            Hide();
        }


        protected override void Update()
        {
            base.Update();
            // This spins at 90 degrees per second, clockwise as seen from the front.
            Tr_jh.Rotate(Vector3.back * Time.deltaTime * 90);
        }
    }
}
