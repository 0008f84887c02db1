// Replacement for the maker's SoulEngine framework (not available here): the persistent UI root and its canvas.
using UnityEngine;

namespace SoulEngine
{
    public class UiRoot : MonoBehaviour
    {
        private static UiRoot root;

        public UiCanvas UiCanvas;

        public static UiRoot uiRoot
        {
            get
            {
                if (root == null)
                {
                    root = new GameObject("UiRoot").AddComponent<UiRoot>();
                    DontDestroyOnLoad(root.gameObject);
                    var canvas = new GameObject("UiCanvas", typeof(RectTransform));
                    canvas.transform.SetParent(root.transform, false);
                    canvas.GetComponent<RectTransform>().sizeDelta = UI.UiManager.FixedSize;
                    root.UiCanvas = canvas.AddComponent<UiCanvas>();
                    root.UiCanvas.Canvas = canvas.AddComponent<Canvas>();
                }
                return root;
            }
        }
    }

    public class UiCanvas : MonoBehaviour
    {
        public Canvas Canvas;
    }
}
