/*
 * Tests of the match simulation on the built match scene with the squad loaded from
 * data/my_team.xml. The constructor resets the engine host, seeds Unity's random generator and
 * loads the squad, so every test starts from the same data and the same random draws. Scene builds
 * the match and runs the two-second pre-match countdown, optionally broadcasting GAME_STARTED;
 * RunUntil advances fixed steps until a condition holds or time runs out. Tests then force
 * positions, owners or states, broadcast Messenger events and check the MatchManager state
 * sequence, keeper and player states, positions, stadium layout, logo timing and how squad data
 * turns into player values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using State = Mivarel.MatchManager.GamePlayState;
using KeeperState = Mivarel.GoalKeeper.GoalKeeper_State;

namespace Mivarel.Tests
{
    /// <summary>The match on the example's match scene and squad (example/data/my_team.xml).</summary>
    public class MatchTests
    {
        public MatchTests()
        {
            EngineHost.Reset();
            // Seed 3 makes the random parts of the match, such as the opponents' strengths, repeat
            // from run to run, so exact state sequences and positions can be asserted.
            UnityEngine.Random.InitState(3);
            // The XML is read from the test output directory under data, so the file must be
            // copied there with the build.
            Globals.squadPlayerDetails = (SquadPlayerDetails)XMLUtility.ObjectFromXML(
                File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "my_team.xml")), typeof(SquadPlayerDetails));
        }

        /// <summary>
        /// Collects every object with the tag as a FootballPlayer; tests index it, so they rely on
        /// the order being stable within a run.
        /// </summary>
        static FootballPlayer[] Team(string tag) => GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<FootballPlayer>()).ToArray();

        /// <summary>
        /// Passes when the two points are within 0.001 of each other; the message prints both so a
        /// failure shows which axis differs.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected.x},{expected.y},{expected.z} != {actual.x},{actual.y},{actual.z}");

        /// <summary>The scene after the pre-match countdown (squads set, kick-off pair placed), started if asked.</summary>
        static MatchScene Scene(bool start)
        {
            MatchScene scene = MatchScene.Build();
            // Two seconds of game time cover the countdown in which squads are set and the
            // kick-off pair placed.
            EngineHost.RunFor(2f);
            if (start)
                Messenger.Broadcast(Events.GAME_STARTED);
            return scene;
        }

        /// <summary>Steps at most <paramref name="seconds"/> of game time until the condition holds.</summary>
        static bool RunUntil(System.Func<bool> condition, float seconds)
        {
            // The condition is tested before every step, so nothing is stepped if it already
            // holds; the step count is seconds / deltaTime, e.g. 1.5 s at a 0.02 s step allows at
            // most 75 steps.
            for (int i = 0; i < seconds / EngineHost.deltaTime && !condition(); i++)
                EngineHost.Step();
            // Re-checking here reports whether the condition held after the last step rather than
            // whether the loop hit its limit.
            return condition();
        }

        /// <summary>The match states passed through until play goes on.</summary>
        static List<State> StatesUntilPlaying(MatchManager manager)
        {
            // Starts with the current state and appends a state only when it differs from the last
            // entry, so repeats collapse; a state lasting less than one step can be missed.
            var states = new List<State> { manager.state };
            Assert.True(RunUntil(() =>
            {
                if (manager.state != states[^1]) states.Add(manager.state);
                return manager.state == State.PLAYING;
            }, 15f));
            return states;
        }

        [Fact]
        public void KickOffAndOpenPlay()
        {
            MatchScene scene = Scene(false);
            MatchManager manager = scene.manager;
            Assert.Equal(State.WAITING_FOR_START_GAME, manager.state);

            FootballPlayer[] home = Team("HomeTeam"), ai = Team("OpponentTeam");
            // Home outfield players must match the squad entries marked playing and not GK, in the
            // same order.
            var outfield = Globals.squadPlayerDetails.allSquadPlayer.Where(p => p.isPlaying == "true" && p.positionPlayer != "GK").ToList();
            Assert.Equal(outfield.Select(p => p.jerseyNumber), home.Select(p => p.jersyNumber.text));
            Assert.Equal("1", scene.homeKeeper.jersyNumber.text);
            Assert.Equal("G", scene.oppKeeper.jersyNumber.text);
            // Each side starts in its own half: home at x ≤ 0, opponents at x ≥ 0.
            Assert.All(home, p => Assert.True(p.initialMyHalfPos.x <= 0f));
            Assert.All(ai, p =>
            {
                Assert.Equal("Player " + p.jersyNumber.text, p.playerName);
                Assert.True(p.initialMyHalfPos.x >= 0f);
                // Opponent strengths come from the seeded random draws and must lie in 0.83 to
                // 1.07.
                Assert.InRange(p.Strong, 0.83f, 1.07f);
            });
            Assert.Equal(1, ai.Count(p => p.playerPosition == EPlayerPositions.ST));
            // Every kick-off spot must be held by a home player flagged as a start player and
            // standing exactly on it.
            Assert.All(manager.kickOffStartPos, t => Assert.Contains(home, p => p.isStartPos && p.transform.position == t.position));

            Messenger.Broadcast(Events.GAME_STARTED);
            Assert.Equal(State.PLAYING, manager.state);
            Assert.True(RunUntil(() => scene.ball.owner != null, 10f));
            GameObject owner = scene.ball.owner;
            Assert.NotNull(manager.lastTouched);
            // After one more step the same player still owns the ball, which sits 1.2 units along
            // his forward direction at ball height.
            EngineHost.Step(); // carried at the owner's feet
            Assert.Same(owner, scene.ball.owner);
            Vector3 feet = owner.transform.position + owner.transform.forward * 1.2f;
            Near(new Vector3(feet.x, MatchScene.BallRadius, feet.z), scene.ball.transform.position);

            // Time up must finish the match and move every outfield player to GAME_FINISHED.
            Messenger.Broadcast(Events.GAME_TIME_UP);
            Assert.Equal(State.GAME_FINISHED, manager.state);
            Assert.All(home.Concat(ai), p => Assert.Equal(FootballPlayer.Player_State.GAME_FINISHED, p.state));
        }

        [Fact]
        public void TacticsChangeSetsHomeStrength()
        {
            Scene(true);
            FootballPlayer home = Team("HomeTeam")[0], ai = Team("OpponentTeam")[0];
            float aiStrong = ai.Strong;

            // Attacking raises home strength to 1.25 times initial endurance and Balanced restores
            // it; the opponents keep their value, compared to 4 decimals.
            Messenger.Broadcast(Events.GAME_HOME_TEAM_TACTICS_UPDATE, Tactics.Attacking);
            Assert.Equal(home.initialEndurance * 1.25f, home.Strong, 4);
            Messenger.Broadcast(Events.GAME_HOME_TEAM_TACTICS_UPDATE, Tactics.Balanced);
            Assert.Equal(home.initialEndurance, home.Strong, 4);
            Assert.Equal(aiStrong, ai.Strong);
        }

        [Theory]
        [InlineData("HomeTeam", "OpponentTeam")]
        [InlineData("GoalKeeper_Oponent", "HomeTeam")]
        public void BallOverSideLineGivesFreeKickToOtherTeam(string lastTouchedTag, string kickerTag)
        {
            MatchScene scene = Scene(true);
            MatchManager manager = scene.manager;
            manager.lastTouched = GameObject.FindGameObjectWithTag(lastTouchedTag);
            // z 40.5 is past the side line; the free-kick spot is brought in to z 38 at the same
            // x.
            scene.ball.transform.position = new Vector3(10f, MatchScene.BallRadius, 40.5f);
            EngineHost.Step();
            Assert.Equal(State.BALL_OUT_OF_GROUND, manager.state);
            Assert.Equal(38f, manager.postionForKick.z);
            // Every player's free-kick position keeps more than 14.9 units, in x and z, from the
            // spot at (10, 38).
            Assert.All(Team("HomeTeam").Concat(Team("OpponentTeam")), p =>
                Assert.True(new Vector2(p.freekickPos.x - 10f, p.freekickPos.z - 38f).magnitude > 14.9f));

            Assert.True(RunUntil(() => manager.state == State.TAKE_FREE_KICK, 6f));
            GameObject kicker = manager.candidateToTakeKick;
            // The kick goes to the side that did not touch last: a home touch gives it to the
            // opponents, and the opponent keeper's touch gives it to the home team.
            Assert.Equal(kickerTag, kicker.tag);
            Near(new Vector3(10f, 0f, 38f), Vector3.Scale(kicker.transform.position, new Vector3(1f, 0f, 1f)));
            // The states start at TAKE_FREE_KICK because RunUntil just stopped there; afterwards
            // the ball must be free and moving faster than 5.
            Assert.Equal(new List<State> { State.TAKE_FREE_KICK, State.COMPLETED_FREE_KICK, State.PLAYING }, StatesUntilPlaying(manager));
            Assert.False(scene.ball.GetComponent<Rigidbody>().isKinematic);
            Assert.True(scene.ball.GetComponent<Rigidbody>().velocity.magnitude > 5f);
        }

        [Theory]
        [InlineData("OpponentTeam", true)]
        [InlineData("HomeTeam", false)]
        public void BallOverGoalLineGivesCornerOrKeepersBall(string lastTouchedTag, bool corner)
        {
            MatchScene scene = Scene(true);
            MatchManager manager = scene.manager;
            manager.lastTouched = GameObject.FindGameObjectWithTag(lastTouchedTag);
            // x 60.2 is past the goal line on the opponents' side; both cases first enter CORNER
            // with the opponent keeper active, and only the later states differ.
            scene.ball.transform.position = new Vector3(60.2f, MatchScene.BallRadius, 10f);
            EngineHost.Step();
            Assert.Equal(State.CORNER, manager.state);
            Assert.Same(scene.oppKeeper.gameObject, manager.goalKeeper_CurrentlyActive);

            List<State> states = StatesUntilPlaying(manager);
            if (corner)
            {
                Assert.Equal(new List<State> { State.CORNER, State.CORNER_POSITIONING, State.CORNER_POINTING, State.CORNER_STEP_BACK,
                    State.CORNER_KICK, State.CORNER_TAKEN_OUT, State.PLAYING }, states);
                Assert.Equal("HomeTeam", manager.candidateToTakeKick.tag);
                // The corner is taken from the corner source at (59, ball height, 39).
                Near(new Vector3(59f, MatchScene.BallRadius, 39f), manager.cornerSource.position);
            }
            else
            {
                Assert.Equal(new List<State> { State.CORNER, State.SAVE_GOAL, State.KEEPER_WAIT_TO_COLLECT, State.COLLECT_BALL_BY_KEEPER,
                    State.KICK_BALL_BY_KEEPER, State.PLAYING }, states);
                // After kicking the ball away the keeper ends heading back to his origin.
                Assert.Equal(KeeperState.GO_ORIGIN, scene.oppKeeper.state);
            }
            Assert.True(scene.ball.GetComponent<Rigidbody>().velocity.magnitude > 5f);
        }

        [Theory]
        [InlineData(-40f, 0f, 5f, 30f, KeeperState.JUMP_LEFT)]
        [InlineData(-40f, -16f, 4f, 30f, KeeperState.JUMP_RIGHT)] // across the goal from his right
        [InlineData(-49f, 2.5f, 5f, 4f, KeeperState.RESTING)] // too slow
        [InlineData(-40f, 0f, -5f, 30f, KeeperState.RESTING)] // towards the keeper's right
        public void KeeperJumpsOnFastBallTowardsGoal(float fromX, float fromZ, float toZ, float speed, KeeperState jump)
        {
            MatchScene scene = Scene(false);
            GoalKeeper keeper = scene.homeKeeper;
            var from = new Vector3(fromX, MatchScene.BallRadius, fromZ);
            scene.ball.transform.position = from;
            // The ball is aimed at (-54, ball height, toZ) at the given speed; the cases differ
            // only in start, aim and speed.
            scene.ball.GetComponent<Rigidbody>().velocity = (new Vector3(-54f, MatchScene.BallRadius, toZ) - from).normalized * speed;

            // Up to 4 s for either jump; a jump must occur exactly when the case expects one.
            bool jumped = RunUntil(() => keeper.state == KeeperState.JUMP_LEFT || keeper.state == KeeperState.JUMP_RIGHT, 4f);
            Assert.Equal(jump != KeeperState.RESTING, jumped);
            if (!jumped)
                return;
            Assert.Equal(jump, keeper.state);
            scene.ball.GetComponent<Rigidbody>().velocity = Vector3.zero; // no second jump
            Vector3 start = keeper.transform.position;
            EngineHost.RunFor(0.6f);
            // Movement along the keeper's right over 0.6 s: a left jump must move more than 1 unit
            // to his left, a right jump more than 1 to his right.
            float sideways = Vector3.Dot(keeper.transform.position - start, keeper.transform.right);
            Assert.True(jump == KeeperState.JUMP_LEFT ? sideways < -1f : sideways > 1f);
            EngineHost.RunFor(0.5f);
            // About 1.1 s after the jump started the keeper is in STOLE_BALL.
            Assert.Equal(KeeperState.STOLE_BALL, keeper.state);
        }

        [Fact]
        public void KeeperGoesBackOnLeavingAreaAndCatchStartsSaveGoal()
        {
            MatchScene scene = Scene(true);
            GoalKeeper keeper = scene.homeKeeper;
            // Forcing STOLE_BALL sends the keeper after the ball; within 5 s he must switch to
            // GO_ORIGIN while still at x > -44, then reach RESTING within 0.2 of his starting x.
            keeper.state = KeeperState.STOLE_BALL; // runs after the ball, out of his area
            Assert.True(RunUntil(() => keeper.state == KeeperState.GO_ORIGIN, 5f));
            Assert.True(keeper.transform.position.x > -44f);
            Assert.True(RunUntil(() => keeper.state == KeeperState.RESTING, 5f));
            Assert.InRange(keeper.transform.position.x - keeper.initial_Position.x, -0.2f, 0.2f);

            scene.ball.owner = null;
            scene.ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // A loose, still ball 1.5 units in front of the keeper and one unit lower, so his
            // STOLE_BALL pass reaches it at once.
            scene.ball.transform.position = keeper.transform.position + keeper.transform.forward * 1.5f + Vector3.down;
            keeper.state = KeeperState.STOLE_BALL;
            // Within one second the catch must take the match out of PLAYING into SAVE_GOAL, with
            // this keeper and his save position handed to the manager.
            Assert.True(RunUntil(() => scene.manager.state != State.PLAYING, 1f));
            Assert.Equal(State.SAVE_GOAL, scene.manager.state);
            Assert.Same(keeper.gameObject, scene.manager.goalKeeper_CurrentlyActive);
            Assert.Same(keeper.saveGoalPos, scene.manager.saveGoalPos);
        }

        [Fact]
        public void StadiumIsACircleOfSlicesAndPlayerCameraActivates()
        {
            StadiumCreater stadium = MatchScene.Build().stadium;
            EngineHost.Step();
            // Only instantiated copies carry "(Clone)" in their names, so the template slice is
            // left out of the count.
            GameObject[] slices = GameObject.FindGameObjectsWithTag("StadiumSlice").Where(g => g.name.EndsWith("(Clone)")).ToArray();
            Assert.Equal(20, slices.Length);
            Assert.All(slices, g => Assert.Equal(95f, new Vector2(g.transform.position.x, g.transform.position.z).magnitude, 3));
            // Twenty slices on a circle of radius 95 are 18° apart; the second slice sits at 18°
            // measured towards negative z.
            Near(new Vector3(95f * Mathf.Cos(18f * Mathf.Deg2Rad), 0f, -95f * Mathf.Sin(18f * Mathf.Deg2Rad)), slices[1].transform.position);
            Assert.False(stadium.playerCam.activeSelf);

            // Activating the player camera also moves the play area and grass to layer 9; the
            // cloud effect is on at 0.9 s and off by 1.1 s.
            stadium.ActivatePlayerCamera();
            Assert.True(stadium.playerCam.activeSelf);
            Assert.Equal(9, stadium.playArea.layer);
            Assert.Equal(9, stadium.grassField.layer);
            EngineHost.RunFor(0.9f);
            Assert.True(stadium.cloudEffect);
            EngineHost.RunFor(0.2f);
            Assert.False(stadium.cloudEffect);
        }

        [Fact]
        public void GoalLogoFadesAfterTwoSecondsAndResetsAfterTwoMore()
        {
            var logo = TestScene.Make<LogoAnimation>("GoalLogo", l => l.gameObject.AddComponent<Animator>());
            // The Animator records each trigger set, so an empty list means no trigger was fired.
            List<string> triggers = logo.GetComponent<Animator>().triggers;
            // Without doNeedToFade the call fires nothing even after 3 s.
            logo.GoalAnimDone();
            EngineHost.RunFor(3f);
            Assert.Empty(triggers); // not asked to fade

            logo.doNeedToFade = true;
            logo.GoalAnimDone();
            // With the flag set, Fade fires between 1.9 s and 2.1 s, and the flag stays set until
            // about two seconds later.
            EngineHost.RunFor(1.9f);
            Assert.Empty(triggers);
            EngineHost.RunFor(0.2f);
            Assert.Equal(new[] { "Fade" }, triggers);
            Assert.True(logo.doNeedToFade);
            EngineHost.RunFor(2f);
            Assert.False(logo.doNeedToFade);
        }

        /// <summary>
        /// A standalone player with a jersey text and an optional manager, enough for SetPlayerData
        /// and GetTargetPosition without a full scene.
        /// </summary>
        static FootballPlayer LonePlayer(MatchManager manager = null) =>
            TestScene.Make<FootballPlayer>("Player", p =>
            {
                p.matchManager = manager;
                p.jersyNumber = TestScene.Child(p.transform, "JerseyNumber").AddComponent<TextMeshPro>();
            });

        [Theory]
        [InlineData("Sunil Das", "DC", "DF", -38, 10, "90", "S. Das", 0.95f, -36.889f, 7.595f, -40f, -12f)]
        [InlineData("Imran", "ST", "MF", 39, 0, "80", "Imran", 0.8f, -8.716f, 0f, 2f, 40f)] // out of role; near the centre: pushed out to 10
        [InlineData("Dev Rao", "DL", "ST", -28, 27, "60", "D. Rao", 0.6f, -32.444f, 20.506f, -35f, -5f)]
        public void SquadPlayerDataSetsNameStrengthAndPositions(string name, string position, string role, int x, int y, string endurance,
            string shownName, float strong, float halfX, float halfZ, float minPos, float maxPos)
        {
            FootballPlayer player = LonePlayer();
            player.SetPlayerData(new SquadPlayer { knownName = name, jerseyNumber = "7", endurance = endurance, actualRole = role, positionPlayer = position, x = x, y = y });

            Assert.Equal(shownName, player.playerName);
            Assert.Equal("7", player.jersyNumber.text);
            Assert.Equal(strong, player.Strong, 4);
            Near(new Vector3(halfX, 1.5f, halfZ), player.initialMyHalfPos);
            // The player is placed at his own-half position as soon as the data is set.
            Near(player.initialMyHalfPos, player.transform.position);
            Near(new Vector3(x * 80f / 90f, 1.5f, y * 60f / 79f), player.initialPosition);
            Assert.Equal(minPos, player.minPos, 3);
            Assert.Equal(maxPos, player.maxPos, 3);
        }

        [Fact]
        public void CarrierWithNoTeammateLevelKeepsTheBallWhenPassTimerRunsOut()
        {
            MatchScene scene = Scene(true);
            FootballPlayer carrier = Team("HomeTeam")[0];
            foreach (FootballPlayer p in Team("HomeTeam").Concat(Team("OpponentTeam")))
            {
                // Everyone else is frozen well ahead, home players at x 10 and opponents at x 30,
                // so no teammate is level with the carrier.
                p.state = FootballPlayer.Player_State.WAIT_FOR_FREE_KICK; // stands still, far ahead of the carrier
                p.transform.position = new Vector3(p.CompareTag("HomeTeam") ? 10f : 30f, 1.5f, p.transform.position.z);
            }
            carrier.transform.position = new Vector3(-30f, 1.5f, 0f);
            // A 90° turn about y points the carrier along +x, towards the frozen players.
            carrier.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            scene.ball.owner = carrier.gameObject;
            carrier.state = FootballPlayer.Player_State.HOME_TEAM_CONTROLLING;

            // No pass may start within 1.5 s, and the carrier must still own the ball.
            Assert.False(RunUntil(() => carrier.state == FootballPlayer.Player_State.PASSING, 1.5f)); // the pass timer (1 s) runs out
            Assert.Same(carrier.gameObject, scene.ball.owner);
        }

        [Theory]
        [InlineData(60f, 0f, 30f, 40f, 28.1f, 28.1f)]
        [InlineData(-60f, 38f, -10f, 0f, 35f, 35f)] // clamped to the side
        [InlineData(0f, -35f, 10f, 20f, 13.1f, 18.1f)]
        public void TargetPositionFollowsTheBall(float ballX, float ballZ, float minX, float maxX, float minZ, float maxZ)
        {
            var ball = TestScene.Make<FootBall>("Ball");
            FootballPlayer player = LonePlayer(TestScene.Make<MatchManager>("MatchManager", m => m.footBall = ball));
            player.SetPlayerData(new SquadPlayer { knownName = "A. Wing", endurance = "80", actualRole = "ST", positionPlayer = "AML", x = 28, y = 37 });
            ball.transform.position = new Vector3(ballX, MatchScene.BallRadius, ballZ);
            // Twenty calls check that every result stays inside the case's box, z with 0.01 of
            // slack, at height 1.5.
            for (int i = 0; i < 20; i++)
            {
                Vector3 target = player.GetTargetPosition();
                Assert.InRange(target.x, minX, maxX);
                Assert.InRange(target.z, minZ - 0.01f, maxZ + 0.01f);
                Assert.Equal(1.5f, target.y);
            }
        }

        [Theory]
        [InlineData("Corner_Oponent", "GoalKeeper_Oponent", "HomeTeam")]
        [InlineData("Corner", "GoalKeeper", "OpponentTeam")]
        [InlineData("Corner", "OpponentTeam", null)]
        public void IsCornerByWhoTouchedLast(string cornerTag, string lastTouchedTag, string kickerTag)
        {
            MatchScene scene = Scene(false);
            MatchManager manager = scene.manager;
            // The manager's corner fields are set by hand, as if the ball had gone out at this
            // corner after the given last touch.
            CornerArea corner = cornerTag == "Corner" ? scene.homeCorner : scene.oppCorner;
            manager.lastTouched = GameObject.FindGameObjectWithTag(lastTouchedTag);
            manager.areaCorner = corner.area;
            manager.backUpAreaCorner = corner.backUpArea;
            manager.cornerSource = corner.upPosition;

            // IsCorner reports a corner in the first two cases; in the third it must refuse and
            // the test ends.
            Assert.Equal(kickerTag != null, corner.IsCorner());
            if (kickerTag == null)
                return;
            FootballPlayer kicker = manager.candidateToTakeKick.GetComponent<FootballPlayer>();
            Assert.Equal(kickerTag, kicker.tag);
            Assert.True(kicker.isCornerKicker);
            // The chosen kicker is flagged as corner kicker and lined up with the corner's up
            // position on x.
            Assert.Equal(corner.upPosition.position.x, kicker.cornerPos.x);
            // behind the penalty area wait the kicking team's defenders and the other team's forwards; all others in it
            Bounds area = corner.area.GetComponent<BoxCollider>().bounds, backUp = corner.backUpArea.GetComponent<BoxCollider>().bounds;
            Assert.All(Team("HomeTeam").Concat(Team("OpponentTeam")).Where(p => p != kicker), p =>
                Inside((p.tag == kickerTag ? p.playerPosition <= EPlayerPositions.DMC : p.playerPosition >= EPlayerPositions.AMC) ? backUp : area, p.cornerPos));
        }

        /// <summary>
        /// Checks only x and z, so height differences do not count.
        /// </summary>
        static void Inside(Bounds b, Vector3 p)
        {
            Assert.InRange(p.x, b.min.x, b.max.x);
            Assert.InRange(p.z, b.min.z, b.max.z);
        }
    }
}
