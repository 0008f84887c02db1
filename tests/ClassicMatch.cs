/*
 * Plays a classic match end to end through Game.Play text commands and checks the menu, the world
 * dumps and the settlement. The Match script starts a match, steers in a widening spiral, takes
 * the speed-up and lets the timer run out, ending with a ui dump of the settlement; Left and
 * Game.Score read numbers back out of world dumps. Each test uses its own Game, and a save edited
 * with Game.Save shows on the next Play.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace BlackHole.Tests
{
    /// <summary>The start, a classic match and its settlement, played through the host.</summary>
    public class ClassicMatch
    {
        // start, steer the hole along a widening spiral, take the first game's speed-up guide at 35 s, let the 90 s timer run out
        private static readonly string[] Match =
        {
            "click Btn_Start", "wait 6", "world", "touch 200 0", "wait 2", "touch 0 -200", "wait 2", "touch -200 0", "wait 4",
            "touch 0 200", "wait 4", "touch 200 0", "wait 6", "touch 0 -200", "wait 6", "touch -200 0", "wait 8", "touch 0 200", "wait 8",
            "world", "release", "wait 20", "click Btn_SpeedUp", "wait 40", "ui",
        };

        [Fact]
        public void StartShowsTheMenuFromTheSaveFile()
        {
            using (var game = new Game())
            {
                string menu = game.Play("ui");
                Assert.Contains("<UiMenuPanel>", menu);
                Assert.Contains("Lab_Coin: 0", menu);
                Assert.Contains("[Btn_Start]", menu);

                // Editing the saved JSON between runs must change what the next run's menu shows.
                var save = game.Saved();
                Assert.Equal(1, (int)save["Level"]);
                save["CurCoin"] = 120;
                game.Save(save.ToJsonString());

                Assert.Contains("Lab_Coin: 120", game.Play("ui"));
            }
        }

        [Fact]
        public void ClassicMatchSwallowsBuildingsAndEndsInARankedSettlement()
        {
            using (var game = new Game())
            {
                string output = game.Play(Match);
                // Splitting on "> world" and skipping the text before the first dump gives
                // worlds[0], six seconds in, and worlds[1], after the spiral.
                string[] worlds = Regex.Split(output, "> world").Skip(1).ToArray();
                Assert.Contains("scene City", worlds[0]);
                // Seven hole lines in the first dump, one of them the player's.
                Assert.Equal(7, Regex.Matches(worlds[0], "^hole ", RegexOptions.Multiline).Count);
                Assert.True(Game.Score(worlds[1], "Player") > 0);
                // Fewer buildings must remain after the spiral than at the start, and some robot
                // must have reached a level from 2 to 19.
                Assert.True(Left(worlds[1]) < Left(worlds[0]));
                Assert.Matches("hole Robot:\\d \"[^\"]+\" level ([2-9]|1\\d)", worlds[1]);

                string settlement = Game.After(output, "ui");
                Assert.Contains("<UiSettlementPanel>", settlement);
                // Seven LabScore rows in the settlement, already ordered highest first.
                int[] board = Regex.Matches(settlement, "LabScore: (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
                Assert.Equal(7, board.Length);
                Assert.Equal(board.OrderByDescending(s => s), board);
            }
        }

        [Fact]
        public void SettlementRewardIsAddedToTheCoinsAndKept()
        {
            using (var game = new Game())
            {
                string output = game.Play(Match.Concat(new[] { "wait 5", "click Btn_Continue", "wait 5", "click Btn_Close", "wait 1", "ui" }).ToArray());
                // Lab_Glod is the label as the game names it; its +N is the reward, which must
                // then equal the whole coin count since the run began at 0.
                int reward = int.Parse(Regex.Match(output, "Lab_Glod: \\+(\\d+)").Groups[1].Value);
                Assert.True(reward > 0);
                string menu = Game.After(output, "ui");
                Assert.Contains("<UiMenuPanel>", menu);
                Assert.Contains("Lab_Coin: " + reward, menu);

                Assert.Contains("Lab_Coin: " + reward, game.Play("ui"));
            }
        }

        /// <summary>
        /// Reads N from "buildings N of" in a world dump; a dump without it gives an empty group
        /// and int.Parse throws.
        /// </summary>
        private static int Left(string world)
        {
            return int.Parse(Regex.Match(world, "buildings (\\d+) of").Groups[1].Value);
        }
    }
}
