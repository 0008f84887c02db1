/*
 * A serializable save record of the user's progress, coins, skins, cities, daily counters,
 * settings and per-map best results. Its helpers query and update the skin and city lists and
 * compare them with the ConfigMgr config, whose keys are parsed as integer ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BlackHole
{
    [Serializable]
    public class UserData
    {
        public string UserName = string.Empty;
        public int Level = 1;
        public int CurExp;
        public int CurCoin;
        public int CurSkin;
        public int CurMapId;
        public int GameModel = 1;
        public int StartOdds = 50;
        public string lastOperate = string.Empty;

        /// <summary>
        /// LoignTime holds a yyyyMMdd integer written by GameEntry.CountLogin, and LoignCount holds
        /// the streak of consecutive login days.
        /// </summary>
        public int LoignTime;
        public int LoignCount;
        public int PlayGameCount;
        public int FirstClaModel;
        public int UnlockSkinCount;
        public int FinishSingleModel;
        public int LastRank;
        public int WinCount;
        public int DoubleCoinAwardCount;
        public int Mode1Times;
        public int Mode2Times;
        public int Mode3Times;

        public int EateLouMaxCount;
        public int EateCarMaxCount;
        public int EatePeopleMaxCount;
        public int EatePoliceMaxCount;
        public int KillMaxCount;

        /// <summary>
        /// All eight counters and flags in this group are reset once a day by GameEntry.CountLogin,
        /// together with freeAwardCount and WuXianJiaSu.
        /// </summary>
        public int challengeFreeCount;
        public int challengeAdsCount;
        public int personalFreeCount;
        public int personalAdsCount;
        public bool watchChallengeAds;
        public bool watchPersonalAds;
        public int showAdsForMode2;
        public int showAdsForMode3;

        public int TimerCount;
        public int freeAwardCount;
        public int awardCount;
        public int awardStep;
        public bool awardStep1;
        public bool awardStep2;
        public bool awardStep3;
        public bool awardStep4;
        public bool awardStep5;
        public int showResultAward;
        public int niudanCount;
        public int niudanCount_N;
        public string timesNdwu = string.Empty;

        public int[] CurrRwLevels = { 1, 1, 1, 1, 1 };
        public int[] CurrRwLevelsOver = { 1, 1, 1, 1, 1 };
        public int[] CurrRwCompletion = new int[5];
        public bool WuXianJiaSu;
        public int speedUpPropsNum;

        public bool buyVip;
        public string buVipTimeStamp = string.Empty;
        public bool buySkin;
        public int buyCoin;
        public int GiftCoinCount;
        public int shareCount;
        public int openMainSkinOrSpeedUp;
        public bool IsExistLinkReward = true;
        public int tryMapId;

        public Setting setting = new Setting();
        /// <summary>
        /// New saves start with city 0 bought and skin 0 owned. MinSkinId and MaxSkinId need at
        /// least one skin, because Linq Min and Max throw on an empty list.
        /// </summary>
        public List<City> CityList = new List<City> { new City { id = 0, isBuy = true } };
        public List<int> SkinList = new List<int> { 0 };
        /// <summary>
        /// Both arrays are indexed by map id, so map ids must fall in 0..5.
        /// </summary>
        public int[] MaxScores = new int[6];
        public float[] MaxProgresses = new float[6];

        public City GetCity(int id)
        {
            return CityList.Find(c => c.id == id);
        }

        /// <summary>
        /// Acts as an upsert: an existing city keeps its entry but has both flags overwritten.
        /// </summary>
        public void AddCity(int id, bool isBuy, bool isNew)
        {
            City city = GetCity(id);
            if (city == null)
            {
                city = new City { id = id };
                CityList.Add(city);
            }
            city.isBuy = isBuy;
            city.isNew = isNew;
        }

        public bool IsBuyCity(int id)
        {
            // True for any city in the list, whatever its isBuy flag.
            return GetCity(id) != null;
        }

        public List<int> GetLockMapList()
        {
            // Scene config keys are map ids held as strings; a key that is not numeric makes
            // int.Parse throw.
            return ConfigMgr.ScenesConfig.Keys.Select(int.Parse).Where(id => GetCity(id) == null).ToList();
        }

        public bool IsGetSkin(int skinId)
        {
            return SkinList.Contains(skinId);
        }

        public void UpdateSkin(int skinId, bool owned)
        {
            // Passing false removes the skin, and passing true adds it only if absent, so this
            // path never creates duplicates.
            if (!owned)
            {
                SkinList.Remove(skinId);
            }
            else if (!SkinList.Contains(skinId))
            {
                SkinList.Add(skinId);
            }
        }

        public List<int> GetLockSkinList()
        {
            return ConfigMgr.SkinConfig.Keys.Select(int.Parse).Where(id => !IsGetSkin(id)).ToList();
        }

        public bool HaveAllLockSkin()
        {
            return GetLockSkinList().Count == 0;
        }

        public int MinSkinId()
        {
            return SkinList.Min();
        }

        public int MaxSkinId()
        {
            return SkinList.Max();
        }

        public int GetMaxScore(int mapId)
        {
            return MaxScores[mapId];
        }

        public void SetMaxScore(int score, int mapId)
        {
            // Keeps the higher value: a best of 120 and a new 90 leaves 120.
            MaxScores[mapId] = Math.Max(MaxScores[mapId], score);
        }

        public float GetMaxProgress(int mapId)
        {
            return MaxProgresses[mapId];
        }

        public void SetMaxProgress(float progress)
        {
            // Writes to CurMapId instead of taking a map id, so the current map must be set first.
            MaxProgresses[CurMapId] = Math.Max(MaxProgresses[CurMapId], progress);
        }
    }

    [Serializable]
    public class City
    {
        public int id;
        public bool isBuy;
        public bool isNew;
    }

    [Serializable]
    public class Setting
    {
        public int Music = 1;
        public int Sound = 1;
        public int ShockOpen = 1;
        /// <summary>
        /// GraphicLevel is passed to UISettingPanel.SetGraphicLevel at startup.
        /// </summary>
        public int GraphicLevel = 5;
    }
}
