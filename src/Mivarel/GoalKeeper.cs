/*
 * Runs one goalkeeper as a per-frame state machine. It rests on its line tracking the ball, chases
 * it, dives, holds the ball in its hand, throws it back out and walks home. Update reads the state
 * field, moves the keeper and, while the ball is held, pins the ball to the hand bone. Other
 * scripts and the collision callbacks set state or transitionTimer to start a phase. Stamina
 * refills every frame and scales the chase, dive and return speeds. Ball contacts report the last
 * touch to the match manager and can switch the match into its SAVE_GOAL state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Mivarel
{
    public class GoalKeeper : MonoBehaviour
    {
        public string Name;
        public MatchManager matchManager;
        public GoalKeeper_State state;
        public Transform centreOfField;
        public Transform saveGoalPos;
        public FootBall footBall;
        /// <summary>
        /// Start overwrites this with the spawn position. RESTING keeps x and y from it, and
        /// GO_ORIGIN walks back to it.
        /// </summary>
        public Vector3 initial_Position;
        public Transform hand_bone;
        public CapsuleCollider capsuleCollider;
        public TextMeshPro jersyNumber;

        [HideInInspector]
        public float transitionTimer;
        /// <summary>
        /// Also the stamina ceiling. Stamina is clamped to 1..64, divided by this and clamped to
        /// STAMINA_MIN..STAMINA_MAX to give a speed multiplier. For example, stamina 48 gives 0.75,
        /// and stamina 16 gives 0.25, which is raised to 0.5.
        /// </summary>
        private const float STAMINA_DIVIDER = 64f;
        private const float STAMINA_MIN = 0.5f;
        private const float STAMINA_MAX = 1f;
        /// <summary>
        /// Extra hold time after the first 0.3 s of UP_WITH_BALL before the throw. It is re-rolled
        /// to 0.2..0.5 s after each use.
        /// </summary>
        private float timeToRemove = 0.2f;
        /// <summary>
        /// Upward force added to the throw. Each throw replaces it with a random integer from 1300
        /// to 4999.
        /// </summary>
        private float YForceFactor = 1300f;
        /// <summary>
        /// Movement in units per second at a full stamina multiplier.
        /// </summary>
        private float speedFactor = 8f;
        public float stamina = STAMINA_DIVIDER;

        public enum GoalKeeper_State
        {
            RESTING,
            GO_ORIGIN,
            STOLE_BALL,
            GET_BALL_DOWN,
            UP_WITH_BALL,
            PASS_HAND,
            SAVE_GOAL,
            JUMP_LEFT,
            JUMP_RIGHT,
        }
        void Start()
        {
            // Captures the spawn point as home before any movement and starts in RESTING. The
            // opponent-tagged keeper shows G, so a number set on it by SetGoalKeeperData before
            // Start is replaced.
            initial_Position = this.transform.position;
            state = GoalKeeper_State.RESTING;
            if (this.tag == "GoalKeeper_Oponent")
            {
                jersyNumber.text = "G";
            }
        }

        public void SetGoalKeeperData(SquadPlayer playerData) {
            jersyNumber.text = playerData.jerseyNumber;
        }

        void Update()
        {
            // eulerAngles is the world rotation, so this undoes the body's turning each frame and
            // keeps the number lying flat in one fixed orientation.
            jersyNumber.transform.eulerAngles = new Vector3(90, 0, 0);
            // Stamina regains 2 per second, so a refill from 1 to 64 takes about 31.5 s.
            stamina += 2.0f * Time.deltaTime;
            stamina = Mathf.Clamp(stamina,1,STAMINA_DIVIDER);

            switch (state)
            {
                case GoalKeeper_State.JUMP_LEFT:
                    {
                        transitionTimer += Time.deltaTime;

                        // Direction 0 lays the capsule along the X axis for the dive. Direction 1
                        // stands it upright again when the dive ends.
                        capsuleCollider.direction = 0;

                        //Move X
                        if (transitionTimer < 0.5f)
                        {
                            // The keeper slides sideways for the first 0.5 s, then holds until 1
                            // s. At full stamina that covers 8 × 0.5 = 4 units; at the 0.5 floor
                            // it covers 2 units.
                            float along_X = Mathf.Clamp(stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                            transform.position -= transform.right * speedFactor * Time.deltaTime * along_X;
                        }
                        // After 1 s the keeper goes back to chasing the ball with its capsule
                        // upright.
                        if (transitionTimer > 1.0f)
                        {
                            state = GoalKeeper_State.STOLE_BALL;
                            capsuleCollider.direction = 1;
                        }
                        break;
                    }

                case GoalKeeper_State.JUMP_RIGHT:
                    {
                        transitionTimer += Time.deltaTime;

                        capsuleCollider.direction = 0;

                        //Move X
                        if (transitionTimer < 0.5f)
                        {
                            // Mirrors JUMP_LEFT with the same timing and distance, moving along
                            // +right instead.
                            float along_X = Mathf.Clamp(stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                            transform.position += transform.right * speedFactor * Time.deltaTime * along_X;
                        }
                        if (transitionTimer > 1.0f)
                        {
                            state = GoalKeeper_State.STOLE_BALL;
                            capsuleCollider.direction = 1;
                        }
                        break;
                    }

                case GoalKeeper_State.SAVE_GOAL:
                    {

                        // No timer or movement runs here, and Update never leaves this state. Only
                        // an outside assignment to state moves the keeper on.
                        break;
                    }

                case GoalKeeper_State.PASS_HAND:
                    {
                        transitionTimer += Time.deltaTime;


                        // Until 0.65 s the ball rides in the hand. After that it is released once:
                        // clearing isKinematic hands it to physics and also stops this branch from
                        // repeating. The ball is pushed forward with 5000 plus the random upward
                        // force, and at 1 s the keeper heads home.
                        if (transitionTimer < 0.65f)
                        {
                            if (footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                            {
                                footBall.gameObject.transform.position = hand_bone.position;
                                footBall.gameObject.transform.rotation = hand_bone.rotation;
                            }
                        }
                        if (transitionTimer > 0.65f)
                        {
                            if (footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                            {
                                footBall.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                                YForceFactor = Random.Range(1300, 5000);
                                footBall.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * 5000f + new Vector3(0, YForceFactor, 0));
                            }
                        }

                        if (transitionTimer > 1.0f)
                        {
                            state = GoalKeeper_State.GO_ORIGIN;
                        }

                        break;
                    }

                case GoalKeeper_State.UP_WITH_BALL:
                    {
                        transitionTimer += Time.deltaTime;

                        // For the first 0.3 s the keeper carries the ball and turns to face
                        // centreOfField, which aims the forward throw that follows. After that the
                        // ball is frozen in the hand while timeToRemove counts down. When it runs
                        // out, the next hold time is rolled, the timer is reset and the throw
                        // begins. With the initial 0.2, the throw starts about 0.5 s after
                        // entering this state.
                        if (transitionTimer > 0.3f)
                        {

                            footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                            footBall.gameObject.transform.position = hand_bone.position;
                            footBall.gameObject.transform.rotation = hand_bone.rotation;
                            timeToRemove -= Time.deltaTime;
                            if (timeToRemove < 0)
                            {
                                timeToRemove = Random.Range(0.2f, 0.5f);
                                transitionTimer = 0.0f;
                                state = GoalKeeper_State.PASS_HAND;
                            }
                        }
                        else
                        {
                            footBall.gameObject.transform.position = hand_bone.position;
                            footBall.gameObject.transform.rotation = hand_bone.rotation;
                            transform.LookAt(centreOfField.position);
                        }



                        break;
                    }

                case GoalKeeper_State.GET_BALL_DOWN:
                    {
                        // This state lasts one frame: it snaps the ball to the hand and starts
                        // UP_WITH_BALL with a zeroed timer.
                        footBall.gameObject.transform.position = hand_bone.position;
                        footBall.gameObject.transform.rotation = hand_bone.rotation;
                        transitionTimer = 0.0f;
                        state = GoalKeeper_State.UP_WITH_BALL;
                        break;
                    }
                case GoalKeeper_State.RESTING:
                    {
                        capsuleCollider.direction = 1;
                        Vector3 goal_keeper_target = initial_Position;
                        // The keeper is placed directly, without speed or stamina, at a fifth of
                        // the ball's Z, within ±20, while x and y stay at home. For example, a
                        // ball at z 50 puts the keeper at 10, and a ball at z 150 gives 30,
                        // clamped to 20.
                        goal_keeper_target.z = footBall.transform.position.z * 0.2f;
                        goal_keeper_target.z = Mathf.Clamp(goal_keeper_target.z, -20, 20);
                        transform.position = goal_keeper_target;
                        // Uses the keeper's own height so it turns only about the vertical axis.
                        transform.LookAt(new Vector3(footBall.gameObject.transform.position.x, transform.position.y, footBall.gameObject.transform.position.z));

                        float distance = (transform.position - footBall.gameObject.transform.position).magnitude;
                        // Within 5 units a chase roll happens each frame. The opponent-tagged
                        // keeper reads homeTeamTactics and the other keeper reads aiTeamTactics.
                        // Chase chances are 80% for Attacking, 90% for Defencive and 85% for
                        // Balanced. A failed roll disables the keeper's capsule so the ball can
                        // pass through; in this class only arrival in GO_ORIGIN re-enables it.
                        // Because the roll repeats while the ball stays close, one failure does
                        // not rule out a later chase.
                        if (distance < 5f)
                        {
                            if (this.tag == "GoalKeeper_Oponent")
                            {
                                switch (matchManager.homeTeamTactics)
                                {
                                    case Tactics.Attacking:
                                        if (Random.Range(0f, 10f) < 8)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                    case Tactics.Defencive:
                                        if (Random.Range(0f, 10f) < 9)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else
                                        {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                    case Tactics.Balanced:
                                        if (Random.Range(0f, 10f) < 8.5f)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else
                                        {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                }

                            }
                            else {
                                switch (matchManager.aiTeamTactics)
                                {
                                    case Tactics.Attacking:
                                        if (Random.Range(0f, 10f) < 8)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else
                                        {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                    case Tactics.Defencive:
                                        if (Random.Range(0f, 10f) < 9)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else
                                        {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                    case Tactics.Balanced:
                                        if (Random.Range(0f, 10f) < 8.5f)
                                        {
                                            state = GoalKeeper_State.STOLE_BALL;
                                        }
                                        else
                                        {
                                            this.GetComponent<CapsuleCollider>().enabled = false;
                                        }
                                        break;
                                }
                            }
                        }

                        break;
                    }

                case GoalKeeper_State.STOLE_BALL:
                    {
                        Vector3 localTarget = transform.InverseTransformPoint(footBall.gameObject.transform.position);

                        // This ratio is the sideways share of the ball's offset, from -1 (fully
                        // left) to 1 (fully right). Turning ten times that per frame steers toward
                        // the ball. For example, a ball 45° to the right gives about 0.71 and a 7°
                        // turn.
                        float angle = localTarget.x / localTarget.magnitude;

                        transform.Rotate(0, angle * 10, 0);

                        // The keeper then runs forward at the stamina-scaled speed. Update never
                        // leaves this state; GoalKeeperJump and GoalKeeperArea are among the
                        // scripts that switch it.
                        float along_Z = Mathf.Clamp(stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                        transform.position += transform.forward * speedFactor * Time.deltaTime* along_Z;
                        break;
                    }

                case GoalKeeper_State.GO_ORIGIN:
                    {
                        // The offset is measured before this frame's step, so the arrival check
                        // below sees the old distance and switches state the frame after the
                        // keeper reaches home.
                        Vector3 localTarget = transform.InverseTransformPoint(initial_Position);

                        transform.LookAt(initial_Position);
                        float along_Z = Mathf.Clamp(stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                        // Min caps the step at the remaining distance so the keeper cannot
                        // overshoot. For example, with 0.05 units left and an 8 × 0.016 = 0.128
                        // step, it moves only 0.05.
                        transform.position += transform.forward * Mathf.Min(speedFactor * Time.deltaTime * along_Z, localTarget.magnitude);

                        if (localTarget.magnitude < 0.1f)
                        {
                            // Re-enables the capsule that a failed RESTING roll may have disabled.
                            this.GetComponent<CapsuleCollider>().enabled = true;
                            state = GoalKeeper_State.RESTING;
                        }
                        break;
                    }

            }
        }

        void OnCollisionEnter(Collision coll)
        {
            if (coll.collider.CompareTag("Ball"))
            {
                // The last touch is recorded only during live play.
                if (matchManager.state == MatchManager.GamePlayState.PLAYING)
                {
                    matchManager.lastTouched = gameObject;
                }
            }
        }

        void OnCollisionStay(Collision coll)
        {
            if (matchManager.state == MatchManager.GamePlayState.PLAYING)
            {
                if (coll.collider.CompareTag("Ball"))
                {
                    // A low touch, with the ball under 1.5 units up in the keeper's frame, can
                    // start a save outside the carrying, throwing, saving and diving states. It
                    // succeeds at 50% per contact step, since integers 0..9 below 5 win. The ball
                    // then loses its owner, and the manager gets this keeper and its saveGoalPos
                    // before switching to SAVE_GOAL. That switch also ends further rolls, because
                    // play is no longer PLAYING.
                    if (state != GoalKeeper_State.UP_WITH_BALL && state != GoalKeeper_State.PASS_HAND && state != GoalKeeper_State.SAVE_GOAL && state != GoalKeeper_State.JUMP_LEFT && state != GoalKeeper_State.JUMP_RIGHT)
                    {
                        if (transform.InverseTransformPoint(footBall.gameObject.transform.position).y < 1.5f)
                        {
                            if (UnityEngine.Random.Range(0, 10) < 5)
                            {
                                footBall.owner = null;
                                matchManager.goalKeeper_CurrentlyActive = this.gameObject;
                                matchManager.saveGoalPos = saveGoalPos;
                                matchManager.state = MatchManager.GamePlayState.SAVE_GOAL;
                            }
                        }
                    }
                }

            }
        }

    }
}
