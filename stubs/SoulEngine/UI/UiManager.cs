// Replacement for the maker's SoulEngine framework (not available here): the UI's reference resolution.
using UnityEngine;

namespace SoulEngine.UI
{
    public static class UiManager
    {
        public static readonly Vector2 FixedSize = new Vector2(720, 1280);
    }
}
