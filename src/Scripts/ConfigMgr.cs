/*
 * Loads the game's static configuration once and exposes it through static fields. Init reads each
 * CSV table into a dictionary of string arrays and picks a name list by the current language. It
 * also splits two text assets into lines and loads a sprite atlas; other code reads these fields
 * afterwards. GetRwInfoCompleteByType matches rows of the task table against the user's current
 * task level.
 */
using System;
using System.Collections.Generic;
using UnityEngine.U2D;
using UnityEngine;
using SoulEngine;
using BlackHole.Config;

namespace BlackHole
{
    public class ConfigMgr
    {
        #region camera配置
        /// <summary>
        /// Each table starts as an empty dictionary, so lookups before Init find nothing rather
        /// than null. Init replaces every instance with the one CSVHelper returns.
        /// </summary>
        public static Dictionary<string, string[]> ScoreConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> HoleLevelConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> UserLevelConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> CameraConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> ClassicRobotConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> SkinConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> RwConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> LoadingTips = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> ScenesConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> AiConfig = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> UmengEvent = new Dictionary<string, string[]>();

        public static Dictionary<string, string[]> ClassicReward = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> SurvivalReward = new Dictionary<string, string[]>();
        public static Dictionary<string, string[]> PersonReward = new Dictionary<string, string[]>();
        #endregion

        public static SpriteAtlas Atlas;

        /// <summary>
        /// These arrays and Atlas stay null until Init runs.
        /// </summary>
        public static string[] Names;
        public static string[] Titles;

        public static string[] BuildingAreas;

        /// <summary>
        /// Must run before any field here is read. The name list depends on MultiLanguageMgr.LType,
        /// so the language has to be set first.
        /// </summary>
        public static void Init()
        {
            ScoreConfig = CSVHelper.Read("Excel/score");
            HoleLevelConfig = CSVHelper.Read("Excel/holeLevel");
            UserLevelConfig = CSVHelper.Read("Excel/exp");
            CameraConfig = CSVHelper.Read("Excel/camera");
            ClassicRobotConfig = CSVHelper.Read("Excel/classicRobot");
            SkinConfig = CSVHelper.Read("Excel/skin");
            ClassicReward = CSVHelper.Read("Excel/Reward_Classic");
            SurvivalReward = CSVHelper.Read("Excel/Reward_Survival");
            PersonReward = CSVHelper.Read("Excel/Reward_Person");
            LoadingTips = CSVHelper.Read("Excel/loadingTips");
            ScenesConfig = CSVHelper.Read("Excel/scenes");
            UmengEvent = CSVHelper.Read("Excel/umengEvent");
            AiConfig = CSVHelper.Read("Excel/ai");
            RwConfig = CSVHelper.Read("Excel/TableRW");
            LoadRobotName();

            // Splitting only on '\n' gives one entry per line; a trailing newline yields a final
            // empty entry, and any '\r' stays at the line ends.
            Titles = Resources.Load<TextAsset>("Config/title").text.Split('\n');

            BuildingAreas = Resources.Load<TextAsset>("Config/buildingArea").text.Split('\n');

            Atlas = Resources.Load<SpriteAtlas>("Atlas/BlackHoleAtlas");
        }

        /// <summary>
        /// Picks the name file for simplified Chinese, English or traditional Chinese and stores
        /// its lines in Names.
        /// </summary>
        static void LoadRobotName()
        {
            string content = string.Empty;
            if (MultiLanguageMgr.LType == LanguageType.ChineseSimplified)
            {
                content = "Config/playerNeme";
            }
            if (MultiLanguageMgr.LType == LanguageType.English)
            {
                content = "Config/EnglishName";
            }
            if (MultiLanguageMgr.LType == LanguageType.ChineseTraditional)
            {
                content = "Config/playerNemeFT";
            }
            Names = Resources.Load<TextAsset>(content).text.Split('\n');
        }

        /// <summary>
        /// 获取当前头顶任务的信息字符
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetRwInfoCompleteByType(int type)
        {
            // Returns column 8 of the first row, in dictionary order, whose column 2 equals type
            // and whose column 3 equals the user's current level for that type. For example, type
            // 1 with CurrRwLevels[1] = 2 matches a row holding "1" and "2". Returns null when no
            // row matches; type must be a valid index into CurrRwLevels.
            foreach (var v in ConfigMgr.RwConfig.Values)
            {
                if (v[2] == type.ToString())
                {
                    if (v[3] == HoleDataMgr.UserData.CurrRwLevels[type].ToString())
                    {
                        return v[8];
                    }
                }
            }
            return null;
        }
    }
}
