/*
 * Runs at game startup. When the menu panel already exists, only the menu is shown again.
 * Otherwise config and save data are loaded, the daily login record is updated, the SDK and ad
 * singletons are created, shared objects are kept across scene loads, the saved graphics level is
 * applied, and the tips, loading and menu panels are built.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// 游戏入口：场景 "game" 第一次加载时初始化，之后回到 "game" 时显示主界面
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        private void Awake()
        {
            UiMenuPanel menu = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
            if (menu != null)
            {
                menu.Show();
                return;
            }

            // Config and save data must load before CountLogin, which reads and saves
            // HoleDataMgr.UserData.
            ConfigMgr.Init();
            HoleDataMgr.Init();
            CountLogin();

            // Reading Instance and discarding it makes these singletons exist now.
            _ = SDKManager.Instance;
            DontDestroyOnLoad(SDKHandler.Instance.gameObject);
            _ = WechatAdsManager.Instance;
            new GameObject("ScreenAdapter").AddComponent<ScreenAdapter>();
            DontDestroyOnLoad(Instantiate(Resources.Load<GameObject>("Prefabs/SceneMgr")));
            UISettingPanel.SetGraphicLevel(HoleDataMgr.UserData.setting.GraphicLevel);

            PanelRoot.TipsPanel.NewChildPanel<UiTipsPanel>("UI/UiTips/UiTipsPanel");
            PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Hide();
            PanelRoot.WinPanel.NewChildPanel<UiMenuPanel>("UI/UiMenu/UiMenuPanel").Show();
        }

        /// <summary>
        /// 每天第一次启动时记录连续登录天数，并重置每日的模式、扭蛋和无限加速次数
        /// </summary>
        private static void CountLogin()
        {
            // Today as a yyyyMMdd integer; yesterday comes from AddDays, so month and year ends
            // still match.
            int today = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
            UserData data = HoleDataMgr.UserData;
            if (data.LoignTime == today)
            {
                return;
            }

            int yesterday = int.Parse(DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
            // The streak grows only when the last login was yesterday, and any gap resets it to 1.
            data.LoignCount = data.LoignTime == yesterday ? data.LoignCount + 1 : 1;
            data.LoignTime = today;
            data.challengeFreeCount = 0;
            data.challengeAdsCount = 0;
            data.personalFreeCount = 0;
            data.personalAdsCount = 0;
            data.watchChallengeAds = false;
            data.watchPersonalAds = false;
            data.showAdsForMode2 = 0;
            data.showAdsForMode3 = 0;
            data.freeAwardCount = 0;
            data.WuXianJiaSu = false;
            HoleDataMgr.Save();
        }
    }
}
