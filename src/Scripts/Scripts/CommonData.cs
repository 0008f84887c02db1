/*
 * Process-wide static settings and flags shared by the game's scripts. The constants cover
 * movement speed, timers, eat distance and per-map boundaries. The mutable statics hold the game
 * mode, pause and game-over state, ad and award flags, and per-session counters. LayerMgr and
 * PrefsData name the physics layers and PlayerPrefs keys used elsewhere. All of these statics live
 * for the whole app session, and nothing here resets them, so callers must reset them between
 * games.
 */
using UnityEngine;
using SoulEngine;

namespace BlackHole
{
    /// <summary>
    /// 公共数据
    /// </summary>
    public class CommonData
    {
        /// <summary>
        /// 最小移动速度
        /// </summary>
        public const  float     MinMoveSpeed = 10;
        /// <summary>
        /// 增加的移动速度
        /// </summary>
        public const  float     AddMoveSpeed = 0.5f;
        /// <summary>
        /// 复活时间
        /// </summary>
        public const  float     ResurrectionTime = 5f;
        /// <summary>
        /// 游戏结束倒数时间
        /// </summary>
        public const  float     GameEndDownTime = 90;
        /// <summary>
        /// A second end countdown, 15 against GameEndDownTime's 90; the callers decide when it is
        /// used.
        /// </summary>
        public const  float     SurvivalModeEndDownTime = 15;
        /// <summary>
        /// 吞噬距离
        /// </summary>
        public const  float     EateDistance = 40;
        
        public static bool      IsSpeedUp;
        
        /// <summary>
        /// 游戏模式
        /// 1 排行模式
        /// 2 复活模式
        /// </summary>
        public static int GameMode { get; private set; }
        
        
        /// <summary>
        /// The only writer of GameMode, and it applies no range check. HoleDataMgr.SetEateMaxCount
        /// acts only in mode 1. SceneMgr.LoadRobots caps mode 1 at six robots and spawns no robots
        /// in mode 3.
        /// </summary>
        public static void SetGameMode(int mode)
        {
            GameMode = mode;
        }

        /// <summary>
        /// Writes the public GameOver field declared below, which callers can also assign directly.
        /// </summary>
        public static void SetGameOver(bool value)
        {
            GameOver = value;
        }

        /// <summary>
        /// 加速按钮点击
        /// </summary>
        public static bool BtnSpeedUpClick;

        /// <summary>
        /// SceneMgr.SetAiFlag rewrites this at each game over to one of "1001"–"1004" or
        /// "2001"–"2004"; "1001" holds until the first game over.
        /// </summary>
        public static string AiFlag = "1001";


        /// <summary>
        /// 停止游戏提示
        /// </summary>
        public static bool          StopGameTip;
        /// <summary>
        /// 游戏场景名
        /// </summary>
        public static string        SceneName = string.Empty;
        /// <summary>
        /// 屏幕边缘的距离
        /// </summary>
        public const float BoundaryDistance = 124.5f;
        /// <summary>
        /// 球体半径(前后左右范围)
        /// </summary>
        public const float SphereBoundary = 206f;
        /// <summary>
        /// Per-map boundary distances, with separate X and Y limits for the Christmas map.
        /// </summary>
        public const float JurassicBoundary = 165f;
        public const float ChangAnBoundary = 114f;
        public const float ChristmasBoundary_X = 120f;
        public const float ChristmasBoundary_Y = 165f;
        public const float CandyBoundary = 130f;
        /// <summary>
        /// 1 测试模式和非测试模式都播放广告
        /// 2 测试模式不播放广告；
        /// 3 非测试模式都播放广告
        /// 4 测试模式播放广告
        /// </summary>

        public static int ShowAdsMode = 1;

        public static bool isPlayInAds = true;

        /// <summary>
        /// 游戏是否结束
        /// </summary>
        public static bool          GameOver;
        /// <summary>
        /// 游戏是否暂停
        /// </summary>
        public static bool          IsPause;
        public static bool          ResultBackToMain;
        public static bool          ClickDoubleAward;
        public static bool          isLevUp;//等级提升；
                                    
        public static bool          freeAward;
        public static bool          awardAdd;
        public static int           closeAwardCount;
        public static bool          closeAward;
        public static bool          resetAdsAward;
        public static int awardAddPlayCount;

        public static int MMSCount;
        public static int DeadCount;
        public static int FourAwardCount;
        /// <summary>
        /// A static session counter, separate from UserData.PlayGameCount, which UnLockMap reads;
        /// HoleDataMgr.Save does not write it.
        /// </summary>
        public static int PlayGameCount;
        public static bool IsTryUsingSkin;
        public static int tryUsingSkinId;
        
        public static int closeNdResult;
        public static int NdResultPlayCount;
        public static bool siwangfuhuoAds;
        public static bool coinAward;


    }


    /// <summary>
    /// Layer numbers must match the project's layer setup; SceneTools assigns the literal 8, which
    /// equals Building.
    /// </summary>
    public class LayerMgr
    {
        public const int Default = 0;
        public const int Building = 8;
        public const int Trigger = 9;
        public const int Player = 10;
        public const int Robot = 11;
        
    }

    /// <summary>
    /// PlayerPrefs key names read by HoleDataMgr.LoadLocalUserData; changing a value loses access
    /// to data stored under the old key.
    /// </summary>
    public class PrefsData
    {
        public const string LoginData = "LoginData";
        public const string PlayerLevel = "PlayerLevel";
        public const string LoginCount = "LoginCount";
        public const string MaxScore = "MaxScore";
        public const string Skin12 = "Skin12";
        public const string Skin13 = "Skin13";
        public const string Skin14 = "Skin14";
        public const string Skin15 = "Skin15";
        public const string Skin16 = "Skin16";
        public const string GameModel = "GameModel";
    }
}
