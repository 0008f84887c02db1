/*
 * Boost purchases, the survival, single and champion modes, and the mode choice are played through
 * the host by a save with at least three games and 300 coins. Each Play starts a host process, and
 * the result is checked in the printed output and the JSON the game saved. The second class boots
 * the game in the test process so it can set scores directly through PlayerPool and BuildingPool
 * and read HoleDataMgr.UserData. Its Run collects each command's output and fails if the host
 * logged any error.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BlackHole.Tests
{
    /// <summary>Speed-up, survival, single and the mode choice, played through the host by a returning player.</summary>
    public class ModesAndSpeedUp
    {
        // a returning player's save (3 games played, 300 coins) with the given fields
        private static Game Returning(string fields = "", string played = "3")
        {
            // fields must begin with a comma because they are appended after CurCoin. played is
            // inserted as a raw JSON number.
            return new Game().Save("{\"PlayGameCount\":" + played + ",\"CurCoin\":300" + fields + "}");
        }

        /// <summary>
        /// Starts a match, closes the start boost offer, presses Continue and waits 6 s, so the
        /// match is running when the next command comes.
        /// </summary>
        private static readonly string[] StartWithOffers = { "click Btn_Start", "wait 4", "click Btn_StartSpeedUpClose", "click Btn_Continue", "wait 6" };

        [Fact]
        public void BoostShopAndStartOfferBuyPropsAndTheHudBoostUsesOneForSpeedTimes2Point2()
        {
            using (var game = Returning())
            {
                // With 300 coins the first two purchases go through and the second Btn_BuyOne
                // shows the not-enough-coins tip. The ad and the start offer add props as well.
                // After 62 s the HUD boost is used and the world is dumped 2 s later.
                string output = game.Play("click Btn_SpeedUp", "click Btn_BuyOne", "click Btn_BuyFive", "click Btn_BuyOne", "ui", "click Btn_AdsBuy",
                    "click Btn_SpeedUpClose", "click Btn_Start", "wait 4", "click Btn_BuyStartUp", "wait 62", "ui", "click Btn_SpeedUp", "wait 2", "world");
                Assert.Contains("Lab_Coin: 0", output);
                Assert.Contains("Lab_Content: 能量不足！", output);
                Assert.Contains("Lab_num: 9", output); // 1 + 5 bought, 2 from the ad, 1 from the start offer
                // The player's printed speed of 22 is the boosted value.
                Assert.Matches("hole Player .* speed 22 ", output);
                // The nine props shown before the HUD boost drop to 8 once it is used.
                Assert.Equal(8, (int)game.Saved()["speedUpPropsNum"]);
            }
        }

        /// <summary>
        /// Each row gives extra save fields, the analytics event the HUD boost logs, and the props
        /// left at the end.
        /// </summary>
        [Theory]
        [InlineData("", "ClickAdsSpeedUp", 0)] // no props: the boost ad
        [InlineData(",\"WuXianJiaSu\":true,\"speedUpPropsNum\":4", "ClickSpeedUp", 4)] // unlimited boost: free
        public void HudBoostWithoutPropsTakesTheAdAndUnlimitedBoostIsFree(string fields, string analytics, int propsLeft)
        {
            using (var game = Returning(fields))
            {
                // The boost is pressed 56 s into the match and checked 2 s later.
                string output = game.Play(StartWithOffers.Concat(new[] { "wait 56", "click Btn_SpeedUp", "wait 2", "world" }).ToArray());
                Assert.Contains("[umeng] " + analytics, output);
                Assert.Matches("hole Player .* speed 22 ", output);
                Assert.Equal(propsLeft, (int)game.Saved()["speedUpPropsNum"]);
            }
        }

        [Fact]
        public void SingleHasNoRobotsShowsProgressAndTheReviveAdGivesTenSeconds()
        {
            using (var game = Returning(",\"GameModel\":3"))
            {
                // The first world dump comes before any move. The revive panel appears after 81 s,
                // and Btn_Resurrect's ten seconds show as 00:09 one second later. Waiting 12 s
                // then ends the match before the second world dump and the settlement.
                string output = game.Play(StartWithOffers.Concat(new[] { "world", "touch 200 -100", "wait 10", "touch -200 100", "wait 81", "ui", "click Btn_Resurrect", "wait 1", "ui",
                    "wait 12", "world", "ui" }).ToArray());
                // Splitting at "> world" and dropping the first piece leaves one text per world
                // dump, in order.
                string[] worlds = Regex.Split(output, "> world").Skip(1).ToArray();
                Assert.Single(Regex.Matches(worlds[0], "^hole ", RegexOptions.Multiline));
                Assert.Contains("<UiResurrectPanel>", output);
                Assert.Contains("Lab_DownTime: <size=50>00:09</size>", output);

                // The score sum printed in the second world dump is the total that progress is
                // measured against.
                int score = Game.Score(worlds[1], "Player");
                int sum = int.Parse(Regex.Match(worlds[1], "score sum (\\d+)").Groups[1].Value);
                // Progress is the percentage truncated to two decimals. For example, a score of 37
                // out of a sum of 400 gives 37 × 10000 / 400 = 925, and floor(925) / 100 = 9.25.
                double progress = Math.Floor(score * 10000f / sum) / 100;
                Assert.True(score > 0 && progress < 20);
                Assert.Contains("Lab_Progress: " + progress + "%", Game.After(output, "ui"));
                Assert.Contains("Lab_Reward: +15", output); // below 20 %: the first tier, 10 coins ×1.5
                // Single keeps its best progress under the map index, here map 0.
                Assert.Equal(progress, (double)game.Saved()["MaxProgresses"][0], 2);
                // The single mode's free game has been used.
                Assert.Equal(1, (int)game.Saved()["personalFreeCount"]);
            }
        }

        [Fact]
        public void ModeChoiceIsLockedUntilTheThirdGameAndTheChosenModeIsKeptForTheNextMatch()
        {
            using (var game = Returning(played: "2"))
            {
                // With only two games played, Btn_Mode shows the unlock tip and no mode panel
                // opens.
                string locked = game.Play("click Btn_Mode", "ui");
                Assert.Contains("Lab_Content: Unlock Third", locked);
                Assert.DoesNotContain("<UiModelChoosePanel>", locked);

                // Rewriting the save on the same folder turns this into a third-game player.
                // Members not given in the JSON are left at the game's defaults.
                game.Save("{\"PlayGameCount\":3}");
                // Btn_Tr3 picks single, which the menu labels Solo and saves as GameModel 3.
                Assert.Contains("Lab_Mode: Solo", game.Play("click Btn_Mode", "wait 1", "click Btn_Tr3", "wait 1", "ui"));
                Assert.Equal(3, (int)game.Saved()["GameModel"]);

                Assert.Contains("Lab_Progress: ", game.Play(StartWithOffers.Concat(new[] { "ui" }).ToArray())); // only single shows the progress bar
            }
        }

        [Fact]
        public void ChampionNeedsTheAdOnceItsFreeGameIsUsedAndSingleClosesAfterThreeAdGames()
        {
            // Both modes' free games are used. Single has watchPersonalAds set and three ad games,
            // so it is closed, and champion can still be opened through its ad.
            using (var game = Returning(",\"challengeFreeCount\":1,\"personalFreeCount\":1,\"watchPersonalAds\":true,\"personalAdsCount\":3"))
            {
                // Btn_Tr3 is tried first and leaves the mode panel open. Btn_Tr2 then opens
                // champion after the ad.
                string output = game.Play("click Btn_Mode", "wait 1", "click Btn_Tr3", "wait 1", "ui", "click Btn_Tr2", "wait 1", "ui");
                Assert.Contains("> ui\n<WinPanel>\n  <UiModelChoosePanel>", output); // Btn_Tr3 chose nothing
                Assert.Contains("Lab_remainDes3: Remain Challenge：0", output);
                Assert.Contains("[umeng] success_trymode", output);
                Assert.Contains("Lab_Mode: Champion", Game.After(output, "ui"));
                // Playing champion through the ad sets watchChallengeAds and saves GameModel 2.
                Assert.True((bool)game.Saved()["watchChallengeAds"]);
                Assert.Equal(2, (int)game.Saved()["GameModel"]);
            }
        }

        [Fact]
        public void TheFirstStartOfANewDayOpensTheUsedUpModesTheDailyAdSpinsAndEndsTheUnlimitedBoost()
        {
            // Every mode counter, ad flag and spin counter is set as if the day's allowance were
            // spent, and the unlimited boost is on.
            string usedUp = ",\"challengeFreeCount\":1,\"watchChallengeAds\":true,\"showAdsForMode2\":1,\"challengeAdsCount\":3,\"personalFreeCount\":1,\"watchPersonalAds\":true,"
                + "\"showAdsForMode3\":1,\"personalAdsCount\":3,\"awardStep1\":true,\"freeAwardCount\":3,\"WuXianJiaSu\":true,\"CityList\":[{\"id\":0},{\"id\":2}]";
            // LoignTime set to yesterday makes this boot the first start of a new day.
            using (var game = Returning(usedUp + ",\"LoignTime\":" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd")))
            {
                // Champion is picked and the lucky spin panel is opened, and the final dump is
                // read from that panel.
                string output = game.Play("click Btn_Close", "click Btn_Mode", "wait 1", "click Btn_Tr2", "wait 1", "click Btn_Luckynd", "wait 1", "ui");
                Assert.DoesNotContain("[umeng] success_trymode", output); // the day's free game: no ad
                Assert.Contains("RectTr_Free: Free", Game.After(output, "ui")); // the daily ad spin
                Assert.Equal(2, (int)game.Saved()["GameModel"]);
                // The new day turned the unlimited boost off.
                Assert.False((bool)game.Saved()["WuXianJiaSu"]);
            }
        }
    }

    /// <summary>The end rules and counts of survival and single, with the score set by the game's own AddScore.</summary>
    [Collection("in-process")]
    public class ModesAndSpeedUpInProcess : IDisposable
    {
        /// <summary>
        /// A new save folder for each test instance, deleted by Dispose.
        /// </summary>
        private readonly Game game = new Game();

        /// <summary>
        /// json is a whole JSON object. Save writes it before the game boots on it.
        /// </summary>
        private void Boot(string json)
        {
            game.Save(json).Boot();
        }

        public void Dispose()
        {
            game.Dispose();
        }

        private static string Run(params string[] commands)
        {
            // Each command's output is followed by a newline, so the joined text can be matched
            // line by line.
            string output = string.Concat(commands.Select(c => Host.Host.Run(c) + "\n"));
            // Every call checks that the host logged no error for these commands.
            Assert.Equal("", Host.Host.Errors());
            return output;
        }

        [Fact]
        public void SurvivalHas19RobotsKeepsSwallowedHolesOutAndEndsWithTheRankReward()
        {
            Boot("{\"PlayGameCount\":3,\"GameModel\":2}");
            string start = Run("click Btn_Start", "click Btn_Continue", "wait 6", "world", "ui");
            // Twenty holes: the player and 19 robots, matching "Remaining:19".
            Assert.Equal(20, Regex.Matches(start, "^hole ", RegexOptions.Multiline).Count);
            Assert.Contains("Remaining:19", start);
            // The player is driven into a corner for 5 s and then released.
            string middle = Run("touch 200 -100", "wait 5", "release", "wait 10", "world", "ui"); // a hole kept in a corner escapes bigger holes
            // The names of the holes marked dead in this world dump.
            var dead = Regex.Matches(middle, "^hole (\\S+) .* dead", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
            Assert.NotEmpty(dead);
            // Remaining counts the holes still alive other than the player. For example, 3 dead
            // holes leave 20 − 3 − 1 = 16.
            Assert.Contains("Remaining:" + (20 - dead.Count - 1), middle);
            string later = Run("wait 5", "world");
            // Five seconds later, every hole that was dead is still marked dead.
            Assert.All(dead, name => Assert.Matches("hole " + name + " .* dead", later));

            string end = "";
            // Polls in 5-second steps, up to 60 times (300 s), until the settlement panel appears.
            for (int i = 0; i < 60 && !end.Contains("<UiSettlementPanel>"); i++)
            {
                end = Run("wait 5", "ui");
            }
            int rank = int.Parse(Regex.Match(end, "Lab_Rank: 排名：(\\d+)").Groups[1].Value);
            // Row rank of SurvivalReward holds the coin reward in column 2. The settlement pays it
            // ×1.5, truncated to an int, so 50 becomes 75.
            int coins = int.Parse(ConfigMgr.SurvivalReward[rank.ToString()][2]);
            Assert.Contains("Lab_Glod: +" + (int)(1.5f * coins), end);
            Assert.Equal(1, HoleDataMgr.UserData.challengeFreeCount); // the free game is used: back to classic
            Assert.Equal(1, HoleDataMgr.UserData.GameModel);
        }

        [Fact]
        public void SurvivalEndsFifteenSecondsAfterAHoleReachesLevel20AndTheThirdAdGameReturnsToClassic()
        {
            // The free game is used and two ad games have been played, so this match is the third.
            Boot("{\"PlayGameCount\":3,\"GameModel\":2,\"challengeFreeCount\":1,\"watchChallengeAds\":true,\"showAdsForMode2\":1,\"challengeAdsCount\":2}");
            Run("click Btn_Start", "click Btn_Continue", "wait 6");
            Player player = PlayerPool.Player;
            // Each pass adds exactly the score the player is missing for the next level. The loop
            // runs until HoleLevel reaches 20.
            while (player.HoleLevel < 20)
            {
                player.AddScore(player.UpLevelExp - player.Score);
            }

            // One second after level 20 is reached, the rest timer shows 14 of its 15 seconds.
            Assert.Contains("Lab_RestTimeTips: 14", Run("wait 1", "ui"));
            string end = Run("wait 15", "ui");
            Assert.Contains("Lab_Rank: 排名：1", end);
            Assert.Contains("Lab_Glod: +75", end); // rank 1: 50 coins ×1.5
            // The ad-game count moves from 2 to 3, and the mode goes back to classic.
            Assert.Equal(3, HoleDataMgr.UserData.challengeAdsCount);
            Assert.Equal(1, HoleDataMgr.UserData.GameModel);
        }

        [Fact]
        public void SingleProgressCountsOnlyThisMapAndAFinishOver95IsCountedWhenTheReviveTimesOut()
        {
            Boot("{\"PlayGameCount\":3,\"GameModel\":3}");
            Run("click Btn_Start", "wait 4", "click Btn_StartSpeedUpClose", "click Btn_Continue", "wait 6");
            // BuildingPool.Sum equals the total score of the buildings active in the scene.
            Assert.Equal(UnityEngine.Object.FindObjectsOfType<BaseBuilding>().Where(b => b.gameObject.activeInHierarchy).Sum(b => b.Score), BuildingPool.Sum);

            // The multiplication comes before the integer division, so a Sum of 1000 adds 960,
            // which is 96 %.
            PlayerPool.Player.AddScore(BuildingPool.Sum * 96 / 100);
            // The match ends after 91 s and shows the revive offer.
            Assert.Contains("<UiResurrectPanel>", Run("wait 91", "ui"));
            SoulEngine.EventControl.Dispatch(null, "siwangfuhuo", "siwangfuhuo", false); // a failed revive ad gives no +10 s
            Assert.Contains("Lab_Reward: +60", Run("wait 6", "ui")); // 95 % to 100 %: 40 coins ×1.5
            // The finish above 95 % counts as one finished single game, and its progress is kept
            // as the map's best.
            Assert.Equal(1, HoleDataMgr.UserData.FinishSingleModel);
            Assert.True(HoleDataMgr.UserData.GetMaxProgress(0) >= 95);
        }
    }
}
