/*
 * Checks ads, offers, gifts, the older map picker and analytics calls in two styles.
 * AdsOffersAnalytics gives each test a fresh Game, feeds it text commands through Play and asserts
 * on the printed output and the saved JSON, so a save can be edited between two Play calls.
 * AdsOffersAnalyticsInProcess boots the game into shared static state, sets UserData and
 * CommonData fields directly, opens panels itself and drives them through Host.Run, Host.Wait and
 * Host.Ui. Its Dispose runs after each test, resets the CommonData fields the tests change and
 * fails on any error Host.Errors collected.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using SoulEngine.UI;
using UnityEngine;
using Xunit;

namespace BlackHole.Tests
{
    using Host = BlackHole.Host.Host;

    /// <summary>Ads, offers and gifts, the other map picker and analytics, played through the host.</summary>
    public class AdsOffersAnalytics
    {
        [Fact]
        public void RemoveAdsVideoIsKeptForToday()
        {
            using (var game = new Game())
            {
                // Opens the panel by class name and resource path, then confirms; the umeng line
                // is the analytics call expected from that confirmation.
                string output = game.Play("open UiAdvertisingPanel UI/UiMenu/SecondPanel/UiAdvertisingPanel", "click Btn_Sure");
                Assert.Contains("[umeng] request_shiping", output);
                // The key must hold today's date in the current culture's short date format ("d"),
                // and the expected value is computed after the run, so both have to fall on the
                // same day.
                string prefs = File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.json"));
                Assert.Contains("\"AdsManager.RemoveAdsOneDay\":\"" + DateTime.Now.ToString("d") + "\"", prefs);
            }
        }

        [Fact]
        public void GiftCoinsAndThePowerUpVideoPayOff()
        {
            using (var game = new Game())
            {
                // Claims the gift coins, dumps the UI, takes the power-up offer, starts a match
                // and dumps the world six seconds in.
                string output = game.Play("open UiGiftCoinPanel UI/UiMenu/SecondPanel/UiGiftCoinPanel", "click Btn_Unlock", "ui",
                    "click Btn_AwardAddTips", "click Btn_Start", "wait 6", "world");
                Assert.Contains("Lab_Content: +50", output);
                Assert.Contains("Lab_Coin: 50", output);
                Assert.Contains("[umeng] powerup_use", output);
                // The world dump six seconds into the match must already show the player's hole at
                // level 2 with score 8.
                Assert.Matches("hole Player .* level 2 .* score 8 ", output);
                // A later Play call on the same Game must still show the 50 coins, not just the
                // screen of the first run.
                Assert.Contains("Lab_Coin: 50", game.Play("ui"));
            }
        }

        [Fact]
        public void OldMapPickerShowsEachMapAndLoadsAnOwnedOne()
        {
            using (var game = new Game())
            {
                game.Play();
                // Inserts a bought, not-new city 1 at the head of CityList by plain text
                // replacement; if the saved JSON lacks that exact text, nothing changes and the
                // test runs on the unedited save.
                game.Save(game.Saved().ToJsonString().Replace("\"CityList\":[", "\"CityList\":[{\"id\":1,\"isBuy\":true,\"isNew\":false},"));
                // Steps the picker right four times, closes it and waits, so the last ui dump
                // shows the screen left after the map loaded.
                string output = game.Play("open UiMapPanel UI/UiMenu/SecondPanel/UiMapPanel", "ui",
                    "click Btn_right", "click Btn_right", "click Btn_right", "click Btn_right", "click Btn_Close", "wait 3", "world", "ui");
                // Exactly two maps must show a best score of 0; the colon in the pattern is the
                // full-width one, so an ASCII colon would not match.
                Assert.Equal(2, Regex.Matches(output, "LabDesc: Best Score：0").Count);
                Assert.Contains("LabDesc: Games played(0/3)", output);
                Assert.Contains("scene Haidao", output);
                // In the text after the world command, the ui dump must list WinPanel followed,
                // across whitespace only, by UiMenuPanel.
                Assert.Matches("> ui\\s+<WinPanel>\\s+<UiMenuPanel>", Game.After(output, "world"));
            }
        }

        [Fact]
        public void SurvivalSettlementShareAndMapWheelShowWhatTheirCallersAsk()
        {
            using (var game = new Game())
            {
                game.Play();
                // Raises shareCount from 0 to 2 by text replacement of the saved JSON, ahead of
                // the share panel opened below.
                game.Save(game.Saved().ToJsonString().Replace("\"shareCount\":0", "\"shareCount\":2"));
                const string Panels = "UI/UiMenu/SecondPanel/";
                // The words after each path name the panel method to call and its argument
                // (ShowResult with rank 3, RequestShow, Show); the scroll moves ScrollView to 0.6.
                string output = game.Play("open UiSurvivalSettlementPanel " + Panels + "UiSurvivalSettlementPanel ShowResult 3", "ui", "wait 2", "click Btn_Continue",
                    "wait 5", "ui", "open UiShareGamePanel " + Panels + "UiShareGamePanel RequestShow", "ui", "click Btn_Close",
                    "open MiniScenesController " + Panels + "MiniScenesController Show", "wait 0.5", "scroll ScrollView 0.6", "wait 1.5");
                // Lab_Rank must sit on the line right after Lab_Title and carry the 3 given to
                // ShowResult.
                Assert.Matches("Lab_Title: .*\n *Lab_Rank: 3", output);
                // Game.After keeps only the output following the "wait 5" command, so the award
                // panel must be on screen after Btn_Continue and five seconds.
                Assert.Contains("<UiAwardPanel>", Game.After(output, "wait 5"));
                Assert.Contains("Img_process: 40.5% filled", output);
                Assert.Equal(2, (int)game.Saved()["CurMapId"]);
                Assert.Equal(1, (int)game.Saved()["PlayGameCount"]);
            }
        }

        [Fact]
        public void EachAnalyticsCallOfAMatchReachesUmengOnce()
        {
            using (var game = new Game())
            {
                // One full classic match and the return to the menu, so each event below is
                // expected exactly once.
                string output = game.Play("click Btn_Start", "wait 66", "click Btn_SpeedUp", "wait 45", "click Btn_Continue", "wait 5");
                foreach (string evt in new[] { "start_map1", "play_classic", "gamestart", "show_classic", "back_main" })
                {
                    // The trailing newline stops an event name from matching a longer one that
                    // begins with it, so Assert.Single counts only exact lines.
                    Assert.Single(Regex.Matches(output, "\\[umeng\\] " + evt + "\n"));
                }
                // Level_1 and rank_ lines accept any finishing place from 1 to 7 rather than a
                // fixed one.
                Assert.Matches("\\[umeng\\] Level_1 [1-7]\n", output);
                Assert.Matches("\\[umeng\\] rank_[1-7]\n", output);
            }
        }

    }

    /// <summary>Panels opened with their callers' arguments, the menu's offer branches, the ads' rules.</summary>
    [Collection("in-process")]
    public class AdsOffersAnalyticsInProcess : IDisposable
    {
        private const string Panels = "UI/UiMenu/SecondPanel/";

        /// <summary>No exception thrown by the game; the offers' flags cleared.</summary>
        public void Dispose()
        {
            // The chained assignment clears both static flags; static state outlives each test, so
            // a flag left set would reach the next test in the collection.
            CommonData.IsTryUsingSkin = CommonData.awardAdd = false;
            CommonData.DeadCount = 0;
            // Any error text collected by the host fails the test, with that text as the assertion
            // message.
            string errors = Host.Errors();
            Assert.True(errors == "", errors);
        }

        /// <summary>
        /// Boots a new game and returns the static UserData it loaded; a test that boots twice
        /// reassigns its local from the second call.
        /// </summary>
        private static UserData Boot()
        {
            new Game().Boot();
            return HoleDataMgr.UserData;
        }

        [Fact]
        public void MenuReturnOffersThePowerUpAfterThreeDeathsThenTheOnlineAward()
        {
            UserData data = Boot();
            // Four games played and cities 1 to 5 bought before the menu settles for 1.1 s.
            data.PlayGameCount = 4;
            for (int i = 1; i < 6; i++) data.AddCity(i, true, false);
            Host.Wait(1.1f);
            UiMenuPanel menu = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
            // Both flags are set before Show, so it sees a return from a match after three deaths
            // and must bring up the power-up offer UiHoleAdsPanel.
            CommonData.ResultBackToMain = true;
            CommonData.DeadCount = 3;
            menu.Show();
            Assert.Contains("<UiHoleAdsPanel>", Host.Ui());
            // Paying takes the offer: awardAdd turns true and the offer panel closes.
            Host.Run("click Btn_Pay");
            Assert.True(CommonData.awardAdd);
            Assert.DoesNotContain("<UiHoleAdsPanel>", Host.Ui());

            // DeadCount stays 3 and only ResultBackToMain is set again, yet this return must show
            // the online award instead of the power-up offer.
            CommonData.ResultBackToMain = true;
            menu.Show();
            Assert.DoesNotContain("<UiHoleAdsPanel>", Host.Ui());
            Assert.Contains("<UiOlineAwardPanel>", Host.Ui());
        }

        [Fact]
        public void WechatLinkPaysOnceWhenTheSdkSentItsData()
        {
            UserData data = Boot();
            // Sends the SDK handler the link data as JSON; after 3.5 s Btn_Link must be clickable
            // and pay 100 coins.
            SDKHandler.Instance.WeChatInitData("{\"appid\":\"wx1\",\"username\":\"gh_1\",\"image\":\"WechatAds\"}");
            Host.Wait(3.5f);
            Assert.Equal("clicked Btn_Link", Host.Run("click Btn_Link"));
            Assert.Contains("Lab_Coin: 100", Host.Ui());
            // Once paid, the link reward flag is false and a reshown menu no longer lists
            // Btn_Link.
            Assert.False(data.IsExistLinkReward);
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            Host.Wait(3.5f);
            Assert.DoesNotContain("[Btn_Link]", Host.Ui());
            // Clears the shared WechatAdsManager singleton's data so later tests in the collection
            // start without a link.
            WechatAdsManager.Instance.SetInitData(null);
        }

        [Fact]
        public void GiftSkinIsKeptAndTrialsStartTheirMatch()
        {
            UserData data = Boot();
            // Skin 7 is unlocked for good, while skin 9 only gets a trial: the match started 4 s
            // later uses it, but it stays unowned.
            PanelRoot.WinPanel.NewChildPanel<UiGiftSkinPanel>(Panels + "UiGiftSkinPanel").Init(0, 7, "mingripifu");
            Host.Run("click Btn_Unlock");
            Assert.True(data.IsGetSkin(7));
            PanelRoot.WinPanel.NewChildPanel<UiGiftSkinPanel>(Panels + "UiGiftSkinPanel").Init(0, 9, "pifushiwan");
            Host.Run("click Btn_Unlock");
            Host.Wait(4);
            Assert.Equal(9, SceneMgr.Instance.Player.Skin.SkinId);
            Assert.False(data.IsGetSkin(9));

            data = Boot();
            // A trial of map 2 loads the Jurassic scene without marking city 2 as bought.
            PanelRoot.WinPanel.NewChildPanel<UiTryPlayMapPanel>(Panels + "UiTryPlayMapPanel").ShowTryPlayMap(2);
            Host.Run("click Btn_Unlock");
            Host.Wait(4);
            Assert.Equal("Jurassic", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(data.GetCity(2).isBuy);
        }

        [Fact]
        public void OldMapIsBoughtOnlyWithEnoughCoins()
        {
            UserData data = Boot();
            // With 350 coins, map 2 stays locked while map 1 is bought and 50 coins remain, so map
            // 1 costs 300 here.
            data.CurCoin = 350;
            var panel = PanelRoot.WinPanel.NewChildPanel<UiUnlockOldMapPanel>(Panels + "UiUnlockOldMapPanel");
            panel.ShowUnLockMap(2);
            Host.Run("click Btn_Unlock");
            Assert.False(data.IsBuyCity(2));
            panel.ShowUnLockMap(1);
            Host.Run("click Btn_Unlock");
            Assert.True(data.GetCity(1).isBuy);
            Assert.Contains("Lab_Coin: 50", Host.Ui());
            Assert.DoesNotContain("<UiUnlockOldMapPanel>", Host.Ui());
        }

        [Fact]
        public void AdsReachTheSdkOnlyWhenTheirRulesAllow()
        {
            UserData data = Boot();
            // Log lines are read from Console.Error, so it is swapped for a StringWriter with
            // logging on and restored in finally; the log only grows, so each absence check must
            // come before the matching presence check.
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            Debug.unityLogger.logEnabled = true;
            try
            {
                UiMenuPanel menu = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
                // The banner is not shown at one played game but is shown at two, and opening the
                // map panel then hides it.
                data.PlayGameCount = 1;
                menu.Show();
                Assert.DoesNotContain("show ads holebanner", log.ToString());
                data.PlayGameCount = 2;
                menu.Show();
                Assert.Contains("show ads holebanner", log.ToString());
                Host.Run("open UiMapPanel " + Panels + "UiMapPanel");
                Assert.Contains("hide ads holebanner", log.ToString());

                AdsManager ads = AdsManager.Instance;
                // The first shipinchaping request and the dianjimoshi request reach no SDK call;
                // only the second shipinchaping request does.
                CommonData.isPlayInAds = false;
                ads.ShowAds(ads.shipinchaping);
                ads.ShowAds(ads.dianjimoshi);
                Assert.DoesNotContain("show ads shipinchaping", log.ToString());
                ads.ShowAds(ads.shipinchaping);
                Assert.Contains("show ads shipinchaping", log.ToString());
                Assert.DoesNotContain("show ads dianjimoshi", log.ToString());
            }
            finally
            {
                Console.SetError(error);
            }
        }
    }
}
