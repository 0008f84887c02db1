/*
 * Routes the result of an ad playback to the rest of the game. Handler is the single entry point.
 * On success it first updates a video-watch counter in user data. It then switches on the ad type
 * string and either dispatches a matching MesgEvent through EventControl or changes CommonData or
 * user data directly. On failure it only shows a tip panel. Several type strings share one case,
 * usually a named key plus a digit, so both reach the same listeners. Each dispatched event
 * carries the ad type and state, so listeners can tell them apart.
 */
using UnityEngine;
using SoulEngine;
using SoulEngine.UI;

namespace BlackHole
{
    public class AdsController : Singleton<AdsController>
    {
        /// <summary>
        /// Holds the ads item looked up on the last successful callback; it is overwritten on every
        /// success and only read inside Handler.
        /// </summary>
        private AdsItem tmpItem = null;
        public void Handler(string adsType, bool state)
        {
            Log.Info("Unity AdsCallback ==== " + adsType + " ,state =" + state);
            if (state)
            {
                // The counting step runs for every successful ad, before the switch and whether or
                // not a case matches, and applies only when the ad's item exists with a Video show
                // type.
                tmpItem = AdsManager.Instance.GetAdsItemByAdsName(adsType);
                if (tmpItem != null && tmpItem.ShowType == AdsShowType.Video)
                {
                    HoleDataMgr.UserData.CurrRwCompletion[2]++;
                    // Dispatched on every counted video, even after the counter has reached its
                    // cap.
                    EventControl.Dispatch(this, "LookVideoRefPanel");
                    // Slot 2 of the completion array counts videos and is held at 5. For example,
                    // at 4 a new video makes it 5, the levels-over slot (say 0) becomes 2 and
                    // Task3Over fires. A later video pushes it to 6; it is reset to 5 and
                    // Task3Over fires again. This repeats until CurrRwLevelsOver[2] holds 3.
                    if (HoleDataMgr.UserData.CurrRwCompletion[2] >= 5)
                    {
                        if (HoleDataMgr.UserData.CurrRwLevelsOver[2] != 3)
                        {
                            HoleDataMgr.UserData.CurrRwCompletion[2] = 5;
                            HoleDataMgr.UserData.CurrRwLevelsOver[2] = 2;
                            EventControl.Dispatch(this, "Task3Over");
                        }
                    }
                }
                switch (adsType)
                {
                    case "jinbi"://免费金币
                    case "1":
                        EventControl.Dispatch(this, MesgEvent.Ads_Coin, adsType, state);
                        break;
                    case "mingripifu"://免费皮肤
                    case "2":
                        EventControl.Dispatch(this, MesgEvent.Ads_GiftSkin, adsType, state);
                        break;
                    case "pifushiwan"://皮肤试玩
                    case "3":
                        EventControl.Dispatch(this, MesgEvent.Ads_TryPlaySkin, adsType, state);
                        break;
                    case "ditushiwan"://地图试玩
                        EventControl.Dispatch(this, MesgEvent.Ads_TryPlayMap, adsType, state);
                        break;
                    case "sibeijiangli":
                    case "jiagnlifanbei":
                    case "4":
                        // The flag is cleared before dispatching, so listeners of the double award
                        // already see it reset.
                        CommonData.isPlayInAds = false;//恢复游戏内的设置
                        EventControl.Dispatch(this, MesgEvent.Ads_DoubleCoinAward, adsType, state);//双倍领取奖励
                        break;
                    case "8":
                        EventControl.Dispatch(this, MesgEvent.Ads_ContinueGame, adsType, state);
                        break;
                    case "kaijubianda":
                        EventControl.Dispatch(this, MesgEvent.Ads_BigHole, adsType, state);
                        break;
                    case "guanggaorenwu"://观看指定广告
                        EventControl.Dispatch(this, MesgEvent.Ads_OnlineAward3, adsType, state);
                        break;
                    case "zaixianjiangli4":
                        EventControl.Dispatch(this, MesgEvent.Ads_OnlineAward, adsType, state);
                        break;
                    case "mianfeiniudan":
                        #region 免费皮肤抽取
                        EventControl.Dispatch(this, MesgEvent.Ads_Niudan, adsType, state);
                        #endregion
                        break;
                    case "buffjiacheng":
                        EventControl.Dispatch(this, MesgEvent.Ads_buffjiacheng, adsType, state);
                        break;
                    case "mianfeipifu2":
                        EventControl.Dispatch(this, MesgEvent.Ads_mianfeipifu, adsType, state);
                        break;
                    case "mianfeiniudan3":
                        EventControl.Dispatch(this, MesgEvent.Ads_mianfeiniudan3, adsType, state);
                        break;
                    case "jiesuanniudan":
                        EventControl.Dispatch(this, MesgEvent.Ads_jiesuanniudan, adsType, state);
                        break;
                    case "jiesuomoshi":
                        {
                            EventControl.Dispatch(this, MesgEvent.ADS_jiesuomoshi, adsType, state);
                        }
                        break;
                    case "renwu":
                        // Only modes 2 and 3 are handled: the matching user-data flag is set to 1,
                        // the game mode is switched and GotoGame is dispatched. Any other
                        // ShowAdsMode makes this case do nothing.
                        if (CommonData.ShowAdsMode == 2)
                        {
                            HoleDataMgr.UserData.showAdsForMode2 = 1;
                            CommonData.SetGameMode(2);
                            EventControl.Dispatch(this, "GotoGame");
                        }
                        else if (CommonData.ShowAdsMode == 3)
                        {
                            HoleDataMgr.UserData.showAdsForMode3 = 1;
                            CommonData.SetGameMode(3);
                            EventControl.Dispatch(this, "GotoGame");
                        }
                        break;
                    case "wulianchou":
                        {
                            EventControl.Dispatch(this, MesgEvent.ADS_wulianchou, adsType, state);
                        }
                        break;
                    case "siwangfuhuo":
                        {
                            EventControl.Dispatch(this, MesgEvent.ADS_siwangfuhuo, adsType, state);
                        }
                        break;
                    case "jiesuoditu":
                        {
                            EventControl.Dispatch(this, MesgEvent.ADS_jiesuoditu, adsType, state);
                        }
                        break;
                    case "guanggaojiasu"://广告加速
                        // No event is dispatched here; the only effect is the CommonData flag set
                        // to true.
                        CommonData.BtnSpeedUpClick = true;
                        break;
                    case "goumaijias":
                        #region 购买加速道具2个
                        // Grants two props directly in user data and opens a tip panel with a
                        // fixed message; no event is sent.
                        HoleDataMgr.UserData.speedUpPropsNum += 2;
                        UiTipsNetPanel p = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", default(LoadType));
                        p.Init("购买成功！");
                        #endregion
                        break;
                    case "kaijugoumaijiasu":
                        #region 开局购买一个加速
                        // The prop is added before GotoGame is dispatched, so the count is already
                        // raised at dispatch time; the tip panel opens only after the dispatch.
                        HoleDataMgr.UserData.speedUpPropsNum += 1;
                        EventControl.Dispatch(this, MesgEvent.GotoGame);
                        UiTipsNetPanel p1 = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", default(LoadType));
                        p1.Init("已获得一个加速神器，最后30秒可使用");
                        #endregion
                        break;
                    case "shiwanpifu"://首页皮肤试玩
                        EventControl.Dispatch(this, MesgEvent.ADS_mainskin, adsType, state);
                        break;
                    case "qugaunggao"://去广告一天
                        // Uses a literal event name equal to the ad type rather than a MesgEvent
                        // constant.
                        EventControl.Dispatch(this, "qugaunggao", adsType, state);
                        break;
                }
            }
            else
            {
                // Any false state grants nothing and skips the video counting; only a tip panel
                // with a fixed message is shown.
                UiTipsNetPanel p = PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", default(LoadType));
                p.Init("广告播放失败");
            }
        }
    }
}
