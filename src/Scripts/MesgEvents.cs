/*
 * Defines the string names of events sent and received through EventControl, grouped into game
 * flow, ad callbacks and UI updates. Listeners match on the string value, not the constant name,
 * and several values differ from their names, such as Game_Start holding "GameStart". The ad
 * constants are dispatched from AdsController once an ad succeeds, and some of their values equal
 * the ad type keys that select them there.
 */
using UnityEngine;

namespace BlackHole
{
    public class MesgEvent
    {
        /// <summary>
        /// The Game_ events announce match state changes. Their values mostly drop the prefix, like
        /// "ScoreUpdate", and those values are what subscribers must use.
        /// </summary>
        public const string Game_Start = "GameStart";
        public const string Game_StartDownTimeFinish = "Game_StartDownTimeFinish";
        public const string Game_SurvivalDownTimeFinish = "Game_SurvivalDownTimeFinish";
        public const string Game_StopTimer = "Game_StopTimer";
        public const string Game_ContinueTimer = "Game_ContinueTimer";
        public const string Game_ScoreUpdate = "ScoreUpdate";
        public const string Game_KillPlayer = "KillPlayer";
        public const string Game_HoleUp = "HoleUp";
        public const string Game_IsDead = "IsDead";
        public const string Game_Over = "GameOver";

        //广告成功后回调
        public const string Task3Over = "Task3Over";
        /// <summary>
        /// AdsController dispatches this and Task3Over as string literals equal to these values, so
        /// subscribing through the constants still receives them.
        /// </summary>
        public const string LookVideoRefPanel = "LookVideoRefPanel";
        public const string Ads_Coin = "Ads_Coin";
        public const string Ads_GiftSkin = "Ads_GiftSkin";
        public const string Ads_TryPlaySkin = "Ads_TryPlaySkin";
        public const string Ads_TryPlayMap = "Ads_TryPlayMap";
        public const string Ads_DoubleCoinAward = "Ads_DoubleCoinAward";
        public const string Ads_ContinueGame = "Ads_ContinueGame";
        public const string Ads_BigHole = "Ads_BigHole";
        public const string Ads_OnlineAward = "Ads_OnlineAward";
        public const string Ads_OnlineAward3 = "Ads_OnlineAward3";
        public const string Ads_Niudan = "Ads_Niudan";


        /// <summary>
        /// Apart from the first, these values drop the Ads_ prefix. For example, Ads_mianfeipifu is
        /// "mianfeipifu", while the ad type that sends it is "mianfeipifu2".
        /// </summary>
        public const string Ads_buffjiacheng = "Ads_buffjiacheng";
        public const string Ads_mianfeipifu = "mianfeipifu";
        public const string Ads_jiesuanniudan = "jiesuanniudan";
        public const string Ads_mianfeiniudan3 = "mianfeiniudan3";

        /// <summary>
        /// 界面解锁轮盘
        /// </summary>
        public const string ADS_jiesuomoshi = "jiesuomoshi";

        /// <summary>
        /// 界面的无脸抽
        /// </summary>
        public const string ADS_wulianchou = "wulianchou";

        /// <summary>
        /// 界面的一键复活
        /// </summary>
        public const string ADS_siwangfuhuo = "siwangfuhuo";

        /// <summary>
        /// 界面的解锁地图
        /// </summary>
        public const string ADS_jiesuoditu = "jiesuoditu";

        //UI解锁回调
        public const string Skin_Unlock = "Skin_Unlock";
        /// <summary>
        /// Map_Unlock keeps its name as its value, unlike Main_MapUnlock, which is "MapUnlock"; the
        /// two are separate events.
        /// </summary>
        public const string Map_Unlock = "Map_Unlock";
        public const string Skin_Fresh = "Skin_Fresh";
        /// <summary>
        /// The map click and unlock values omit the Main_ prefix.
        /// </summary>
        public const string Main_MapClick = "MapClick";
        public const string Main_MapUnlock = "MapUnlock";

        public const string Main_Pay = "Pay";
        public const string Main_UserUp = "UserUp";
        public const string Main_CoinUpdate = "CoinUpdate";
        public const string Model_Choose = "ModelChoose";
        public const string Skin_Tag = "Skin_Tag";
        public const string Reset_Coin = "ResetCoin";
        public const string Choose_Level = "ChooseLevel";
        public const string Random_MainBtn = "RandomMainBtn";
        public const string Coin_Anim = "CoinAnim";
        /// <summary>
        /// The value is "AdsBtn", shorter than the constant name.
        /// </summary>
        public const string AdsBtn_Show = "AdsBtn";

        public const string NewSkinTag = "NewSkinTag";

        public const string MapScroll = "MapScroll";

        public const string ClearTrySkin = "ClearTrySkin";

        public const string AddCoin = "AddCoin";

        /// <summary>
        /// 改变加速道具计数
        /// </summary>
        public const string BtnSpeedUpState = "BtnSpeedUpState";

        /// <summary>
        /// 加速道具下单
        /// </summary>
        public const string SpeedUpClick = "SpeedUpClick";

        /// <summary>
        /// 加速道具下单扣费功能
        /// </summary>
        public const string SpeedUpEvent = "SpeedUpEvent";

        public const string AddEffect = "AddEffect";

        /// <summary>
        /// 前往游戏游戏
        /// </summary>
        public const string GotoGame = "GotoGame";

        /// <summary>
        /// 首页皮肤广告
        /// </summary>
        public const string ADS_mainskin = "ADS_mainskin";
    }
}
