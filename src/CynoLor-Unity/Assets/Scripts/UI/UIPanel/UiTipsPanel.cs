/*
 * Queues skin-unlock and map-unlock tips so that only one plays at a time. Both child panels are
 * created hidden in Awake, and the two events add ids to separate buffers. The shared isCanPlay
 * flag blocks a new tip while one is showing. Each tip's completion callback removes its id and
 * starts the next tip of the same kind first, then the other kind.
 */
using SoulEngine;
using SoulEngine.UI;
using System.Collections.Generic;

namespace BlackHole
{
    public class UiTipsPanel : UiPanel
    {

        List<int> _unLockSkinBuffer = new List<int>();

        List<int> _unLockMapBuffer = new List<int>();

        /// <summary>
        /// This is false while any tip is on screen and set back to true in each completion
        /// callback.
        /// </summary>
        bool isCanPlay = true;
        protected override void Awake()
        {
            base.Awake();
            isCanPlay = true;
            NewChildPanel<UiSkinUnlockTipsPanel>("UI/UiTips/UiSkinUnlockTipsPanel", LoadType.Resources).Hide();
            NewChildPanel<UiUnlockMapPanel>("UI/UiTips/UiUnlockMapPanel", LoadType.Resources).Hide();

            EventControl.AddListener<int>(this, "Skin_Unlock", SkinUnlock);
            EventControl.AddListener<int>(this, "Map_Unlock", MapUnlock);

        }

        #region 更换肤色 Tips

        void SkinUnlock(int skinId)
        {
            Singleton<SDKManager>.Instance.EventID(70000);
            _unLockSkinBuffer.Add(skinId);
            // Count == 1 means the buffer was empty. Later ids wait until the running tip's
            // callback picks them up.
            if (isCanPlay && _unLockSkinBuffer.Count == 1)
            {
                UnLockSkinTips(_unLockSkinBuffer[0]);
            }
        }

        public void UnLockSkinTips(int skinId)
        {
            isCanPlay = false;
            GetChildPanel<UiSkinUnlockTipsPanel>().ShowSkinUnLockTips(skinId, () => {
                isCanPlay = true;
                // The shown id is always element 0, so Remove takes out exactly that entry even
                // when the same id appears twice.
                _unLockSkinBuffer.Remove(skinId);
                if (_unLockSkinBuffer.Count > 0)
                {
                    UnLockSkinTips(_unLockSkinBuffer[0]);
                }
                else if (_unLockMapBuffer.Count > 0)
                {
                    UnLockMapTips(_unLockMapBuffer[0]);
                }
            });
        }
        #endregion

        void MapUnlock(int mapId)
        {
            _unLockMapBuffer.Add(mapId);
            // A map that arrives during a skin tip waits here; the skin callback drains the map
            // buffer once the skin buffer is empty.
            if (isCanPlay && _unLockMapBuffer.Count == 1)
            {
                UnLockMapTips(_unLockMapBuffer[0]);
            }
        }

        public void UnLockMapTips(int mapId)
        {
            isCanPlay = false;
            GetChildPanel<UiUnlockMapPanel>().ShowUnLockMap(mapId, () =>
            {
                isCanPlay = true;
                // This keeps the same invariant as skins: the head of the buffer is the tip just
                // finished.
                _unLockMapBuffer.Remove(mapId);
                if (_unLockMapBuffer.Count > 0)
                {
                    UnLockMapTips(_unLockMapBuffer[0]);
                }
                else if (_unLockSkinBuffer.Count > 0)
                {
                    UnLockSkinTips(_unLockSkinBuffer[0]);
                }
            });
        }

    }
}
