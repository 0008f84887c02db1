/*
 * Each scenario writes a save, plays commands such as ui, click, wait, touch and world through the
 * host, and checks the printed panel labels and the JSON the game saved. Host output is split at
 * each "> " prompt into per-command steps, so a given screen dump can be picked by its order among
 * the ui commands. The nested class boots the game inside the test process and reads Unity objects
 * and QualitySettings directly. It sits in the "in-process" xUnit collection, so those tests do
 * not run in parallel with others of that collection.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using Xunit;
using GameHost = BlackHole.Host.Host;

namespace BlackHole.Tests
{
    /// <summary>Online award and tasks, maps, settings and player level, played through the host.</summary>
    public class MapsTasksSettingsLevel
    {
        /// <summary>
        /// A JSON fragment with its own trailing comma, so that further members can follow it; the
        /// save then owns city ids 0 and 2.
        /// </summary>
        private const string MapTwoOwned = "\"CityList\":[{\"id\":0},{\"id\":2}],";

        // a player whose save holds these JSON members, the rest new
        private static Game Player(string fields)
        {
            // fields are comma-separated JSON members without braces, and an empty string gives
            // the save "{}".
            return new Game().Save("{" + fields + "}");
        }

        /// <summary>
        /// Each element begins with the command text, a newline and then its output. The first
        /// element holds whatever the host printed before the first prompt.
        /// </summary>
        private static string[] Steps(string output)
        {
            // Multiline makes "^" match at every line start, so each prompt opens a new element
            // even in the middle of the output.
            return Regex.Split(output, "^> ", RegexOptions.Multiline);
        }

        // the k-th screen dump
        private static string Ui(string output, int k)
        {
            // k counts from 0 in command order, and ElementAt throws if fewer than k + 1 ui
            // commands were run. The leading text printed before any prompt never starts with
            // "ui\n", so it is never counted.
            return Steps(output).Where(step => step.StartsWith("ui\n")).ElementAt(k);
        }

        [Fact]
        public void OnlineAwardOpensAfterTwoGamesAndPaysTheOnlineTimeAndVideoTasks()
        {
            using (var game = Player("\"PlayGameCount\":2,\"TimerCount\":300"))
            {
                // Btn_get1 claims the 5-minute online row and Btn_get2 claims the video task.
                // After 4 s the online row has moved on to 10 minutes and the video counter reads
                // 1/5. The later Btn_get2 click finds no button, so the coins stay at 70 in both
                // later dumps.
                string output = game.Play("ui", "click Btn_get1", "click Btn_get2", "wait 4", "ui", "click Btn_get2", "click Btn_Close", "wait 1", "ui");
                Assert.Contains("LabName: 在线5分钟", Ui(output, 0));
                Assert.Contains("LabName: 在线10分钟", Ui(output, 1));
                Assert.Contains("LabName: 观看视频(1/5)", Ui(output, 1));
                Assert.Contains("Lab_Coin: 70", Ui(output, 1)); // 20 for 5 minutes online, 50 for the task video
                Assert.Contains("no button Btn_get2", output); // the video row waits 60 s
                Assert.Contains("Lab_Coin: 70", Ui(output, 2));
            }
        }

        [Fact]
        public void TaskRowsRefreshWhileTheVideoRowWaitsAndFourFinishedTasksOpenUnlimitedBoost()
        {
            using (var game = Player("\"PlayGameCount\":2,\"CurrRwLevelsOver\":[1,1,1,2,1]"))
            {
                // After the first video claim, the row is clickable again once 61 s have passed,
                // which the final step's "clicked" shows.
                string output = game.Play("click Btn_get2", "click Btn_get3", "ui", "wait 61", "click Btn_get2");
                Assert.Contains("LabName: 使用疯狂加速5次", Ui(output, 0));
                // Claiming row 3 moves it on to its next task, which starts unclaimed.
                Assert.Contains("Lab_get3: UnClaim", Ui(output, 0));
                Assert.StartsWith("click Btn_get2\nclicked", Steps(output).Last());
            }
            // The second player's unlimited-boost count of 2/4 reaches 4/4 after the two claims.
            // Btn_get0 then takes that reward, and the save shows WuXianJiaSu set and
            // speedUpPropsNum at 3.
            using (var game = Player("\"PlayGameCount\":2,\"CurrRwLevels\":[1,4,1,3,6],\"CurrRwLevelsOver\":[1,3,2,2,3]"))
            {
                string output = game.Play("ui", "click Btn_get2", "click Btn_get3", "ui", "click Btn_get0", "wait 1", "ui");
                Assert.Contains("今日无限加速(2/4)", Ui(output, 0));
                Assert.Contains("今日无限加速(4/4)", Ui(output, 1));
                Assert.Contains("Lab_get0: Received", Ui(output, 2));
                Assert.True((bool)game.Saved()["WuXianJiaSu"]);
                Assert.Equal(3, (int)game.Saved()["speedUpPropsNum"]);
            }
        }

        [Fact]
        public void PlayTaskInAnAdGatedModeCountsItsVideoAndStartsThatMode()
        {
            // PlayGameCount 3 and owning map 2 come with row 4's task at level 4. The assertions
            // below expect its play button to start single mode on the City scene and to count one
            // video in slot 2 of CurrRwCompletion.
            using (var game = Player(MapTwoOwned + "\"PlayGameCount\":3,\"CurrRwLevels\":[1,1,1,1,4]"))
            {
                string world = Steps(game.Play("click Btn_get4", "wait 6", "world")).Last();
                Assert.Contains("scene City", world);
                Assert.Single(Regex.Matches(world, "^hole ", RegexOptions.Multiline)); // single mode: no robots
                Assert.Equal(1, (int)game.Saved()["CurrRwCompletion"][2]);
            }
        }

        [Fact]
        public void AMatchRaisesThePlayerLevelByTheExpTableAndFeedsThePlayAndSpeedUpTasks()
        {
            using (var game = Player(MapTwoOwned + "\"PlayGameCount\":3,\"CurExp\":15,\"CurrRwLevels\":[1,1,1,1,3]"))
            {
                // The player starts the match from task row 4 and moves with touch, then uses the
                // HUD boost before the match ends. The three ui dumps are the settlement, the
                // level-up panel after Continue, and the task rows reopened after closing and
                // pressing Btn_onlineAward.
                string output = game.Play("click Btn_get4", "wait 6", "touch 200 -100", "wait 56", "click Btn_SpeedUp", "wait 39", "release", "ui", "wait 5", "click Btn_Continue", "wait 5", "ui",
                    "click Btn_X", "click Btn_onlineAward", "wait 1", "ui");
                // The exp this match earned, read from the "+N EXP" label of the first dump.
                int exp = int.Parse(Regex.Match(Ui(output, 0), "Lab_Xing: \\+(\\d+) EXP").Groups[1].Value);
                // Level 1 takes 20 exp and level 2 a further 30, so a total from 20 to 49 means
                // exactly one level-up. For example, 12 earned gives 27, which is level 2 with 7
                // left over, as the later CurExp check expects.
                Assert.InRange(15 + exp, 20, 49);
                Assert.Contains("Lab_NextLevel: Bronze 2★", Ui(output, 1));
                // Row 4 at task level 3 is the one-classic-game task, and this match finished it,
                // so it now shows Claim.
                Assert.Contains("LabName: 玩1局经典模式", Ui(output, 2));
                Assert.Contains("Lab_get4: Claim", Ui(output, 2));
                Assert.Equal(2, (int)game.Saved()["Level"]);
                Assert.Equal(15 + exp - 20, (int)game.Saved()["CurExp"]);
                Assert.Equal(1, (int)game.Saved()["CurrRwCompletion"][3]); // one speed-up used
            }
        }

        [Fact]
        public void MapsShowBestScoresAndUnlockProgressAndTheChosenMapLoadsBehindTheMenu()
        {
            // MaxScores holds one best score per map index, so map 0 has 120 and map 2 has 55.
            // UnlockSkinCount 1 feeds the skin-unlock progress shown for a locked map.
            using (var game = Player(MapTwoOwned + "\"PlayGameCount\":3,\"UnlockSkinCount\":1,\"MaxScores\":[120,0,55,0,0,0]"))
            {
                // The first dump is the map panel. Btn_bg2 picks map 2, and after 3 s the menu
                // shows its name while its scene is loaded behind it.
                string output = game.Play("click Btn_Close", "click Btn_Map", "ui", "click Btn_bg2", "click Btn_Close", "wait 3", "ui", "world");
                foreach (string label in new[] { "Best Score：120", "Best Score：55", "Skins unlocked(1/2)", "Classic mode wins(0/2)" })
                    Assert.Contains("Lab_unlock: " + label, Ui(output, 0));
                Assert.Contains("Lab_Map: Jurassic Park", Ui(output, 1));
                Assert.Contains("scene Jurassic", output);
                Assert.Equal(2, (int)game.Saved()["CurMapId"]);
            }
        }

        [Fact]
        public void UnlockNoticesComeOneAfterAnotherPlayItStartsThatMapAndALaterUnlockStillShowsItsNotice()
        {
            // Giving LoignTime as yesterday stops Save from stamping today, so this boot starts a
            // new login day.
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            using (var game = Player("\"PlayGameCount\":2,\"UnlockSkinCount\":2,\"LoignCount\":1,\"LoignTime\":" + yesterday))
            {
                // After the notices, Btn_Unlock plays the newly unlocked map, and the second dump
                // shows the play panel. The match runs for 95 s and Continue leaves the
                // settlement; the fourth dump (k = 3) then holds the later unlock's notice.
                string output = game.Play("ui", "click Btn_Close", "wait 1", "ui", "click Btn_Unlock", "wait 6", "world", "ui", "wait 95", "click Btn_Continue", "wait 5", "ui");
                Assert.All(new[] { 0, 1, 3 }, k => Assert.Contains("<UiUnlockMapPanel>", Ui(output, k))); // the match's third game unlocks map 2
                Assert.Contains("scene Changan", output); // the second notice: map 3
                Assert.Contains("<UiPlayPanel>", Ui(output, 2));
            }
        }

        [Fact]
        public void ALockedMapIsTriedThroughTheAdAndOthersStayShut()
        {
            using (var game = Player(MapTwoOwned + "\"PlayGameCount\":3"))
            {
                // Four locked maps are clicked in a row. Exactly one click gets through and tries
                // that map by ad, and the other three report no button.
                string output = game.Play("click Btn_Close", "click Btn_Map", "click Btn_bg1", "click Btn_bg3", "click Btn_bg4", "click Btn_bg5", "click Btn_Close", "wait 3", "world");
                // The id of the one map that was tried, taken from its "clicked Btn_bgN" line.
                int tried = int.Parse(Regex.Match(output, "clicked Btn_bg(\\d)").Groups[1].Value);
                Assert.Equal(3, Regex.Matches(output, "no button Btn_bg").Count);
                // The array is indexed by map id and gives the scene each tried map loads. For
                // example, tried = 3 expects "scene Changan". Slots 0 and 2 hold maps that are
                // already owned and are never tried here.
                Assert.Contains("scene " + new[] { "", "Haidao", "", "Changan", "Christmas", "Candyworld" }[tried], output);
                Assert.Equal(tried, (int)game.Saved()["tryMapId"]);
            }
        }

        /// <summary>Settings and the level badge, read from the game's objects in this process.</summary>
        [Collection("in-process")]
        public class InProcess : IDisposable
        {
            /// <summary>
            /// xUnit makes a new instance for each test, so each test gets its own save folder,
            /// which Dispose deletes.
            /// </summary>
            private readonly Game game = new Game();

            public void Dispose()
            {
                game.Dispose();
            }

            /// <summary>
            /// Booting again on the same Game restarts the game on the save the previous run left,
            /// which the tests use to check what persists.
            /// </summary>
            private UiMenuPanel Boot()
            {
                game.Boot();
                return PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
            }

            [Fact]
            public void SettingsToggleSoundVibrationAndGraphicsAndTheSavedGraphicsApplyAtStart()
            {
                UiMenuPanel menu = Boot();
                // These clicks open settings and toggle music, sound effects, vibration and
                // graphics, then open the how-to-play panel.
                foreach (string button in new[] { "Setting", "music", "yinxiao", "shake", "huazhi", "panel" }) GameHost.Run("click Btn_" + button);
                UISettingPanel settings = menu.GetChildPanel<UISettingPanel>();
                Assert.True(settings.Obj_Panel.activeSelf); // how to play
                Assert.False(settings.Obj_ckMusic.activeSelf || settings.Obj_yinxiao.activeSelf || settings.Obj_shake.activeSelf || settings.Obj_huazi.activeSelf);
                Assert.False(UnitySingleton<SSoundManager>.Instance.LoopAudioSourc.isPlaying);
                // Turning graphics off removes the scene light's shadows and drops the quality
                // level to 1.
                Assert.Equal(LightShadows.None, SceneMgr.Instance.GetComponentInChildren<Light>().shadows);
                Assert.Equal(1, QualitySettings.GetQualityLevel());
                GameHost.Run("click Btn_Close");
                GameHost.Wait(1);

                // Quality is raised to 5 before rebooting, so the level of 1 seen afterwards
                // proves that boot applies the saved graphics setting.
                QualitySettings.SetQualityLevel(5);
                menu = Boot();
                Assert.Equal(1, QualitySettings.GetQualityLevel());
                Assert.Equal(LightShadows.None, SceneMgr.Instance.GetComponentInChildren<Light>().shadows);
                Assert.False(UnitySingleton<SSoundManager>.Instance.LoopAudioSourc.isPlaying);
                GameHost.Run("click Btn_Setting");
                // Vibration stays off across the restart.
                Assert.False(menu.GetChildPanel<UISettingPanel>().Obj_shake.activeSelf);
            }

            [Fact]
            public void ExpForSeveralLevelsSetsTheBadgeStarsAndExpBarOnTheMenuAndThePlayerHeader()
            {
                Boot();
                // Exp is written before the reboot, and the check after it shows the level worked
                // out from that exp on load.
                HoleDataMgr.UserData.CurExp = 20 + 30 + 40 + 50 + 60 + 80 + 5; // levels 1 to 6, 5 into level 7
                HoleDataMgr.Save();
                UiMenuPanel menu = Boot();
                Assert.Equal(7, HoleDataMgr.UserData.Level);
                Assert.Equal("Gold 1★", PanelRoot.WinPanel.GetChildPanel<UiUpLevelPanel>().LabNextLevel.text);
                // Opens the player header panel by its resource path so its badge can be compared
                // with the menu's.
                GameHost.Run("open UIPlayerInfoPanel UI/UiMenu/SecondPanel/UIPlayerInfoPanel");
                var header = PanelRoot.WinPanel.GetChildPanel<UIPlayerInfoPanel>();
                foreach ((Transform badges, UnityEngine.UI.Image bar) in new[] { (menu.TrBedge, menu.ExpSlider), (header.TrBedge, header.ExpSlider) })
                {
                    // Only the badge group named "3" is active, and inside it only one star child.
                    Assert.Equal(new[] { "3" }, badges.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
                    Assert.Single(badges.Find("3").Cast<Transform>(), t => t.gameObject.activeSelf); // gold, 1 star
                    // The expected 0.05 means level 7 spans 100 exp, of which 5 are held, to three
                    // decimal places.
                    Assert.Equal(0.05f, bar.fillAmount, 3);
                }
            }
        }
    }
}
