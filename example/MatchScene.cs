/*
 * Builds the match scene from code, so a host program can run a match without the Unity editor.
 * Build makes the match manager first, then the ball, the goal markers, both squads with their
 * keepers, the boundary triggers, the corner areas and the stadium. Each later step reads
 * references made earlier: the keepers take the manager's centre and the ball, and the corner
 * areas take a keeper's save point and object. Every parentless object is kept inactive until the
 * end of Build, so no component's Awake runs before all the fields are wired.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// The match scene as the Unity scene holds it, built in code. Pitch 120 x 80 on y = 0, x along its length:
    /// the home team defends the goal at x = -60, the AI team the one at x = +60; side lines at z = +-40.
    /// </summary>
    public class MatchScene
    {
        /// <summary>
        /// The ball collider's radius, and also the height of the centre spot, the save points and
        /// the corner points. At that height a ball with this radius sits exactly on the pitch
        /// surface at y = 0.
        /// </summary>
        public const float BallRadius = 0.5f;

        /// <summary>
        /// The references below are filled by Build and returned to the caller, for example so it
        /// can read the manager's state and the ball's owner.
        /// </summary>
        public MatchManager manager;
        public FootBall ball;
        public GoalKeeper homeKeeper, oppKeeper;
        public CornerArea homeCorner, oppCorner;
        public StadiumCreater stadium;

        /// <summary>
        /// Holds only the objects made without a parent, in the order they were made. Their
        /// children inherit the inactive state, so activating these roots at the end of Build wakes
        /// the whole scene.
        /// </summary>
        readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>Every object is created inactive with its fields set, then the roots are activated (Awake, OnEnable); Start runs at the first frame.</summary>
        public static MatchScene Build()
        {
            // The manager is made first because Keeper reads manager.center, and the ball comes
            // before the keepers because Keeper reads ball.
            var s = new MatchScene();
            GameObject mm = s.Make("MatchManager", "MatchManager", null, Vector3.zero);
            s.manager = mm.AddComponent<MatchManager>();
            // The centre spot is at the ball's resting height, so the ball's centre can be placed
            // exactly on it.
            s.manager.center = s.Make("Center", "Untagged", mm.transform, new Vector3(0f, BallRadius, 0f)).transform;
            // The two kick-off points are 2 units into the home half, at z = +2 and z = -2. Yaw 90
            // turns their forward from +z to +x, which faces the AI goal.
            s.manager.kickOffStartPos = new[]
            {
                s.Make("KickOffPos1", "Untagged", mm.transform, new Vector3(-2f, 1.5f, 2f), 90f).transform,
                s.Make("KickOffPos2", "Untagged", mm.transform, new Vector3(-2f, 1.5f, -2f), 90f).transform,
            };

            // Starts at rest on the centre spot, with the same height as the Center transform.
            GameObject ballObject = s.Make("Ball", "Ball", null, new Vector3(0f, BallRadius, 0f));
            ballObject.AddComponent<SphereCollider>().radius = BallRadius;
            Rigidbody body = ballObject.AddComponent<Rigidbody>();
            // The mass and drag values decide how far a kick carries. The drag slows the ball when
            // it is free, after FootBall stops holding it at a player's feet.
            body.mass = 6f;
            body.drag = 0.5f;
            body.angularDrag = 0.5f;
            s.ball = ballObject.AddComponent<FootBall>();
            s.manager.footBall = s.ball;

            // These goal markers are only tagged, positioned objects on the goal lines; they carry
            // no collider.
            s.Make("HomeGoal", "HomeGoal", null, new Vector3(-60f, 0f, 0f));
            s.Make("OppGoal", "OppGoal", null, new Vector3(60f, 0f, 0f));

            Transform home = s.Make("HomeTeamPlayers", "Untagged", null, Vector3.zero).transform;
            Transform opp = s.Make("OpponentTeamPlayers", "Untagged", null, Vector3.zero).transform;
            // Ten outfield players per side. z = 6i - 27 runs from -27 at i = 0 to +27 at i = 9,
            // in steps of 6, symmetric about the centre line. Home players stand at x = -20 facing
            // +x, and AI players at x = +20 facing -x.
            for (int i = 0; i < 10; i++)
            {
                s.Player("HomePlayer" + (i + 1), "HomeTeam", home, new Vector3(-20f, 1.5f, 6f * i - 27f), 90f);
                s.Player("OppPlayer" + (i + 1), "OpponentTeam", opp, new Vector3(20f, 1.5f, 6f * i - 27f), -90f);
            }

            // The keepers are parented to their team's container, so activating that root also
            // wakes them.
            s.homeKeeper = s.Keeper("HomeKeeper", "GoalKeeper", home, -1f);
            s.oppKeeper = s.Keeper("OppKeeper", "GoalKeeper_Oponent", opp, 1f);
            // The manager is given the home keeper's transform only.
            s.manager.homeTeam_GK = s.homeKeeper.transform;

            // the side lines: one object, a trigger beyond each line
            GameObject boundary = s.Make("BoundaryArea", "Untagged", null, Vector3.zero);
            // A box at z = 60 with depth 40 spans z 40 to 80, starting right at the side line. Its
            // length of 120 covers the pitch from x = -60 to +60, and its height covers y -10 to
            // 30. The mirrored box covers z -80 to -40, and both boxes sit on the one BoundaryArea
            // object.
            s.Trigger(boundary, new Vector3(0f, 10f, 60f), new Vector3(120f, 40f, 40f));
            s.Trigger(boundary, new Vector3(0f, 10f, -60f), new Vector3(120f, 40f, 40f));
            boundary.AddComponent<BoundaryArea>().matchManager = s.manager;

            // Corners come after the keepers because Corner reads keeper.saveGoalPos.
            s.homeCorner = s.Corner("CornerArea", "Corner", -1f, s.homeKeeper);
            s.oppCorner = s.Corner("CornerArea_Oponent", "Corner_Oponent", 1f, s.oppKeeper);

            GameObject stadiumObject = s.Make("Stadium", "Untagged", null, Vector3.zero);
            s.stadium = stadiumObject.AddComponent<StadiumCreater>();
            // Made with new GameObject instead of Make, so this object is not added to roots.
            s.stadium.stadiumSlice = new GameObject("StadiumSlice") { tag = "StadiumSlice" }; // the prefab
            // At (0, 30, -70) the camera is 30 units outside the side line at z = -40. With no
            // rotation it looks along +z, across the pitch.
            s.stadium.playerCam = s.Make("PlayerCamera", "Untagged", stadiumObject.transform, new Vector3(0f, 30f, -70f));
            s.stadium.playerCam.AddComponent<Camera>();
            s.stadium.grassField = s.Make("GrassField", "Untagged", stadiumObject.transform, Vector3.zero);
            s.stadium.playArea = s.Make("PlayArea", "Untagged", stadiumObject.transform, Vector3.zero);
            s.stadium.cloudEffect = s.Make("CloudEffect", "Untagged", stadiumObject.transform, new Vector3(0f, 60f, 0f));

            // Activation follows the order of roots, so MatchManager wakes first, then the ball,
            // and so on.
            foreach (GameObject go in s.roots)
                go.SetActive(true);
            return s;
        }

        /// <summary>
        /// A parentless object is deactivated before any component is added, which delays Awake
        /// until Build activates the roots. A child is parented with worldPositionStays false, so
        /// localPosition and yaw are relative to its parent. The rotation is only around y.
        /// </summary>
        GameObject Make(string name, string tag, Transform parent, Vector3 localPosition, float yaw = 0f)
        {
            var go = new GameObject(name) { tag = tag };
            if (parent == null)
            {
                go.SetActive(false);
                roots.Add(go);
            }
            else
                go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            go.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
            return go;
        }

        /// <summary>
        /// Each call adds another BoxCollider, so one object can hold several trigger boxes, as
        /// BoundaryArea does. The center is in the object's local space, so on an object at the
        /// origin it equals world coordinates.
        /// </summary>
        GameObject Trigger(GameObject go, Vector3 center, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = true;
            return go;
        }

        /// <summary>Moved through its transform: a kinematic body, a capsule, a voice for its kicks.</summary>
        CapsuleCollider Body(GameObject go)
        {
            // The body is kinematic with no gravity, so collisions never move it; only transform
            // changes do.
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            go.AddComponent<AudioSource>();
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            // The capsule's centre is the object's origin. With the players at y = 1.5, a height
            // of 3 spans y 0 to 3, from the ground to head height.
            capsule.radius = 0.7f;
            capsule.height = 3f;
            return capsule;
        }

        /// <summary>
        /// At 1.6 above the player's origin (y = 3.1 in the world), the number floats just above
        /// the capsule's top at y = 3.
        /// </summary>
        TextMeshPro Jersey(GameObject go) => Make("JerseyNumber", "Untagged", go.transform, new Vector3(0f, 1.6f, 0f)).AddComponent<TextMeshPro>();

        /// <summary>
        /// Placed 0.9 up and 0.6 forward in the player's local space, so it turns with him.
        /// </summary>
        Transform HandBone(GameObject go) => Make("hand_bone", "Untagged", go.transform, new Vector3(0f, 0.9f, 0.6f)).transform;

        void Player(string name, string tag, Transform team, Vector3 position, float yaw)
        {
            GameObject go = Make(name, tag, team, position, yaw);
            Body(go);
            FootballPlayer player = go.AddComponent<FootballPlayer>();
            player.jersyNumber = Jersey(go);
            player.hand_bone = HandBone(go);
        }

        /// <summary>A keeper on his goal line (side -1: home, +1: AI), facing the field, with his save point, his area and,
        /// in front of the goal on his left and right, the triggers that make him jump.</summary>
        GoalKeeper Keeper(string name, string tag, Transform team, float side)
        {
            // side * 56 puts the keeper 4 units inside his goal line: x = -56 for home and x = +56
            // for AI. The yaw -side * 90 gives 90 for home, facing +x, and -90 for AI, facing -x.
            GameObject go = Make(name, tag, team, new Vector3(side * 56f, 1.5f, 0f), -side * 90f);
            GoalKeeper keeper = go.AddComponent<GoalKeeper>();
            keeper.Name = name;
            keeper.matchManager = manager;
            keeper.centreOfField = manager.center;
            keeper.footBall = ball;
            keeper.capsuleCollider = Body(go);
            keeper.jersyNumber = Jersey(go);
            keeper.hand_bone = HandBone(go);
            // The save point is parented to the team, not to the keeper, so it stays fixed while
            // he moves. side * 50 places it 10 units in front of the goal line at ball height.
            keeper.saveGoalPos = Make("SaveGoalPoint", "Untagged", team, new Vector3(side * 50f, BallRadius, 0f), -side * 90f).transform;
            // The area is parentless, so it becomes a root. For home, the centre at x = -52.5 with
            // a length of 19 spans x -62 to -43 and z -23 to 23, starting just behind the goal
            // line.
            GameObject area = Trigger(Make("GoalKeeperArea", "Untagged", null, Vector3.zero), new Vector3(side * 52.5f, 2f, 0f), new Vector3(19f, 6f, 46f));
            area.AddComponent<GoalKeeperArea>();
            foreach (float z in new[] { -1f, 1f })
            {
                // "Left" is taken as seen by the keeper facing the field. The home keeper faces
                // +x, so his left is +z; with side = -1, left is z = +1. The AI keeper faces -x,
                // so his left is z = -1.
                bool left = z == -side;
                GameObject jump = Make(left ? "JumpLeft" : "JumpRight", left ? "GoalKeeper_Jump_Left" : "GoalKeeper_Jump_Right", area.transform, Vector3.zero);
                // Each jump box is centred 5 units inside the goal line at z = +7 or z = -7, with
                // a size of 10. For home, this covers x -60 to -50 and z 2 to 12 or -12 to -2. Its
                // parent, the area, sits at the origin, so the box centre is in world coordinates.
                Trigger(jump, new Vector3(side * 55f, 2f, z * 7f), new Vector3(10f, 6f, 10f)).AddComponent<GoalKeeperJump>().goalKeeper = keeper;
            }
            return keeper;
        }

        /// <summary>The trigger behind a goal line, with the corner points, the penalty area and the area behind it, and that end's keeper.</summary>
        CornerArea Corner(string name, string tag, float side, GoalKeeper keeper)
        {
            // For the AI side, a centre of 75 with a length of 30 spans x 60 to 90, wholly behind
            // the goal line. It covers z -80 to 80 and y -10 to 30. The home side mirrors this to
            // x -90 to -60.
            GameObject go = Trigger(Make(name, tag, null, Vector3.zero), new Vector3(side * 75f, 10f, 0f), new Vector3(30f, 40f, 160f));
            CornerArea corner = go.AddComponent<CornerArea>();
            // The corner points sit 1 unit inside the goal line and 1 unit inside each side line,
            // at z = -39 and z = +39, at ball height.
            corner.downPosition = Make("CornerDown", "Untagged", go.transform, new Vector3(side * 59f, BallRadius, -39f)).transform;
            corner.upPosition = Make("CornerUp", "Untagged", go.transform, new Vector3(side * 59f, BallRadius, 39f)).transform;
            // For the AI side, area spans x 43 to 59 and z -20 to 20. backUpArea spans x 27 to 43
            // and z -28 to 28, so the two boxes meet at x = 43.
            corner.area = Trigger(Make("Area", "Untagged", go.transform, Vector3.zero), new Vector3(side * 51f, 2f, 0f), new Vector3(16f, 4f, 40f));
            corner.backUpArea = Trigger(Make("BackUpArea", "Untagged", go.transform, Vector3.zero), new Vector3(side * 35f, 2f, 0f), new Vector3(16f, 4f, 56f));
            corner.goalSavePoint = keeper.saveGoalPos;
            corner.goalKeeper = keeper.gameObject;
            return corner;
        }
    }
}
