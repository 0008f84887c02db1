/*
 * A fresh UserData is installed in HoleDataMgr before each test, so the static HoleDataMgr calls
 * and the data methods act on the same new player. The checks cover map unlocks from the scene
 * table's thresholds, owned skins and their bounds, and best scores and progress.
 */
using System.Collections.Generic;
using Xunit;

namespace BlackHole.Tests
{
    /// <summary>The save data's rules that the menu, maps, skins and settlement rest on.</summary>
    [Collection("in-process")]
    public class SaveDataRules
    {
        private readonly UserData data;

        public SaveDataRules()
        {
            // Loads the tables that the lock and unlock rules read.
            ConfigMgr.Init();
            data = HoleDataMgr.UserData = new UserData();
        }

        [Fact]
        public void MapsUnlockWhenTheirCounterReachesTheTableThreshold()
        {
            Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, data.GetLockMapList());
            Assert.False(HoleDataMgr.UnLockMap());

            // Map 2's threshold comes from column 12 of its scene row and is compared with
            // PlayGameCount.
            data.PlayGameCount = int.Parse(ConfigMgr.ScenesConfig["2"][12]);
            // UnLockMap returns true when it unlocked a map, and false when no counter has reached
            // its threshold.
            Assert.True(HoleDataMgr.UnLockMap());
            Assert.True(data.IsBuyCity(2));
            Assert.Equal(new List<int> { 1, 3, 4, 5 }, data.GetLockMapList());
            Assert.False(HoleDataMgr.UnLockMap());

            // AddCity gives a map directly, without checking its counter.
            data.AddCity(4, false, false);
            Assert.True(data.IsBuyCity(4));
        }

        [Fact]
        public void OwnedSkinsBoundTheSkinSwitchAndLeaveTheLockList()
        {
            data.UpdateSkin(7, true);
            data.UpdateSkin(3, true);
            Assert.True(data.IsGetSkin(7));
            // Skin 0 is owned from the start, so it is the minimum even though only 3 and 7 were
            // added.
            Assert.Equal(0, data.MinSkinId());
            Assert.Equal(7, data.MaxSkinId());
            Assert.DoesNotContain(7, data.GetLockSkinList());
            // All skins except the three owned ones (0, 3 and 7).
            Assert.Equal(ConfigMgr.SkinConfig.Count - 3, data.GetLockSkinList().Count);

            data.UpdateSkin(7, false);
            Assert.False(data.IsGetSkin(7));
            Assert.Equal(3, data.MaxSkinId());
        }

        [Fact]
        public void BestScoreIsKeptPerMapAndBestProgressForTheCurrentMap()
        {
            data.SetMaxScore(50, 1);
            data.SetMaxScore(30, 1);
            Assert.Equal(50, data.GetMaxScore(1));
            Assert.Equal(0, data.GetMaxScore(2));

            data.CurMapId = 3;
            // Progress is stored under CurMapId, and the lower 20 does not replace 42.5.
            data.SetMaxProgress(42.5f);
            data.SetMaxProgress(20f);
            Assert.Equal(42.5f, data.GetMaxProgress(3));
            Assert.Equal(0f, data.GetMaxProgress(1));
        }
    }
}
