// Replacement for the maker's SoulEngine framework (not available here): the three root panels (window, pop-up, tips) under the UI canvas.
using UnityEngine;

namespace SoulEngine.UI
{
    public static class PanelRoot
    {
        private static readonly string[] Names = { "WinPanel", "PopPanel", "TipsPanel" };
        private static readonly UiPanel[] Panels = new UiPanel[3];

        public static UiPanel WinPanel => Get(0);

        public static UiPanel PopPanel => Get(1);

        public static UiPanel TipsPanel => Get(2);

        private static UiPanel Get(int index)
        {
            if (Panels[index] == null)
            {
                var canvas = UiRoot.uiRoot.UiCanvas.transform;
                for (int i = 0; i < Panels.Length; i++)
                {
                    if (Panels[i] == null)
                    {
                        var panel = new GameObject(Names[i], typeof(RectTransform));
                        panel.transform.SetParent(canvas, false);
                        Panels[i] = panel.AddComponent<UiPanel>();
                    }
                    Panels[i].transform.SetSiblingIndex(i);
                }
            }
            return Panels[index];
        }
    }
}
