/*
 * Skin shop, menu skin arrows, lucky spins and store purchases are played as a player past the
 * first game. Play runs one host process and parses the saved JSON into UserData through
 * JsonUtility as kept, which the assertions then read. The tests that need panel objects or store
 * callbacks boot the game in this process instead and dispose their Game themselves. Skins pulls
 * skin ids out of display-hole and match-hole lines.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SoulEngine.UI;
using UnityEngine;
using Xunit;

namespace BlackHole.Tests
{
    /// <summary>Skins, the lucky spin and purchases: through the host as a returning player; the paid branch in-process.</summary>
    [Collection("in-process")]
    public class SkinsSpinPurchases
    {
        /// <summary>
        /// Overwritten by every Play, so it always holds the save of the most recent run.
        /// </summary>
        private UserData kept;

        // a player past the first game with the given save fields; `kept` is what the game saved
        private string Play(string fields, params string[] commands)
        {
            using (var game = Returning(fields))
            {
                string output = game.Play(commands);
                kept = JsonUtility.FromJson<UserData>(game.Saved().ToJsonString());
                return output;
            }
        }

        private static Game Returning(string fields)
        {
            // PlayGameCount 1 is added unless the fields already set it. For example, "" gives
            // {"PlayGameCount":1} and "\"CurCoin\":10" gives {"CurCoin":10,"PlayGameCount":1}.
            return new Game().Save("{" + fields + (fields.Contains("PlayGameCount") ? "" : (fields == "" ? "" : ",") + "\"PlayGameCount\":1") + "}");
        }

        // boots the game in this process on a fresh save folder with the given fields
        private static Game Boot(string fields)
        {
            // The caller owns the returned Game and must dispose it to delete the folder.
            Game game = Returning(fields);
            game.Boot();
            return game;
        }

        /// <summary>
        /// Skin ids from the lines that start with hole, in the order printed.
        /// </summary>
        private static int[] Skins(string output, string hole) =>
            Regex.Matches(output, "^" + hole + " .*skin (\\d+)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        // the save field of a player who owns every skin
        private static readonly string AllSkins = "\"SkinList\":[" + string.Join(",", Enumerable.Range(0, 26)) + "]";

        /// <summary>
        /// Opens the lucky panel, spins, waits for the spin to stop and claims, with a ui dump
        /// after each stage. Take(4) stops at the first dump and Take(7) at the dump after the
        /// spin.
        /// </summary>
        private static readonly string[] Spin = { "wait 1", "click Btn_Luckynd", "wait 1", "ui", "click Btn_click", "wait 5", "ui", "click Btn_get", "wait 4", "ui" };

        [Fact]
        public void SkinShopEquipsAnOwnedSkinShowsRareBonusesAndTriesALockedSkinByAd()
        {
            // tiles by rarity grid: 0-5 | 6-11,17-19 | 12-16,20-22 | 23-25
            string output = Play("\"SkinList\":[0,3,7,24]", "click Btn_Skin", "wait 1", "click Btn_Bg 3", "click Btn_Bg 23", "ui", "click Btn_Close",
                "wait 1", "world", "click Btn_Skin", "wait 1", "click Btn_tryUse", "click Btn_Close", "wait 1", "world");
            // By the tile grids, tile 23 is the first tile of the fourth grid, which is skin 23,
            // and tile 3 is skin 3.
            Assert.Contains("Text: Bonus:  coins +50%", output);
            int[] shown = Skins(output, "display hole");
            // The first display dump shows equipped skin 3. The second shows the trial skin, which
            // is never added to the owned list.
            Assert.Equal(3, shown[0]);
            Assert.DoesNotContain(shown[1], kept.SkinList);
            // The trial did not replace the saved skin, and the owned list is unchanged.
            Assert.Equal(3, kept.CurSkin);
            Assert.Equal(new[] { 0, 3, 7, 24 }, kept.SkinList);
        }

        [Fact]
        public void MenuArrowsWrapThroughOwnedSkinsOnlyAndTheFreeSkinAdEnds()
        {
            // From skin 24, right wraps to 0 and right again gives 3. Left then gives 0, and a
            // second left wraps to 24. The world dumps therefore show 0, 3 and 24.
            string output = Play("\"SkinList\":[0,3,24],\"CurSkin\":24", "click Btn_skinAds", "ui", "click Btn_skinright", "wait 0.1", "world",
                "click Btn_skinright", "wait 0.1", "world", "click Btn_skinleft", "click Btn_skinleft", "wait 0.1", "world");
            // After the free-skin ad has been watched, its button is gone from the menu.
            Assert.DoesNotContain("[Btn_skinAds]", Game.After(output, "ui"));
            Assert.Equal(new[] { 0, 3, 24 }, Skins(output, "display hole"));
            Assert.Equal(24, kept.CurSkin);
        }

        [Fact]
        public void MenuFreeSkinAdOffersAnUnownedSkinAndTheNextMatchIsPlayedInIt()
        {
            // A new player who owns skins 0 to 5 gets the free-skin button.
            string output = Play("\"PlayGameCount\":0,\"SkinList\":[0,1,2,3,4,5]", "ui", "world", "click Btn_skinAds", "click Btn_Start", "wait 6", "world");
            Assert.Contains("[Btn_skinAds]", output);
            int offered = Skins(output, "display hole").Single();
            Assert.DoesNotContain(offered, kept.SkinList);
            // The offered skin is worn in the match but not added to the owned list.
            Assert.Equal(offered, Skins(output, "hole Player").Single());
        }

        [Fact]
        public void ChampionTrialOfferPlaysALockedSkinAfterTheAdAndTheOwnSkinWithout()
        {
            // In champion, Btn_Pay takes the trial offer on the skin chosen with the arrow, and
            // the owned list stays [0].
            int[] tried = Skins(Play("\"PlayGameCount\":3,\"GameModel\":2", "click Btn_Start", "click Btn_skinright", "click Btn_Pay", "wait 6", "world"), "hole Player");
            Assert.NotEqual(0, tried.Single());
            Assert.Equal(new[] { 0 }, kept.SkinList);
            // Without the offer, the match hole wears the equipped skin 5.
            Assert.Equal(5, Skins(Play("\"PlayGameCount\":3,\"GameModel\":2,\"SkinList\":[0,5],\"CurSkin\":5", "click Btn_Start", "click Btn_Continue", "wait 6", "world"), "hole Player").Single());
        }

        [Fact]
        public void FirstSpinIsFreeAndGivesASkinThenTooFewCoinsShowTheTip()
        {
            // With awardCount 1 and all daily ad spins used, only the first free spin remains. The
            // extra Btn_click then meets the 90 cost with 85 coins.
            string output = Play("\"CurCoin\":85,\"awardCount\":1,\"freeAwardCount\":3", Spin.Concat(new[] { "click Btn_click", "ui" }).ToArray());
            Assert.Contains("RectTr_Free: Free", output);
            Assert.Contains("Obj_skinGet: Get", output);
            Assert.Contains("Lab_cost: 90", output);
            Assert.Contains("Obj_TipsCoin: Not enough coins", Game.After(output, "ui"));
            // Skin 0 and the spun skin are owned. The coins are untouched, and awardStep1 marks
            // the free spin as used.
            Assert.Equal(2, kept.SkinList.Count);
            Assert.Equal(1, kept.UnlockSkinCount);
            Assert.Equal(85, kept.CurCoin);
            Assert.True(kept.awardStep1);
        }

        [Fact]
        public void PaidSpinOfAnOwnedSkinCosts80AndFliesItsRarityCoinsBack()
        {
            // The seventh Spin command is the dump after the spin. The claim is followed by a dump
            // taken right away and another 4 s later, once the refund has arrived.
            string output = Play("\"CurCoin\":100,\"awardStep1\":true,\"freeAwardCount\":3," + AllSkins, Spin.Take(7).Concat(new[] { "click Btn_get", "ui", "wait 4", "ui" }).ToArray());
            Assert.Contains("Lab_coin: 20", output);
            int back = int.Parse(Regex.Match(output, "Lab_own: \\+(\\d+)").Groups[1].Value);
            Assert.Contains(back, new[] { 15, 20, 40, 100 });
            Assert.Contains("Lab_Content: +" + back, output);
            // The spin cost 80, leaving 20, and the rarity refund is added back. For example, a
            // refund of 40 gives 60.
            Assert.Contains("Lab_coin: " + (20 + back), Game.After(output, "ui"));
            Assert.Equal(20 + back, kept.CurCoin);
            Assert.Equal(1, kept.awardCount);
        }

        [Fact]
        public void FortyFiveMinuteSpinAndDailyAdSpinsAreFreeUntilUsed()
        {
            // A TimerCount of 2700 s is 45 minutes online, and with freeAwardCount 2 one daily ad
            // spin is left. Both spins are free, and the third panel opens on the paid cost.
            string output = Play("\"awardStep1\":true,\"TimerCount\":2700,\"freeAwardCount\":2", Spin.Concat(new[] { "click Btn_Close" }).Concat(Spin).Concat(new[] { "click Btn_Close" }).Concat(Spin.Take(4)).ToArray());
            Assert.Contains("[umeng] reward_stage4", output);
            Assert.Contains("[umeng] reward_freespin", output);
            Assert.Contains("Lab_cost: 80", Game.After(output, "ui"));
            Assert.True(kept.awardStep5);
            // Using the ad spin brings freeAwardCount to 3, and no coins were spent.
            Assert.Equal(3, kept.freeAwardCount);
            Assert.Equal(0, kept.CurCoin);
        }

        [Fact]
        public void FiveSpinComesBackAfter12HoursAndPaysDuplicatesInCoins()
        {
            // A timestamp 13 hours old makes the five-spin free again, since more than 12 hours
            // have passed.
            string before = TimeTools.GetTimeStamp(DateTime.Now.AddHours(-13));
            string output = Play("\"awardStep1\":true,\"freeAwardCount\":3,\"timesNdwu\":\"" + before + "\"", "wait 1", "click Btn_Luckynd", "wait 1",
                "click Btn_wuClick", "wait 5", "ui", "click Btn_wuGet", "wait 4", "ui", "click Btn_wuClick");
            Match back = Regex.Match(output, "Lab_wuown: \\+(\\d+)");
            // Each duplicate in the five-spin pays coins, so the coins equal the refund shown, or
            // 0 when nothing was a duplicate.
            Assert.Equal(back.Success ? int.Parse(back.Groups[1].Value) : 0, kept.CurCoin);
            Assert.True(kept.SkinList.Count > 1 && kept.UnlockSkinCount > 0);
            Assert.Contains("Lab_timerFree: Free in 12 hours", output);
            // Once used, the five-spin shows its 12-hour timer, and its button is gone.
            Assert.EndsWith("no button Btn_wuClick", output.Trim());
            // Using it stores a new timestamp.
            Assert.NotEqual(before, kept.timesNdwu);
        }

        [Fact]
        public void ResultSpinAfterATrialSkinMatchWearsTheSpunSkinAndADuplicateKeepsTheOwnSkin()
        {
            // Btn_Pay starts the match on a trial skin. After 100 s, Btn_GetSkin opens the result
            // spin, and the spun skin is claimed.
            string output = Play("", "click Btn_Start", "wait 4", "click Btn_StartSpeedUpClose", "click Btn_Pay", "wait 6", "world", "touch 200 -100", "wait 100",
                "click Btn_GetSkin", "wait 1", "click Btn_click", "wait 5", "click Btn_get", "wait 4", "world");
            Assert.DoesNotContain(Skins(output, "hole Player").Single(), kept.SkinList);
            // The menu shows the saved skin, and that skin is owned, so the spun skin has replaced
            // the trial one.
            Assert.Equal(kept.CurSkin, Skins(output, "display hole").Single());
            Assert.Contains(kept.CurSkin, kept.SkinList);

            // The result spin is opened directly with ResultInit for a player who owns every skin,
            // so the spin is a duplicate and pays coins.
            output = Play("\"CurSkin\":5," + AllSkins, "open UiAwardPanel UI/UiMenu/SecondPanel/UiAwardPanel ResultInit", "click Btn_click", "wait 5", "ui",
                "click Btn_get", "wait 4", "world");
            Assert.Contains("Lab_own: +", output);
            Assert.Equal(new[] { 5 }, Skins(output, "display hole"));
            Assert.Equal(5, kept.CurSkin);
        }

        [Fact]
        public void APaidSpinAfterTheFiveSpinRollsItsNextSkinAfresh()
        {
            Game game = Boot("\"CurCoin\":1000,\"awardStep1\":true,\"freeAwardCount\":3," + AllSkins);
            // Five-spin, claim, and then one paid spin, which is left showing its result.
            foreach (string line in new[] { "wait 1", "click Btn_Luckynd", "wait 1", "click Btn_wuClick", "wait 5", "click Btn_wuGet", "wait 4", "click Btn_click", "wait 5" }) Host.Host.Run(line);
            UnityEngine.UI.Image shown = PanelRoot.WinPanel.GetChildPanel<UiAwardPanel>().Img_Skin;
            string first = shown.sprite.name;
            foreach (string line in new[] { "click Btn_get", "wait 4", "click Btn_click", "wait 5" }) Host.Host.Run(line);
            // Compares the sprite name of the same Image after a second paid spin.
            Assert.NotEqual(first, shown.sprite.name);
            Assert.Equal("", Host.Host.Errors());
            game.Dispose();
        }

        [Fact]
        public void PurchasesStayUnpaidUntilTheStoreConfirmsThenVipAndCoinPackNoticesQueue()
        {
            Game game = Boot("\"CurCoin\":10");
            // Both buy panels are opened and their buy buttons pressed, and no store confirmation
            // has come in yet.
            foreach (string line in new[] { "click Btn_VipBuy", "click Btn_Buy", "open UiActiveBuyPanel UI/UiMenu/SecondPanel/UiActiveBuyPanel", "click Btn_Buy", "wait 1" }) Host.Host.Run(line);
            UserData data = HoleDataMgr.UserData;
            Assert.False(data.buyVip);
            Assert.Equal(10, data.CurCoin);
            string open = Host.Host.Run("ui");
            Assert.Contains("<UiVIPBuyPanel>", open);
            Assert.Contains("<UiActiveBuyPanel>", open);

            // Each callback is a confirmation from the store for its product id. Only after both
            // do the coins, the VIP flag and the skins change.
            SDKHandler.Instance.PaySuccCallBack("helo4.");
            SDKHandler.Instance.PaySuccCallBack("hole0002");
            string menu = Host.Host.Run("ui");
            Assert.Contains("Lab_Coin: 1660", menu);
            Assert.DoesNotContain("BuyPanel>", menu);
            var notice = PanelRoot.TipsPanel.GetChildPanel<UiTipsPanel>().GetChildPanel<UiSkinUnlockTipsPanel>();
            // The two skin notices queue: 24 shows first, and 22 replaces it after 1.5 s.
            Assert.Equal("24", notice.SkinImage.sprite.name);
            Host.Host.Run("wait 1.5");
            Assert.Equal("22", notice.SkinImage.sprite.name);
            Assert.Equal(1660, data.CurCoin);
            Assert.True(data.buyVip);
            // Granted skins are appended in the order their notices showed.
            Assert.Equal(new[] { 0, 24, 22 }, data.SkinList);
            Assert.Equal("", Host.Host.Errors());
            game.Dispose();
        }

        [Fact]
        public void ClickingAConditionLockedSkinShowsTheConditionAndTheProgress()
        {
            // KillMaxCount 3 is the stored best the score condition reports.
            Game game = Boot("\"KillMaxCount\":3");
            foreach (string line in new[] { "click Btn_Skin", "wait 1" }) Host.Host.Run(line);
            var tips = PanelRoot.WinPanel.GetChildPanel<UiSkinPanel>().GetChildPanel<UiSkinTipsPanel>();
            // By the tile grids, tile 8 is skin 8 in the second grid and tile 9 is skin 9.
            Host.Host.Run("click Btn_Bg 8");
            Assert.Equal("连续登录3天解锁", tips.LabContent.text);
            Assert.Equal("<color=#ffd54f>连续登陆：1 天</color>", tips.LabCurProgress.text);
            Host.Host.Run("click Btn_Bg 9");
            Assert.Contains("当前段位：青铜1星", tips.LabCurProgress.text);
            Host.Host.Run("click Btn_Bg 19"); // skin 16, in the third grid
            Assert.Contains("最高分：3", tips.LabCurProgress.text);
            Assert.Contains("<UiSkinTipsPanel>", Host.Host.Run("ui"));
            game.Dispose();
        }

        [Fact]
        public void ConditionSkinIsGrantedOnceWithItsNoticeWhenAMatchBringsItsCounterToTheThreshold()
        {
            // The KillMaxCount of 4 already stored is the value the match's count has to pass.
            Game game = new Game().Save("{\"KillMaxCount\":4}");
            game.Boot();
            foreach (string line in new[] { "click Btn_Start", "wait 6" }) Host.Host.Run(line);
            BasePlayerInfo info = PlayerPool.Player.BaseInfo;
            info.KillCount = 4;
            // A kill count of 4 does not grant skin 16.
            info.CalculateCount("1005");
            Assert.False(HoleDataMgr.UserData.IsGetSkin(16));
            info.KillCount = 5;
            info.CalculateCount("1005");
            // Calling it a second time at 5 adds no duplicate: the list holds one 16, and
            // UnlockSkinCount is 1.
            info.CalculateCount("1005");
            Assert.Equal(new[] { 0, 16 }, HoleDataMgr.UserData.SkinList);
            Assert.Equal(1, HoleDataMgr.UserData.UnlockSkinCount);
            Assert.Equal("16", PanelRoot.TipsPanel.GetChildPanel<UiTipsPanel>().GetChildPanel<UiSkinUnlockTipsPanel>().SkinImage.sprite.name);
            game.Dispose();
        }
    }
}
