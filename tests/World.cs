/*
 * Checks what moves in a match's world, the hole's trail and the camera with its arrows, in two
 * ways. World drives a Game through text commands and reads the text dumps its "world" command
 * prints. WorldInProcess boots the game through Host, places holes by setting their transforms and
 * inspects actors through their components. Its helpers keep one order: Start saves a profile,
 * boots, clicks start and waits six seconds before returning the pool's player. Every Wait fails
 * the test if the host logged an error, and movement is judged by comparing a position before and
 * after half a second.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace BlackHole.Tests
{
    using Host = BlackHole.Host.Host;

    /// <summary>The world of a match as the player sees it: what moves, the trail, the camera and its arrows.</summary>
    public class World
    {
        [Fact]
        public void CarsPeopleDinosaursAndShipsMoveOnTheirPathsWhileArrowsPointAtOffScreenHoles()
        {
            using (var game = new Game())
            {
                // Splitting on "> world" and skipping the first piece leaves one text per "world"
                // command: worlds[0] taken at 6 s and worlds[1] two seconds later.
                string[] worlds = Regex.Split(game.Play("click Btn_Start", "wait 6", "world", "wait 2", "world"), "> world").Skip(1).ToArray();
                foreach (string mover in new[] { "car 2013_", "car 3004_", "person 1005_Person", "dinosaur 8001_Dino0", "dinosaur 8001_Dino1", "ship 8002_Ship0", "ship 8002_Ship1" })
                {
                    // A mover's whole line must differ between the two snapshots; a mover absent
                    // from both gives two empty strings, which fails this assertion.
                    Assert.NotEqual(Line(worlds[0], mover), Line(worlds[1], mover));
                }
                Assert.Matches("car 2013_\\d+ at [-\\d.,]+ moving", worlds[1]);
                Assert.Matches("ship 8002_Ship0 at [-\\d.,]+ moving", worlds[1]);
                // The trailing \b keeps a count such as 12 from passing on its first digit, so
                // only one to six arrows match.
                Assert.Matches("camera at .*, trail dots \\d+, arrows [1-6]\\b", worlds[1]);
            }
        }

        [Fact]
        public void ATrailSkinLeavesAFadingTrailBehindThePlayersHole()
        {
            using (var game = new Game())
            {
                // The profile owns skin 23 and selects it, in GameModel 3, which Start's note
                // calls single mode.
                game.Save("{\"CurSkin\":23,\"SkinList\":[0,23],\"GameModel\":3}");
                string world = game.Play("click Btn_Start", "wait 6", "touch 0 200", "wait 2", "world");
                Assert.Contains("skin 23", world);
                // The captured digits must parse as a number, so a dump without "trail dots" makes
                // int.Parse throw.
                Assert.True(int.Parse(Regex.Match(world, "trail dots (\\d+)").Groups[1].Value) > 10);
            }
        }

        private static string Line(string world, string start)
        {
            // The prefix is used as pattern text, and Multiline lets ^ and $ bound each line. The
            // first line starting with it is returned, or "" if none does.
            return Regex.Match(world, "^" + start + ".*$", RegexOptions.Multiline).Value;
        }
    }

    /// <summary>The rules the moving things and the camera rest on, played in-process with the holes placed by hand.</summary>
    [Collection("in-process")]
    public class WorldInProcess
    {
        // a first game, single mode (no robots) unless the save says otherwise; the match is on after 6 s
        private static Player Start(string json = "{\"GameModel\":3}")
        {
            new Game().Save(json).Boot();
            // Waiting zero seconds still runs the error check, so a fault during boot fails before
            // the click is sent.
            Wait(0);
            Host.Run("click Btn_Start");
            Wait(6);
            return PlayerPool.Player;
        }

        private static void Wait(float seconds)
        {
            Host.Wait(seconds);
            Assert.Equal("", Host.Errors());
        }

        private static T Find<T>(string name) where T : Component
        {
            // First throws when no component's name starts with the prefix; among several matches,
            // the one returned follows FindObjectsOfType's order.
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name.StartsWith(name));
        }

        private static bool Moves(Component mover)
        {
            Vector3 before = mover.transform.position;
            Wait(0.5f);
            // Unity's vector inequality is approximate, so a drift below its tolerance counts as
            // standing still.
            return mover.transform.position != before;
        }

        [Fact]
        public void CarsStopForAHoleOfLevelTwoAndForTheCarAheadThenGoOnAndAreSwallowedForTheirScore()
        {
            Player player = Start();
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnimTrailPlayer>()); // skin 0 has no trail
            CarActor car = Find<CarActor>("2013_"), next = Find<CarActor>("3004_");

            player.transform.position = car.transform.position - car.transform.right * 1.5f;
            Assert.True(Moves(car)); // a level 1 hole touching the car
            player.SetHole(2);
            // At level two and 2.2 units away the car must halt; the extra half second lets it
            // brake before Moves samples it.
            player.transform.position = car.transform.position - car.transform.right * 2.2f;
            Wait(0.5f);
            Assert.False(Moves(car));

            Wait(20);
            Assert.False(Moves(next));
            // After 20 s the following car has closed up and stands 6 to 8.2 units from the
            // stopped one.
            Assert.InRange(Vector3.Distance(car.transform.position, next.transform.position), 6f, 8.2f); // its head sensor reaches the car ahead

            // Moving the hole far off at (60, 0, 60) clears the road so both cars drive on.
            player.transform.position = new Vector3(60, 0, 60);
            Wait(1);
            Assert.True(Moves(car));
            Assert.True(Moves(next));

            player.transform.position = car.transform.position;
            Wait(3);
            Assert.False(car.gameObject.activeSelf); // fallen below the ground; the garbage volume keeps what it does not list
            Assert.Equal(2, player.Score);
            Assert.Equal(1, player.BaseInfo.CarCount);
        }

        [Fact]
        public void APersonSwallowedDropsIsRemovedBelowTheGroundScoredAndSpawnedAgain()
        {
            Player player = Start();
            PersonActor person = UnityEngine.Object.FindObjectOfType<PersonActor>();
            Assert.Equal("Walk", person.GetComponent<Animator>().CurrentState);
            Assert.True(Moves(person));

            player.transform.position = person.transform.position;
            Wait(0.2f);
            Assert.Equal("Drop", person.GetComponent<Animator>().CurrentState);
            player.transform.position = new Vector3(60, 0, 60);
            Wait(2);
            // Unity's overloaded == reports a destroyed object as null, so this shows the person
            // was destroyed.
            Assert.True(person == null);
            Assert.Equal(1, player.BaseInfo.PeopleCount);
            Assert.Equal(1, player.Score);
            Wait(3);
            person = UnityEngine.Object.FindObjectOfType<PersonActor>();
            // The newly found person is a clone of the 1005_Person prefab, spawned three seconds
            // later.
            Assert.Equal("1005_Person(Clone)", person.name);
            Assert.True(Moves(person));
        }

        [Fact]
        public void DinosaursStopBehindAnotherAndDinosaursAndShipsComeBackAfterBeingSwallowedAndAreSwallowedAgain()
        {
            Player player = Start();
            DinosaurTrigger fast = Find<DinosaurTrigger>("8001_Dino0"), slow = Find<DinosaurTrigger>("8001_Dino1");
            ShipTrigger ship = Find<ShipTrigger>("8002_Ship0");
            bool stopped = false, started = false;
            // About four seconds of samples at 0.1 s. stopped latches on the first stand, and
            // started only counts movement seen after that stop.
            for (int i = 0; i < 40; i++, Wait(0.1f))
            {
                stopped |= !fast.isMoving && fast.GetComponent<Animator>().CurrentState == "stand";
                started |= stopped && fast.isMoving && fast.GetComponent<Animator>().CurrentState == "move";
            }
            Assert.True(stopped && started);

            player.SetHole(5);
            player.AddScore(player.UpLevelExp); // a first level-up: its "hole up" text ends hidden
            Wait(1f);
            // The argument is computed before the call, so the score lands one short of the
            // threshold: with UpLevelExp 20 and Score 3 this adds 16, leaving 19.
            player.AddScore(player.UpLevelExp - player.Score - 1); // the slow dinosaur's swallow gives the next
            int score = player.Score;
            player.transform.position = slow.transform.position;
            Wait(2.5f);
            Assert.False(slow.gameObject.activeSelf);
            // Five from SetHole, one from the first level-up, one from the dinosaur's swallow.
            Assert.Equal(7, player.HoleLevel);
            Assert.True(player.Score >= score + 15);
            player.transform.position = ship.transform.position;
            Wait(2.5f);
            Assert.False(ship.gameObject.activeSelf);
            player.transform.position = new Vector3(60, 0, 60);
            Wait(1.5f);
            Assert.True(ship.gameObject.activeSelf && Moves(ship));
            Assert.True(slow.gameObject.activeSelf && slow.isMoving && Moves(slow));
            // At least 35 in all, so the ship adds at least 20 on top of the dinosaur's 15.
            Assert.True(player.Score >= score + 35);
            player.transform.position = ship.transform.position; // what came back is swallowed again
            Wait(2.5f);
            Assert.False(ship.gameObject.activeSelf);
            player.transform.position = slow.transform.position;
            Wait(2.5f);
            Assert.False(slow.gameObject.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsAndRisesWithTheHoleGreysOnItsDeathAndArrowsShowOnlyLiveOffScreenHoles()
        {
            // An empty profile leaves GameModel unset, so the match has robots, which this test
            // needs.
            Player player = Start("{}");
            FollowCamera camera = SceneMgr.Instance.FollowCamera;
            CameraBehaviour arrows = player.GetComponentInChildren<CameraBehaviour>();
            Assert.Equal(player.transform, arrows.transform.parent);
            PlayerPool.StopAllHole();
            player.transform.position = Vector3.zero;
            float low = camera.transform.position.y;
            player.SetHole(4);
            Wait(2);
            Assert.True(camera.transform.position.y > low);
            Assert.InRange(camera.transform.position.x - player.transform.position.x, -0.5f, 0.5f);

            Robot robot = UnityEngine.Object.FindObjectsOfType<Robot>().First();
            robot.transform.position = player.transform.position + new Vector3(300, 0, 0);
            Wait(0.1f);
            // Single picks the one arrow tinted with the robot's skin colour and throws if there
            // is none or more than one.
            var arrow = UiRootArrows().Single(a => a.GetComponent<UnityEngine.UI.Image>().color == robot.SkinColor);
            Assert.True(arrow.activeSelf);
            // 300 units to the right puts the robot off screen, and its arrow is anchored at x
            // 360.
            Assert.Equal(new Vector3(360, 0, 0), arrow.GetComponent<RectTransform>().anchoredPosition3D); // the right edge, pointing right
            robot.transform.position = player.transform.position + new Vector3(0, 0, 5);
            Wait(0.1f);
            // Five units away along z the robot is on screen again, so its arrow is hidden.
            Assert.False(arrow.activeSelf);

            robot.SetHole(10);
            robot.transform.position = player.transform.position;
            Wait(0.5f);
            // A level-10 robot placed on the player kills it and greys the camera.
            Assert.True(player.IsDead && camera.IsGrey);
            Assert.Equal(1, robot.BaseInfo.KillCount); // counted although the smaller hole's update found the overlap
            robot.transform.position = new Vector3(-100, 0, -100);
            Wait(5);
            // Five seconds after the robot leaves, the player is alive again and the grey is
            // lifted.
            Assert.False(player.IsDead || camera.IsGrey);
        }

        private static GameObject[] UiRootArrows()
        {
            // Only direct children of the canvas named "Arrow(Clone)" are gathered; arrows nested
            // deeper are not seen.
            return SoulEngine.UiRoot.uiRoot.UiCanvas.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == "Arrow(Clone)").ToArray();
        }
    }
}
