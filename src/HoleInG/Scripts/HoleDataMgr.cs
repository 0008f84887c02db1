/*
 * Holds the game's single static UserData record, loads it at startup and writes it back to disk.
 * Init reads a Base64-encoded JSON file under the persistent data path. When that file is absent,
 * Init adopts any JSON kept in PlayerPrefs and saves it to the file. The other methods update
 * UserData from match results, unlock skins and cities when counters reach thresholds read from
 * ConfigMgr tables, and announce unlocks through EventControl or SDKManager events. Init must run
 * before any other member, because they all dereference UserData. Changes reach the file only when
 * Save is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SoulEngine;
using System.IO;

namespace BlackHole
{
    /// <summary>
    /// 数据管理器
    /// </summary>
    public class HoleDataMgr
    {
        /// <summary>
        /// Stays null until Init runs, and every method below reads it without a null check.
        /// </summary>
        public static UserData UserData = null;
        
        public static void Init()
        {
            // Starts from a default record, so UserData is non-null even when nothing is stored
            // anywhere.
            UserData = new UserData();
            if (!File.Exists(GetPath()))
            {
                // With no file, JSON stored under HoleUserData is adopted, and the key is then
                // blanked so IsNullOrEmpty skips it on any later read.
                var localData = PlayerPrefs.GetString("HoleUserData", null);
                if (!string.IsNullOrEmpty(localData))
                {
                    UserData = JsonUtility.FromJson<UserData>(localData);
                    PlayerPrefs.SetString("HoleUserData", string.Empty);
                }
                // Writes even a default record, so the file exists afterwards and the next Init
                // takes the file branch.
                Save();
            }
            else
            {
                // The file holds Base64 of the JSON text, so this decoding must stay the inverse
                // of the encoding in Save.
                var localData = FileBinaryConvertHelper.DecodeBase64(File.ReadAllText(GetPath()));
                Debug.Log(localData + " =======  localData");
                // Replaces the default instance created at the top of Init.
                UserData = JsonUtility.FromJson<UserData>(localData);
            }
        }

        private static string GetPath()
        {
            return Application.persistentDataPath + "/HoleData.txt";
        }

         public static void Save()
         {
             // Serializes UserData with JsonUtility and Base64-encodes the text before overwriting
             // the whole file.
             string data = JsonUtility.ToJson(UserData);
             File.WriteAllText(GetPath(), FileBinaryConvertHelper.EncodeBase64(data));
         }



        /// <summary>
        /// Builds UserData from PlayerPrefs: it uses the stored JSON if there is any, otherwise it
        /// assembles the record from individual keys and caches it as JSON.
        /// </summary>
        private static void LoadLocalUserData()
        {
            string localData = PlayerPrefs.GetString("HoleUserData", null);

            if (!string.IsNullOrEmpty(localData))
            {
                UserData = JsonUtility.FromJson<UserData>(localData);
            }
            else
            {
                Log.Info("Hole User Data Is Null...");

                UserData = new UserData();

                // The UserLevel string is comma-separated, and its first part is the level; the
                // default "1,0" gives level 1, and "7,30" gives 7, but only while PlayerLevel is
                // at most 1.
                string levelInfo = PlayerPrefs.GetString("UserLevel", "1,0");
                if (!string.IsNullOrEmpty(levelInfo) && PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1) <= 1)
                {
                    UserData.Level = int.Parse(levelInfo.Split(',')[0]);
                }

                // A stored PlayerLevel above 1 takes precedence; for example, PlayerLevel 12 sets
                // Level to 12 whatever UserLevel holds.
                if (PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1) > 1)
                {
                    UserData.Level = PlayerPrefs.GetInt(PrefsData.PlayerLevel, 1);
                }

                // Experience is copied only when positive; otherwise the UserData default is kept.
                if (PlayerPrefs.GetInt("PlayerCurExp", 0) > 0)
                {
                    UserData.CurExp = PlayerPrefs.GetInt("PlayerCurExp", 0);
                }

                UserData.UserName = PlayerPrefs.GetString("PlayerName", string.Empty);
                UserData.CurSkin = PlayerPrefs.GetInt("CurSkin");
                UserData.CurCoin = PlayerPrefs.GetInt("PlayerCurCoin", 0);
                UserData.LoignTime = PlayerPrefs.GetInt(PrefsData.LoginData, 0);
                UserData.LoignCount = PlayerPrefs.GetInt(PrefsData.LoginCount, 0);
                UserData.EateLouMaxCount = PlayerPrefs.GetInt(PrefsData.Skin12);
                UserData.EateCarMaxCount = PlayerPrefs.GetInt(PrefsData.Skin13);
                UserData.EatePeopleMaxCount = PlayerPrefs.GetInt(PrefsData.Skin14);
                UserData.EatePoliceMaxCount = PlayerPrefs.GetInt(PrefsData.Skin15);
                UserData.KillMaxCount = PlayerPrefs.GetInt(PrefsData.Skin16);
                UserData.setting.ShockOpen = PlayerPrefs.GetInt("ShockOpen", 1);
                UserData.setting.GraphicLevel = PlayerPrefs.GetInt("GraphicLevel", 3);
                UserData.GameModel = PlayerPrefs.GetInt(PrefsData.GameModel, 1);

                // Caches the assembled record, so the next call takes the JSON branch above.
                PlayerPrefs.SetString("HoleUserData", JsonUtility.ToJson(UserData));
            }
        }

        private static void LoadSkins()
        {
            for (int i = 6; i < ConfigMgr.SkinConfig.Count; i++)
            {
                if (IsUnlock(i))
                {
                }
            }
        }

        /// <summary>
        /// Only in GameMode 1, each record field is raised independently to the new match value
        /// when that value is higher; for example, KillMaxCount 3 and KillCount 5 give 5.
        /// </summary>
        public static void SetEateMaxCount(BasePlayerInfo info)
        {
            if (CommonData.GameMode == 1)
            {
                if (UserData.KillMaxCount < info.KillCount) UserData.KillMaxCount = info.KillCount;
                if (UserData.EateCarMaxCount < info.CarCount) UserData.EateCarMaxCount = info.CarCount;
                if (UserData.EateLouMaxCount < info.LouCount) UserData.EateLouMaxCount = info.LouCount;
                if (UserData.EatePeopleMaxCount < info.PeopleCount) UserData.EatePeopleMaxCount = info.PeopleCount;
                if (UserData.EatePoliceMaxCount < info.PoliceCount) UserData.EatePoliceMaxCount = info.PoliceCount;
            }
        }

        public static void UnLockNewSkinAndNotice()
        {
            // counts[i - 8] pairs skins 8–16 with their counters: 8 logins, 9 and 10 level, 11
            // shares, 12–15 eaten-object maxima, 16 kills. Column 8 of the skin's SkinConfig row
            // is the threshold. For example, if skin 9's threshold is 5 and Level is 6, skin 9
            // unlocks.
            int[] counts = { UserData.LoignCount, UserData.Level, UserData.Level, UserData.shareCount, UserData.EateLouMaxCount,
                UserData.EateCarMaxCount, UserData.EatePeopleMaxCount, UserData.EatePoliceMaxCount, UserData.KillMaxCount };
            for (int i = 8; i <= 16; i++)
            {
                // IsGetSkin skips owned skins, so UnlockSkinCount and the Skin_Unlock event fire
                // at most once per skin.
                if (!UserData.IsGetSkin(i) && counts[i - 8] >= int.Parse(ConfigMgr.SkinConfig[i.ToString()][8]))
                {
                    UserData.UpdateSkin(i, true);
                    UserData.UnlockSkinCount++;
                    EventControl.Dispatch(typeof(HoleDataMgr), "Skin_Unlock", i);
                }
            }
        }

        /// <summary>
        /// Compares coins with the price in column 4 and returns false for an id missing from
        /// SkinConfig; coins are not deducted here.
        /// </summary>
        public static bool IsUnlock(int skinId)
        {
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString())) return false;
            int coin = int.Parse(ConfigMgr.SkinConfig[skinId.ToString()][4]);
            if (UserData.CurCoin >= coin)
                return true;
            return false;
        }

        /// <summary>
        /// 解锁城市
        /// </summary>
        public static bool UnLockMap()
        {
            // Scene ids 1 to Count-1 each test their own counter against column 12 of their
            // ScenesConfig row: 1 logins, 2 PlayGameCount, 3 UnlockSkinCount, 4 FirstClaModel, 5
            // FinishSingleModel. Cities already present via GetCity are skipped. The method
            // returns true if this call added at least one city.
            bool isUnlock = false;
            for (int i = 1; i < ConfigMgr.ScenesConfig.Count; i++)
            {
                // Parsed for every id before branching; despite its name, it is the threshold for
                // whichever counter that id uses, and ids above 5 match no branch.
                int needLoginLen = int.Parse(ConfigMgr.ScenesConfig[i.ToString()][12]);

                if (i == 1)
                {
                    if (UserData.GetCity(i) == null && UserData.LoignCount >= needLoginLen)
                    {
                        isUnlock = true;
                        UserData.AddCity(i, true, true);
                        SDKManager.Instance.Event("unlock_island");
                    }
                }
                else if (i == 4)
                {
                    if (UserData.GetCity(i) == null && UserData.FirstClaModel >= needLoginLen)
                    {
                        isUnlock = true;
                        UserData.AddCity(i, true, true);
                        SDKManager.Instance.Event("unlock_snow");
                    }
                       
                }
                else if (i == 3)
                {
                    if (UserData.GetCity(i) == null && UserData.UnlockSkinCount >= needLoginLen)
                    {
                        isUnlock = true;
                        UserData.AddCity(i, true, true);
                        SDKManager.Instance.Event("unlock_changan");
                    }
                       
                }
                else if (i == 2)
                {
                    if (UserData.GetCity(i) == null && UserData.PlayGameCount >= needLoginLen)
                    {
                        isUnlock = true;
                        UserData.AddCity(i, true, true);
                        SDKManager.Instance.Event("unlock_park");
                    }
                }
                else if (i == 5)
                {
                    if (UserData.GetCity(i) == null && UserData.FinishSingleModel >= needLoginLen)
                    {
                        isUnlock = true;
                        UserData.AddCity(i, true, true);
                        SDKManager.Instance.Event("unlock_candy");
                    }
                }
            }

            return isUnlock;
        }
    }

    /// <summary>
    /// Holds a process-wide list of RwInfo records that starts null, so readers must handle null
    /// until something assigns it.
    /// </summary>
    [Serializable]
    public class RwDate
    {
        public static List<RwInfo> rwInfos = null;
    }
    /// <summary>
    /// A plain record with public fields, so JsonUtility can read and write every field.
    /// </summary>
    [System.Serializable]
    public class RwInfo
    {
        public int id;
        public int rwlevel;
        public int rwtype;
        public int rwreftype;
        public int maxlevel;
        public string name;
        public int value;
    }
}
