/*
 * Runs a football match as a timed state machine. Start builds a random AI formation and tactics
 * and finds both squads and keepers by tag; half a second later it copies the playing home squad
 * and the AI slots onto the scene players and picks the kick-off pairs. Messenger events move the
 * match from waiting to PLAYING and on to GAME_FINISHED. Each Update counts down timeToChangeState
 * and, once it is negative, advances one step of a restart chain: out of play and free kick;
 * corner; keeper restart; or goal and kick-off. The chains share candidateToTakeKick,
 * target_Kick_Pos, lastTouchBy_TeamName and the countdown fields, so each step relies on values
 * written by the step before it. After the switch, every frame marks each team's nearest
 * selectable player to the ball as its ball follower.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// The four fields without HideInInspector are the ones exposed in the Inspector. The remaining
    /// fields are either set inside this class or read and written as public fields.
    /// </summary>
    public class MatchManager : MonoBehaviour
    {
        /// <summary>
        /// Update's switch acts on every value except WAITING_FOR_START_GAME and PLAYING, whose
        /// cases are empty, and GAME_FINISHED, which has no case. BALL_OUT_OF_GROUND, CORNER and
        /// GOAL are not assigned within this class. Each of them starts a chain whose last case
        /// sets PLAYING again.
        /// </summary>
        public enum GamePlayState
        {
            WAITING_FOR_START_GAME,
            PLAYING,
            KICK_OFF,
            GOAL,
            BALL_OUT_OF_GROUND,
            TAKE_FREE_KICK_POSITION,
            TAKE_FREE_KICK,
            COMPLETED_FREE_KICK,
            CORNER,
            CORNER_POSITIONING,
            CORNER_POINTING,
            CORNER_STEP_BACK,
            CORNER_KICK,
            CORNER_TAKEN_OUT,
            SAVE_GOAL,
            KEEPER_WAIT_TO_COLLECT,
            COLLECT_BALL_BY_KEEPER,
            KICK_BALL_BY_KEEPER,
            GAME_FINISHED
        }

        /// <summary>
        /// Update's switch reads this only while timeToChangeState is negative, and each case hands
        /// over to the next step by assigning it.
        /// </summary>
        public GamePlayState state;

        /// <summary>
        /// Its owner is cleared at every restart. Its Rigidbody is switched between kinematic while
        /// held and dynamic once kicked.
        /// </summary>
        public FootBall footBall;

        /// <summary>
        /// The ball is put here at each kick-off.
        /// </summary>
        public Transform center;
        /// <summary>
        /// Receives the data of the playing GK entry in SetHomeTeam.
        /// </summary>
        public Transform homeTeam_GK;

        /// <summary>
        /// Indices 0 and 1 are read directly, and the picked players are stored in two-element
        /// arrays, so this needs exactly two entries.
        /// </summary>
        public Transform[] kickOffStartPos;

        /// <summary>
        /// Decides which side's isStartPos players stand on their kick-off spots in KICK_OFF. This
        /// class only reads it.
        /// </summary>
        [HideInInspector]
        public bool isKickOff_HomeTeam = true;

        /// <summary>
        /// Copied into whoLastTouched when BALL_OUT_OF_GROUND or CORNER is processed, so the
        /// restart keeps that toucher even if this changes meanwhile.
        /// </summary>
        [HideInInspector]
        public GameObject lastTouched;

        /// <summary>
        /// Decremented by the frame time in every Update, and the switch runs only while it is
        /// below zero. Cases that set it delay the next step: 1.5 s after CORNER, and 1 s after
        /// SAVE_GOAL and after KEEPER_WAIT_TO_COLLECT. Otherwise it stays negative, and the switch
        /// runs every frame.
        /// </summary>
        [HideInInspector]
        public float timeToChangeState;

        /// <summary>
        /// The spot where the out-of-play kick is taken. Only its x and z are used; the kicker
        /// keeps its own height.
        /// </summary>
        [HideInInspector]
        public Vector3 postionForKick;
        /// <summary>
        /// The aim point for the set piece. For a free kick it is one unit ahead of the taker; for
        /// a corner it is the target player's position at the moment the target was chosen.
        /// </summary>
        [HideInInspector]
        public Vector3 target_Kick_Pos;

        /// <summary>
        /// The player taking the current free kick or corner. Every later step of that chain reads
        /// it.
        /// </summary>
        [HideInInspector]
        public GameObject candidateToTakeKick;

        /// <summary>
        /// Both the corner taker and the ball are placed here. The taker takes only its x and z.
        /// </summary>
        [HideInInspector]
        public Transform cornerSource;
        [HideInInspector] public GameObject areaCorner;
        [HideInInspector] public GameObject backUpAreaCorner;

        /// <summary>
        /// The keeper restart is taken from this transform. KEEPER_WAIT_TO_COLLECT moves the
        /// transform itself, so its z offset carries over to the next restart.
        /// </summary>
        [HideInInspector]
        public Transform saveGoalPos;

        /// <summary>
        /// The keeper used for SAVE_GOAL and the keeper restart. Its CapsuleCollider is switched
        /// off while a corner is in flight.
        /// </summary>
        [HideInInspector]
        public GameObject goalKeeper_CurrentlyActive;

        /// <summary>
        /// Its tag, Corner_Oponent or another, decides together with the last toucher whether
        /// CORNER becomes a corner or a keeper restart.
        /// </summary>
        [HideInInspector]
        public GameObject cornerTrigger;

        /// <summary>
        /// Both scores are reset to zero when GAME_STARTED arrives.
        /// </summary>
        [HideInInspector]
        public int score_OppAI_Team;
        [HideInInspector]
        public int score_HomeTeam;

        /// <summary>
        /// Start always sets the home side to Defencive. The AI side's tactics are drawn at random
        /// there.
        /// </summary>
        [HideInInspector]
        public Tactics homeTeamTactics;
        [HideInInspector]
        public Tactics aiTeamTactics;

        [HideInInspector]
        public string goalDoneBY;

        /// <summary>
        /// The players currently flagged isBallFollow, one per team. They are kept so that the flag
        /// can be cleared when a different player becomes nearest to the ball.
        /// </summary>
        [HideInInspector]
        public GameObject homeTeamBallFollowingPlayer;
        [HideInInspector]
        public GameObject aiTeamBallFollowingPlayer;

        /// <summary>
        /// Ten outfield slots built by InitAITeam. Slot i is given to oppAITeamPlayers[i] in
        /// SetHomeTeam.
        /// </summary>
        SquadPlayer[] aiPlayerData;

        /// <summary>
        /// Filled by tag in Start, in whatever order FindGameObjectsWithTag returns. Index i is
        /// paired with aiPlayerData[i].
        /// </summary>
        GameObject[] oppAITeamPlayers;
        GameObject[] homeTeamPlayers;

        /// <summary>
        /// Found by tag in Start. GOAL and KICK_OFF use them to re-enable and rest both keepers.
        /// </summary>
        GameObject keeper_OppAI_Team;
        GameObject keeper_HomeTeam;

        /// <summary>
        /// The toucher captured when a restart begins. TAKE_FREE_KICK_POSITION re-reads its tags
        /// every frame.
        /// </summary>
        public GameObject whoLastTouched;
        /// <summary>
        /// The team of the last toucher for the corner chain. It starts as the toucher's tag, and a
        /// keeper tag on the toucher or on its parent is mapped to HomeTeam or OpponentTeam.
        /// </summary>
        string lastTouchBy_TeamName;

        /// <summary>
        /// Elapsed-time counters for the corner step-back and the corner kick. Each is set to zero
        /// as its state is entered and is compared against 0.4, 0.5 and 1.5 s.
        /// </summary>
        float timeToTakeCornerPos;

        float timeToTakeCornerKick;

        /// <summary>
        /// Elapsed-time counters for the keeper's backward and forward run, each zeroed as its
        /// state starts.
        /// </summary>
        float timeToCollectBallByGK;
        float timeToKickBallByGK;


        /// <summary>
        /// Countdown from GOAL to KICK_OFF. It is 4 s the first time and is reset to 3 s after each
        /// kick-off.
        /// </summary>
        float timeToKickOff = 4f;
        /// <summary>
        /// A 2 s countdown shared by TAKE_FREE_KICK_POSITION and CORNER_POINTING. Each state resets
        /// it to 2 when it runs out, so the next set piece waits the full time.
        /// </summary>
        float timeToTakeKick = 2f;
        /// <summary>
        /// Elapsed time inside TAKE_FREE_KICK. TAKE_FREE_KICK_POSITION sets it to zero just before
        /// switching to that state.
        /// </summary>
        float timeToCompleteKick = 3f;


        float speedFactor = 12f;
        /// <summary>
        /// Units per second for the corner taker's step back and for the keeper's backward and
        /// forward run. At 8, the 0.4 s step back covers about 3.2 units.
        /// </summary>
        float stepBackSpeedFactor = 8f;

        void Awake()
        {

        }

        // Start is called before the first frame update
        void Start()
        {
            Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);

            // Must run before SetHomeTeam, which hands the aiPlayerData slots to the AI players.
            InitAITeam();

            oppAITeamPlayers = GameObject.FindGameObjectsWithTag("OpponentTeam");
            homeTeamPlayers = GameObject.FindGameObjectsWithTag("HomeTeam");

            keeper_OppAI_Team = GameObject.FindGameObjectWithTag("GoalKeeper_Oponent");
            keeper_HomeTeam = GameObject.FindGameObjectWithTag("GoalKeeper");

            // Range(0, 100) yields 0 to 99. Values 0–29 give Balanced (30%), 30–59 give Defencive
            // (30%), and 60–99 give Attacking (40%).
            int tacticsChance = UnityEngine.Random.Range(0, 100);
            if (tacticsChance < 30)
            {
                aiTeamTactics = Tactics.Balanced;
            }
            else if (tacticsChance >= 30 && tacticsChance < 60)
            {
                aiTeamTactics = Tactics.Defencive;
            }
            else
            {
                aiTeamTactics = Tactics.Attacking;
            }

            homeTeamTactics = Tactics.Defencive;

            // Nothing advances until GAME_STARTED switches to PLAYING, because the waiting case is
            // empty.
            state = GamePlayState.WAITING_FOR_START_GAME;

            // SetHomeTeam runs 0.5 s later and is called by name through Invoke, so renaming that
            // method means changing this string too.
            Invoke("SetHomeTeam", 0.5f);

            SubscribeEvents();
        } //

        private void OnDestroy()
        {
            // Pairs with SubscribeEvents, so that Messenger no longer calls handlers on this
            // destroyed manager.
            UnSubscribeEvents();
        } //

        void SubscribeEvents()
        {
            Messenger.AddListener(Events.GAME_STARTED, StartGamePlay);
            Messenger.AddListener(Events.GAME_TIME_UP, StopGamePlay);
        }

        void UnSubscribeEvents()
        {
            Messenger.RemoveListener(Events.GAME_STARTED, StartGamePlay);
            Messenger.RemoveListener(Events.GAME_TIME_UP, StopGamePlay);
        }

        /// <summary>
        /// Handler for GAME_STARTED: it clears both scores and starts normal play.
        /// </summary>
        void StartGamePlay()
        {
            score_OppAI_Team = 0;
            score_HomeTeam = 0;

            state = GamePlayState.PLAYING;
        }

        /// <summary>
        /// Handler for GAME_TIME_UP. GAME_FINISHED has no case in Update, so no restart chain
        /// advances afterwards, while ball-follower selection keeps running.
        /// </summary>
        void StopGamePlay()
        {
            state = GamePlayState.GAME_FINISHED;
        }

        /// <summary>
        /// Builds ten outfield slots for the AI side in one of three random layouts. Each
        /// SetPlayerData call gets a position label, two coordinates and an angle of 90 plus
        /// Range(-5, 5), which means 85 to 94 because the integer maximum is excluded.
        /// </summary>
        public void InitAITeam()
        {
            aiPlayerData = new SquadPlayer[10];

            for (int i = 0; i < aiPlayerData.Length; i++)
            {
                aiPlayerData[i] = new SquadPlayer();
            }

            // Range(0, 3) returns 0, 1 or 2 with equal chance. Layout 0 has three DC, four
            // midfielders and three forwards. Layout 1 has four defenders, a DMC, two MC and three
            // forwards. Layout 2 has four defenders, two DMC, AMC, ML, MR and one ST.
            int teamFormationIndex = UnityEngine.Random.Range(0, 3);

            if (teamFormationIndex == 0)
            {
                aiPlayerData[0].SetPlayerData("DC", -32, 0, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[1].SetPlayerData("DC", -32, 17, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[2].SetPlayerData("DC", -32, -17, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[3].SetPlayerData("MC", 0, 10, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[4].SetPlayerData("MC", 0, -10, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[5].SetPlayerData("ML", 0, 31, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[6].SetPlayerData("MR", 0, -31, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[7].SetPlayerData("ST", 33, 0, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[8].SetPlayerData("AML", 28, 26, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[9].SetPlayerData("AMR", 28, -26, 90 + UnityEngine.Random.Range(-5, 5));
            }
            else if (teamFormationIndex == 1)
            {
                aiPlayerData[0].SetPlayerData("DC", -36, 10, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[1].SetPlayerData("DC", -36, -10, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[2].SetPlayerData("DL", -29, 26, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[3].SetPlayerData("DR", -29, -26, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[4].SetPlayerData("DMC", -13, 0, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[5].SetPlayerData("MC", 6, 15, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[6].SetPlayerData("MC", 6, -15, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[7].SetPlayerData("ST", 33, 0, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[8].SetPlayerData("AML", 28, 26, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[9].SetPlayerData("AMR", 28, -26, 90 + UnityEngine.Random.Range(-5, 5));
            }
            else
            {
                aiPlayerData[0].SetPlayerData("DC", -36, 10, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[1].SetPlayerData("DC", -36, -10, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[2].SetPlayerData("DL", -29, 26, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[3].SetPlayerData("DR", -29, -26, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[4].SetPlayerData("DMC", -13, 9, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[5].SetPlayerData("DMC", -13, -9, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[6].SetPlayerData("AMC", 12, 0, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[7].SetPlayerData("ML", 11, 24, 90 + UnityEngine.Random.Range(-5, 5));
                aiPlayerData[8].SetPlayerData("MR", 11, -24, 90 + UnityEngine.Random.Range(-5, 5));

                aiPlayerData[9].SetPlayerData("ST", 35, 0, 90 + UnityEngine.Random.Range(-5, 5));
            }


        }

        /// <summary>
        /// Walks the global squad list and takes each entry whose isPlaying string is exactly
        /// "true". It parses that entry's position name into EPlayerPositions, and Enum.Parse
        /// throws if the name is not a member.
        /// </summary>
        void SetHomeTeam()
        {
            // A shared index: the n-th playing outfield entry goes to homeTeamPlayers[n], and the
            // same n picks oppAITeamPlayers[n] and aiPlayerData[n]. More than ten playing outfield
            // entries, or more than either tagged array holds, runs past an array's end.
            int cnt = 0;
            foreach (SquadPlayer tmpSquad in Globals.squadPlayerDetails.allSquadPlayer)
            {
                if (tmpSquad.isPlaying == "true")
                {
                    EPlayerPositions p = (EPlayerPositions)Enum.Parse(typeof(EPlayerPositions), tmpSquad.positionPlayer);
                    if (p != EPlayerPositions.GK)
                    {
                        homeTeamPlayers[cnt].GetComponent<FootballPlayer>().SetPlayerData(tmpSquad);
                        oppAITeamPlayers[cnt].GetComponent<FootballPlayer>().SetAIPlayerData(aiPlayerData[cnt], cnt);
                        cnt++;
                    }
                    else
                    {
                        // A playing GK entry fills homeTeam_GK instead and does not advance cnt. A
                        // second GK entry would overwrite the first.
                        homeTeam_GK.GetComponent<GoalKeeper>().SetGoalKeeperData(tmpSquad);
                    }
                }
            }

            // Start positions are chosen only after all player data has been applied.
            StartCoroutine(InitTeamStartPos());
        } //

        /// <summary>
        /// Applies one slot to the AI player at index. This is the same call SetHomeTeam makes for
        /// each slot.
        /// </summary>
        void SetAITeamPlayer(SquadPlayer homePlayerData, int index)
        {
            oppAITeamPlayers[index].GetComponent<FootballPlayer>().SetAIPlayerData(homePlayerData, index);
        }


        /// <summary>
        /// Picks two players per side for the two kick-off spots and records them on each
        /// FootballPlayer.
        /// </summary>
        IEnumerator InitTeamStartPos()
        {
            GameObject[] homeStartPlayers = new GameObject[2];
            GameObject[] oppStartPlayers = new GameObject[2];

            // Polls every 0.1 s until some home player qualifies. SearchPlayerNearPosition returns
            // null while every home player is temporallyUnselectable or 1000 or more units away.
            while (homeStartPlayers[0] == null)
            {
                yield return new WaitForSeconds(0.1f);
                homeStartPlayers[0] = SearchPlayerNearPosition(kickOffStartPos[0], homeTeamPlayers);
            }
            // Passing the first pick as exceptPlayer keeps one player from filling both spots.
            homeStartPlayers[1] = SearchPlayerNearPosition(kickOffStartPos[1], homeTeamPlayers, homeStartPlayers[0]);

            oppStartPlayers[0] = SearchPlayerNearPosition(kickOffStartPos[0], oppAITeamPlayers);
            oppStartPlayers[1] = SearchPlayerNearPosition(kickOffStartPos[1], oppAITeamPlayers, oppStartPlayers[0]);

            // The home pair is flagged, stored and moved onto the spots now. The AI pair below is
            // only flagged and stored, so it reaches initialStartPos at a later KICK_OFF in which
            // the AI side kicks off.
            for (int i = 0; i < kickOffStartPos.Length; i++)
            {
                homeStartPlayers[i].GetComponent<FootballPlayer>().isStartPos = true;
                homeStartPlayers[i].GetComponent<FootballPlayer>().initialStartPos = kickOffStartPos[i].position;
                homeStartPlayers[i].transform.position = kickOffStartPos[i].position;
            }

            for (int i = 0; i < kickOffStartPos.Length; i++)
            {
                oppStartPlayers[i].GetComponent<FootballPlayer>().isStartPos = true;
                oppStartPlayers[i].GetComponent<FootballPlayer>().initialStartPos = kickOffStartPos[i].position;
            }

        } //


        // Update is called once per frame
        void Update()
        {
            // Counts down even while PLAYING, so the value stays negative until some case sets a
            // new delay.
            timeToChangeState -= Time.deltaTime;

            // Example: after CORNER sets 1.5, CORNER_POSITIONING runs on the first frame the
            // remaining time drops below zero, about 1.5 s later.
            if (timeToChangeState < 0f)
            {
                switch (state)
                {
                    case GamePlayState.WAITING_FOR_START_GAME:

                        break;

                    case GamePlayState.PLAYING:

                        break;

                    // Starts an out-of-play kick. Every outfield player is told GO_FREEKICK, the
                    // ball loses its owner, and the side opposite the last toucher picks its
                    // player nearest the ball.
                    case GamePlayState.BALL_OUT_OF_GROUND:
                        print("ball_out");
                        whoLastTouched = lastTouched;

                        foreach (GameObject player in oppAITeamPlayers)
                        {
                            player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_FREEKICK;
                        }

                        foreach (GameObject player in homeTeamPlayers)
                        {
                            player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_FREEKICK;
                        }

                        footBall.owner = null;

                        // A touch by the AI side, its keeper or a child of its keeper gives the
                        // kick to the home team, and any other toucher gives it to the AI side.
                        // The parent tag is read only when the first two tests fail.
                        if (whoLastTouched.tag == "OpponentTeam" || whoLastTouched.tag == "GoalKeeper_Oponent" || whoLastTouched.transform.parent.tag == "GoalKeeper_Oponent")
                        {
                            candidateToTakeKick = SearchPlayerNearBall(homeTeamPlayers);
                        }
                        else
                        {
                            candidateToTakeKick = SearchPlayerNearBall(oppAITeamPlayers);
                        }


                        // The kicker keeps its own y; only x and z come from postionForKick.
                        candidateToTakeKick.transform.position = new Vector3(postionForKick.x, candidateToTakeKick.transform.position.y, postionForKick.z);

                        GameObject bestPlayer = null;
                        if (candidateToTakeKick.tag == "HomeTeam")
                        {
                            // Marking the kicker unselectable for 1 s before the pass search keeps
                            // SearchBestPlayerToFreekickPass from returning the kicker itself.
                            candidateToTakeKick.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                            candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 1f;
                            bestPlayer = SearchBestPlayerToFreekickPass(homeTeamPlayers);
                            candidateToTakeKick.transform.LookAt(bestPlayer.transform.position);
                        }
                        else
                        {
                            candidateToTakeKick.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                            candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 1f;
                            bestPlayer = SearchBestPlayerToFreekickPass(oppAITeamPlayers);
                            candidateToTakeKick.transform.LookAt(bestPlayer.transform.position);
                        }

                        candidateToTakeKick.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.WAIT_FOR_FREE_KICK;

                        // The kinematic ball is held on hand_bone, so physics does not move it
                        // until TAKE_FREE_KICK releases it.
                        footBall.GetComponent<Rigidbody>().isKinematic = true;
                        footBall.gameObject.transform.position = candidateToTakeKick.GetComponent<FootballPlayer>().hand_bone.position;

                        // Storing a point one unit ahead freezes the aim chosen by LookAt.
                        // TAKE_FREE_KICK_POSITION turns the kicker back toward it every frame.
                        target_Kick_Pos = candidateToTakeKick.transform.position + candidateToTakeKick.transform.forward;

                        state = GamePlayState.TAKE_FREE_KICK_POSITION;
                        break;

                    // Re-pins the kicker and the ball every frame while timeToTakeKick runs down
                    // from 2 s. Either side's kicker waits the same time.
                    case GamePlayState.TAKE_FREE_KICK_POSITION:
                        candidateToTakeKick.transform.position = new Vector3(postionForKick.x, candidateToTakeKick.transform.position.y, postionForKick.z);
                        candidateToTakeKick.transform.LookAt(target_Kick_Pos);

                        candidateToTakeKick.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.WAIT_FOR_FREE_KICK;

                        footBall.GetComponent<Rigidbody>().isKinematic = true;
                        footBall.gameObject.transform.position = candidateToTakeKick.GetComponent<FootballPlayer>().hand_bone.position;

                        if (whoLastTouched.tag == "OpponentTeam" || whoLastTouched.tag == "GoalKeeper_Oponent" || whoLastTouched.transform.parent.tag == "GoalKeeper_Oponent")
                        {

                            timeToTakeKick -= Time.deltaTime;

                            if (timeToTakeKick < 0f)
                            {
                                timeToTakeKick = 2f;

                                footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                                // Zeroed here because TAKE_FREE_KICK counts upward from it.
                                timeToCompleteKick = 0f;

                                state = GamePlayState.TAKE_FREE_KICK;
                            }
                        }
                        else
                        {
                            timeToTakeKick -= Time.deltaTime;

                            if (timeToTakeKick < 0f)
                            {
                                timeToTakeKick = 2f;

                                footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                                timeToCompleteKick = 0f;

                                state = GamePlayState.TAKE_FREE_KICK;
                            }
                        }


                        break;

                    // Works in three phases by elapsed time. Under 0.5 s the kicker re-aims and
                    // holds the ball, at 0.5 s the ball is released once, and at 0.7 s the state
                    // ends.
                    case GamePlayState.TAKE_FREE_KICK:
                        timeToCompleteKick += Time.deltaTime;

                        if (timeToCompleteKick < 0.5f && footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                        {
                            // Refreshing timeToBeSelectable to 1 each frame keeps the kicker out
                            // of the nearest-to-ball search that sets the aim.
                            candidateToTakeKick.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                            candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 1f;

                            if (candidateToTakeKick.tag == "OpponentTeam")
                            {
                                candidateToTakeKick.transform.LookAt(SearchPlayerNearBall(oppAITeamPlayers).transform.position);
                            }
                            else
                            {
                                candidateToTakeKick.transform.LookAt(SearchPlayerNearBall(homeTeamPlayers).transform.position);
                            }

                            footBall.gameObject.transform.position = candidateToTakeKick.GetComponent<FootballPlayer>().hand_bone.position;

                        }

                        // The isKinematic test makes this branch run once, because the branch
                        // itself clears that flag and later frames skip it.
                        if (timeToCompleteKick >= 0.5f && footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                        {
                            if (Globals.isSoundOn)
                            {
                                candidateToTakeKick.GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
                                candidateToTakeKick.GetComponent<AudioSource>().Play();
                            }

                            footBall.gameObject.GetComponent<Rigidbody>().isKinematic = false;

                            // The force is forward × MAX_KICK_FORCE × PASS_FORCE_MULTIPLIER plus
                            // an upward 100 to 149 (the integer Range excludes 150), and the total
                            // is then scaled by 40. It is applied for this single frame with
                            // AddForce's default ForceMode.Force.
                            Vector3 DirAndSpeed = (candidateToTakeKick.transform.forward * FootballPlayer.MAX_KICK_FORCE * FootballPlayer.PASS_FORCE_MULTIPLIER) + new Vector3(0f, UnityEngine.Random.Range(100, 150), 0f);
                            DirAndSpeed *= 40f;

                            footBall.gameObject.GetComponent<Rigidbody>().AddForce(DirAndSpeed);
                        }

                        // From 0.7 s the chain continues, leaving about 0.2 s after the release
                        // before the players resume.
                        if (timeToCompleteKick >= 0.7f)
                        {
                            state = GamePlayState.COMPLETED_FREE_KICK;
                        }
                        break;

                    // Hands control back. The kicker and all outfield players return to
                    // MOVE_AUTOMATIC with fresh random values, and play resumes.
                    case GamePlayState.COMPLETED_FREE_KICK:
                        candidateToTakeKick.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.MOVE_AUTOMATIC;

                        foreach (GameObject player in oppAITeamPlayers)
                        {
                            player.GetComponent<FootballPlayer>().SetRandomForAutomatic();
                            player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.MOVE_AUTOMATIC;
                        }

                        foreach (GameObject player in homeTeamPlayers)
                        {
                            player.GetComponent<FootballPlayer>().SetRandomForAutomatic();
                            player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.MOVE_AUTOMATIC;
                        }

                        state = GamePlayState.PLAYING;

                        break;


                    // Decides between a corner and a keeper restart from the last toucher and the
                    // trigger that was hit.
                    case GamePlayState.CORNER:
                    whoLastTouched = lastTouched;

                    lastTouchBy_TeamName = whoLastTouched.tag;
                    // A keeper, or any child of a keeper, counts for that keeper's team. The
                    // parent tag is read whenever the direct tag test fails.
                    if (whoLastTouched.tag == "GoalKeeper" || whoLastTouched.transform.parent.tag == "GoalKeeper")
                    {
                        lastTouchBy_TeamName = "HomeTeam";
                    }

                    if (whoLastTouched.tag == "GoalKeeper_Oponent" || whoLastTouched.transform.parent.tag == "GoalKeeper_Oponent")
                    {
                        lastTouchBy_TeamName = "OpponentTeam";
                    }

                    // A Corner_Oponent trigger last touched by HomeTeam, or any other trigger last
                    // touched by OpponentTeam, becomes a keeper restart. The inner break leaves
                    // the switch at once.
                    if (cornerTrigger.tag == "Corner_Oponent")
                    {
                        // OpponentTeam

                        if (lastTouchBy_TeamName == "HomeTeam")
                        {
                            state = GamePlayState.SAVE_GOAL;
                            break;
                        }
                    }
                    else
                    {
                        // home team

                        if (lastTouchBy_TeamName == "OpponentTeam")
                        {
                            state = GamePlayState.SAVE_GOAL;
                            break;
                        }
                    }

                    // Otherwise it is a corner: all outfield players go to GO_CORNER, and the next
                    // step waits 1.5 s.
                    foreach (GameObject player in oppAITeamPlayers)
                    {
                        player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_CORNER;
                    }

                    foreach (GameObject player in homeTeamPlayers)
                    {
                        player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_CORNER;
                    }

                    footBall.owner = null;

                    timeToChangeState = 1.5f;
                    state = GamePlayState.CORNER_POSITIONING;
                    break;

                        // Freezes everyone in RESTING and then calls the placement helpers for
                        // both sides. Each of those calls puts every player of the array it is
                        // given at that player's cornerPos.
                        case GamePlayState.CORNER_POSITIONING:

                            foreach (GameObject player in oppAITeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.RESTING;
                            }

                            foreach (GameObject player in homeTeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.RESTING;
                            }

                            if (lastTouchBy_TeamName == "OpponentTeam")
                            {
                                PutPlayersInCornerArea(oppAITeamPlayers, PlayerRole.DF);
                                PutPlayersInCornerArea(oppAITeamPlayers, PlayerRole.MF);
                                PutPlayersInNearBackupArea(oppAITeamPlayers, PlayerRole.FW);

                                PutPlayersInCornerArea(homeTeamPlayers, PlayerRole.FW);
                                PutPlayersInNearBackupArea(homeTeamPlayers, PlayerRole.MF);
                                PutPlayersInNearBackupArea(homeTeamPlayers, PlayerRole.DF);
                            }
                            else
                            {
                                PutPlayersInCornerArea(homeTeamPlayers, PlayerRole.DF);
                                PutPlayersInCornerArea(homeTeamPlayers, PlayerRole.MF);
                                PutPlayersInNearBackupArea(homeTeamPlayers, PlayerRole.FW);

                                PutPlayersInCornerArea(oppAITeamPlayers, PlayerRole.FW);
                                PutPlayersInNearBackupArea(oppAITeamPlayers, PlayerRole.MF);
                                PutPlayersInNearBackupArea(oppAITeamPlayers, PlayerRole.DF);
                            }



                            // The taker is the candidateToTakeKick already held, moved to
                            // cornerSource while keeping its own y.
                            candidateToTakeKick.transform.position = new Vector3(cornerSource.position.x, candidateToTakeKick.transform.position.y, cornerSource.position.z);
                            // When OpponentTeam touched last, the target is the home player
                            // nearest the ball; otherwise it is the AI player nearest the ball.
                            // The taker, unselectable for 2 s, cannot be its own target.
                            if (lastTouchBy_TeamName == "OpponentTeam")
                            {
                                candidateToTakeKick.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                                candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 2f;
                                target_Kick_Pos = SearchPlayerNearBall(homeTeamPlayers).transform.position;
                                candidateToTakeKick.transform.LookAt(target_Kick_Pos);
                            }
                            else
                            {
                                candidateToTakeKick.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                                candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 2f;
                                target_Kick_Pos = SearchPlayerNearBall(oppAITeamPlayers).transform.position;
                                candidateToTakeKick.transform.LookAt(target_Kick_Pos);
                            }

                            candidateToTakeKick.GetComponent<FootballPlayer>().timeToBeSelectable = 2f;
                            candidateToTakeKick.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.WAIT_FOR_CORNER_COMPLETE;

                            // The ball stays pinned and kinematic on the corner spot until
                            // CORNER_KICK frees it.
                            footBall.GetComponent<Rigidbody>().isKinematic = true;
                            footBall.gameObject.transform.position = cornerSource.position;


                            state = GamePlayState.CORNER_POINTING;
                            break;

                        // Holds the taker facing the target for the shared 2 s of timeToTakeKick.
                        // It then resets that countdown to 2 and starts the step-back timer at
                        // zero.
                        case GamePlayState.CORNER_POINTING:
                            candidateToTakeKick.transform.LookAt(target_Kick_Pos);

                            candidateToTakeKick.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.WAIT_FOR_CORNER_COMPLETE;

                            footBall.GetComponent<Rigidbody>().isKinematic = true;

                            if (lastTouchBy_TeamName != "OpponentTeam")
                            {
                                timeToTakeKick -= Time.deltaTime;

                                if (timeToTakeKick < 0f)
                                {
                                    timeToTakeKick = 2f;
                                    timeToTakeCornerPos = 0f;

                                    footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                                    state = GamePlayState.CORNER_STEP_BACK;


                                }

                            }
                            else
                            {
                                timeToTakeKick -= Time.deltaTime;

                                if (timeToTakeKick < 0f)
                                {
                                    timeToTakeKick = 2f;
                                    timeToTakeCornerPos = 0f;

                                    footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                                    state = GamePlayState.CORNER_STEP_BACK;


                                }
                            }
                            break;

                        // Moves the taker backward along its facing at stepBackSpeedFactor until
                        // more than 0.4 s has passed.
                        case GamePlayState.CORNER_STEP_BACK:

                            timeToTakeCornerPos += Time.deltaTime;

                            if (timeToTakeCornerPos > 0.4f)
                            {
                                timeToTakeCornerKick = 0f;
                                state = GamePlayState.CORNER_KICK;
                            }
                            else
                            {
                                candidateToTakeKick.transform.position -= candidateToTakeKick.transform.forward * Time.deltaTime * stepBackSpeedFactor;
                            }

                            break;

                        case GamePlayState.CORNER_KICK:
                            timeToTakeCornerKick += Time.deltaTime;

                            // Runs once, at 0.5 s, because the isKinematic test fails after the
                            // ball is freed.
                            if (timeToTakeCornerKick >= 0.5f && footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                            {
                                // The colliders of the side that last touched the ball, and of
                                // goalKeeper_CurrentlyActive, are switched off for the flight and
                                // switched back on at 1.5 s.
                                if (lastTouchBy_TeamName != "OpponentTeam")
                                {
                                    ActivateCollision(homeTeamPlayers, false);
                                }
                                else
                                {
                                    ActivateCollision(oppAITeamPlayers, false);
                                }

                                goalKeeper_CurrentlyActive.GetComponent<CapsuleCollider>().enabled = false;

                                footBall.gameObject.GetComponent<Rigidbody>().isKinematic = false;

                                Vector3 DirAndSpeed;
                                // The speed is 1.2 × the distance to the target, clamped to 12..33
                                // and applied along the direction to the target, with half of it
                                // added as upward speed. Example: 20 units away gives 24, so the
                                // velocity is (24·dir.x, 12, 24·dir.z). A target 5 units away
                                // gives 6, which is raised to 12. A target 40 units away gives 48,
                                // which is cut to 33 with 16.5 upward.
                                DirAndSpeed = (target_Kick_Pos - footBall.gameObject.transform.position).normalized;

                                float distance;
                                distance = (target_Kick_Pos - footBall.gameObject.transform.position).magnitude * 1.2f;
                                distance = Mathf.Clamp(distance, 12f, 33f);

                                footBall.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(DirAndSpeed.x * distance, distance / 2f, DirAndSpeed.z * distance);

                                if (Globals.isSoundOn)
                                {
                                    candidateToTakeKick.GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
                                    candidateToTakeKick.GetComponent<AudioSource>().Play();
                                }
                            }

                            // After 1.5 s the disabled colliders come back and the chain moves on.
                            if (timeToTakeCornerKick > 1.5f)
                            {
                                goalKeeper_CurrentlyActive.GetComponent<CapsuleCollider>().enabled = true;

                                if (lastTouchBy_TeamName != "OpponentTeam")
                                {
                                    ActivateCollision(homeTeamPlayers, true);
                                }
                                else
                                {
                                    ActivateCollision(oppAITeamPlayers, true);
                                }

                                state = GamePlayState.CORNER_TAKEN_OUT;
                            }
                            break;

                        // Hands control back in the same way as COMPLETED_FREE_KICK: all outfield
                        // players go to MOVE_AUTOMATIC with fresh random values, then play
                        // resumes.
                        case GamePlayState.CORNER_TAKEN_OUT:

                            foreach (GameObject player in oppAITeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().SetRandomForAutomatic();
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.MOVE_AUTOMATIC;
                            }


                            foreach (GameObject player in homeTeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().SetRandomForAutomatic();
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.MOVE_AUTOMATIC;
                            }


                            state = GamePlayState.PLAYING;
                            break;

                        // Stops the ball and holds it kinematic. It then sends the outfield
                        // players to GO_ORIGIN and waits 1 s before placing the keeper.
                        case GamePlayState.SAVE_GOAL:
                            goalKeeper_CurrentlyActive.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.SAVE_GOAL;

                            footBall.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
                            footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                            foreach (GameObject player in oppAITeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                            }


                            foreach (GameObject player in homeTeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                            }
                            footBall.owner = null;
                            timeToChangeState = 1f;

                            state = GamePlayState.KEEPER_WAIT_TO_COLLECT;
                            break;

                        case GamePlayState.KEEPER_WAIT_TO_COLLECT:
                            // Shifts saveGoalPos sideways by an integer from -8 to 7 and clamps z
                            // to -17..17. The shift is written back to the transform, so it
                            // accumulates across restarts. Example: z of 15 plus 7 is 22, which is
                            // clamped to 17.
                            Vector3 newSaveGoalPos = saveGoalPos.position;
                            newSaveGoalPos.z += UnityEngine.Random.Range(-8, 8);
                            if (newSaveGoalPos.z < -17)
                            {
                                newSaveGoalPos.z = -17;
                            }
                            if (newSaveGoalPos.z > 17)
                            {
                                newSaveGoalPos.z = 17;
                            }
                            saveGoalPos.position = newSaveGoalPos;

                            footBall.transform.position = saveGoalPos.position;
                            footBall.gameObject.GetComponent<Rigidbody>().isKinematic = true;

                            // The rotation is set first so that forward below is the new facing.
                            // The keeper then ends up one unit behind the ball.
                            goalKeeper_CurrentlyActive.transform.rotation = saveGoalPos.transform.rotation;
                            goalKeeper_CurrentlyActive.transform.position =

                            new Vector3(saveGoalPos.transform.position.x,
                                        goalKeeper_CurrentlyActive.transform.position.y,
                                        saveGoalPos.transform.position.z)
                                        -
                                        goalKeeper_CurrentlyActive.transform.forward * 1f;

                            goalKeeper_CurrentlyActive.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.SAVE_GOAL;

                            timeToCollectBallByGK = 0f;


                            timeToChangeState = 1f;
                            state = GamePlayState.COLLECT_BALL_BY_KEEPER;
                            break;

                        // Backs the keeper away from the ball at stepBackSpeedFactor for just over
                        // 0.5 s, about 4 units, as a run-up.
                        case GamePlayState.COLLECT_BALL_BY_KEEPER:
                            timeToCollectBallByGK += Time.deltaTime;

                            goalKeeper_CurrentlyActive.transform.position -= goalKeeper_CurrentlyActive.transform.forward * Time.deltaTime * stepBackSpeedFactor;

                            if (timeToCollectBallByGK > 0.5f)
                            {
                                timeToKickBallByGK = 0f;
                                state = GamePlayState.KICK_BALL_BY_KEEPER;
                            }
                            break;

                        // Runs the keeper forward again and, once it reaches 0.5 s, releases the
                        // ball with a single AddForce.
                        case GamePlayState.KICK_BALL_BY_KEEPER:
                            timeToKickBallByGK += Time.deltaTime;

                            goalKeeper_CurrentlyActive.transform.position += goalKeeper_CurrentlyActive.transform.forward * Time.deltaTime * stepBackSpeedFactor;

                            if (timeToKickBallByGK >= 0.5f && footBall.gameObject.GetComponent<Rigidbody>().isKinematic)
                            {
                                footBall.gameObject.GetComponent<Rigidbody>().isKinematic = false;

                                // The forward force is 6000–8500 along the keeper's facing (the
                                // float Range includes the maximum). The upward force is
                                // 8000–9999, and there is a world-x jitter of -2000 to 1999 (the
                                // integer Range excludes the maximum).
                                float forwardForce = UnityEngine.Random.Range(6000f, 8500f);
                                float upwardForce = UnityEngine.Random.Range(8000, 10000);

                                if (Globals.isSoundOn)
                                {
                                    goalKeeper_CurrentlyActive.GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
                                    goalKeeper_CurrentlyActive.GetComponent<AudioSource>().Play();
                                }



                                footBall.gameObject.GetComponent<Rigidbody>().AddForce(goalKeeper_CurrentlyActive.transform.forward * forwardForce + new Vector3(UnityEngine.Random.Range(-2000, 2000),
                                                                               upwardForce,
                                                                               0));
                            }

                            // After 0.8 s the keeper heads back to its origin and play resumes,
                            // roughly 0.3 s after the ball was released.
                            if (timeToKickBallByGK > 0.8f)
                            {
                                goalKeeper_CurrentlyActive.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.GO_ORIGIN;
                                state = GamePlayState.PLAYING;
                            }

                            break;


                        // Sends all outfield players to their own half and re-enables and rests
                        // both keepers. It stays in this state while timeToKickOff counts down to
                        // below zero.
                        case GamePlayState.GOAL:
                            foreach (GameObject player in oppAITeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_MY_HALF;
                            }

                            foreach (GameObject player in homeTeamPlayers)
                            {
                                player.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_MY_HALF;
                            }

                            keeper_OppAI_Team.GetComponent<CapsuleCollider>().enabled = true;
                            keeper_HomeTeam.GetComponent<CapsuleCollider>().enabled = true;

                            keeper_HomeTeam.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.RESTING;
                            keeper_OppAI_Team.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.RESTING;

                            timeToKickOff -= Time.deltaTime;
                            if (timeToKickOff < 0)
                            {
                                // Later kick-offs wait 3 s instead of the first 4 s.
                                timeToKickOff = 3f;
                                state = GamePlayState.KICK_OFF;
                            }
                            break;

                        // Teleports everyone. Players flagged isStartPos on the side chosen by
                        // isKickOff_HomeTeam go to initialStartPos, and all others go to
                        // initialMyHalfPos. The ball is centred with drag 0.5, and play resumes.
                        case GamePlayState.KICK_OFF:
                            {
                                foreach (GameObject player in oppAITeamPlayers)
                                {
                                    if (player.GetComponent<FootballPlayer>().isStartPos == true && !isKickOff_HomeTeam)
                                    {
                                        player.transform.position = player.GetComponent<FootballPlayer>().initialStartPos;
                                    }
                                    else
                                    {
                                        player.transform.position = player.GetComponent<FootballPlayer>().initialMyHalfPos;
                                    }
                                }

                                foreach (GameObject player in homeTeamPlayers)
                                {
                                    if (player.GetComponent<FootballPlayer>().isStartPos == true && isKickOff_HomeTeam)
                                    {
                                        player.transform.position = player.GetComponent<FootballPlayer>().initialStartPos;
                                    }
                                    else
                                    {
                                        player.transform.position = player.GetComponent<FootballPlayer>().initialMyHalfPos;
                                    }
                                }

                                keeper_OppAI_Team.GetComponent<CapsuleCollider>().enabled = true;
                                keeper_OppAI_Team.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.RESTING;

                                keeper_HomeTeam.GetComponent<CapsuleCollider>().enabled = true;
                                keeper_HomeTeam.GetComponent<GoalKeeper>().state = GoalKeeper.GoalKeeper_State.RESTING;

                                footBall.owner = null;

                                footBall.gameObject.transform.position = center.position;
                                footBall.gameObject.GetComponent<Rigidbody>().drag = 0.5f;
                                state = GamePlayState.PLAYING;
                            }
                            break;
                    }
                }

            // Every frame, in any state, each team's nearest selectable player to the ball becomes
            // its ball follower. The flag moves only when that player changes: the old follower
            // gets isBallFollow false and isTargetReached true.
            GameObject nearestHomePlayer = SearchPlayerNearBall(homeTeamPlayers);
            if (nearestHomePlayer != homeTeamBallFollowingPlayer)
            {
                if (homeTeamBallFollowingPlayer != null)
                {
                    homeTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isBallFollow = false;
                    homeTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isTargetReached = true;
                }

                homeTeamBallFollowingPlayer = nearestHomePlayer;
                homeTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isBallFollow = true;
            }

            GameObject nearestAIPlayer = SearchPlayerNearBall(oppAITeamPlayers);
            if (nearestAIPlayer != aiTeamBallFollowingPlayer)
            {
                if (aiTeamBallFollowingPlayer != null)
                {
                    aiTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isBallFollow = false;
                    aiTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isTargetReached = true;
                }

                aiTeamBallFollowingPlayer = nearestAIPlayer;
                aiTeamBallFollowingPlayer.GetComponent<FootballPlayer>().isBallFollow = true;
            }


        }

        /// <summary>
        /// Places two players of the array on the kick-off spots and copies each spot's rotation.
        /// As in InitTeamStartPos, the second search excludes the first pick.
        /// </summary>
        void ArrangeKickOff(GameObject[] arrayPlayers)
        {
            GameObject[] startPlayers = new GameObject[2];

            startPlayers[0] = SearchPlayerNearPosition(kickOffStartPos[0], arrayPlayers);
            startPlayers[1] = SearchPlayerNearPosition(kickOffStartPos[1], arrayPlayers, startPlayers[0]);

            for (int i = 0; i < kickOffStartPos.Length; i++)
            {
                startPlayers[i].transform.position = kickOffStartPos[i].position;
                startPlayers[i].transform.rotation = kickOffStartPos[i].rotation;
            }
        } //


        /// <summary>
        /// Returns the player nearest to position, skipping exceptPlayer and any
        /// temporallyUnselectable player. Distance is measured in position's local space through
        /// InverseTransformPoint, so it equals world distance only when that transform has unit
        /// scale. Because min starts at 1000, it returns null when no candidate is closer than
        /// 1000. On a tie the earlier array entry wins, since the comparison is strict.
        /// </summary>
        public GameObject SearchPlayerNearPosition(Transform position, GameObject[] arrayPlayers, GameObject exceptPlayer = null)
        {
            GameObject returnValue = null;

            float min = 1000f;
            foreach (GameObject player in arrayPlayers)
            {

                if (player == exceptPlayer) continue;

                if (player.GetComponent<FootballPlayer>().temporallyUnselectable) continue;

                Vector3 localPosOwner = position.InverseTransformPoint(player.transform.position);
                float dist = localPosOwner.magnitude;

                if (dist < min)
                {
                    min = dist;
                    returnValue = player;
                }
            }


            return returnValue;
        } //

        /// <summary>
        /// The same search measured from footBall's transform, with no excluded player. It returns
        /// null when every player is unselectable or 1000 or more units away.
        /// </summary>
        public GameObject SearchPlayerNearBall(GameObject[] arrayPlayers)
        {
            GameObject returnValue = null;

            float min = 1000f;
            foreach (GameObject player in arrayPlayers)
            {

                if (player.GetComponent<FootballPlayer>().temporallyUnselectable) continue;

                Vector3 localPosOwner = footBall.transform.InverseTransformPoint(player.transform.position);
                float dist = localPosOwner.magnitude;

                if (dist < min)
                {
                    min = dist;
                    returnValue = player;
                }
            }


            return returnValue;
        } //

        /// <summary>
        /// Reads candidateToTakeKick, so that field must be set before this is called.
        /// </summary>
        public GameObject SearchBestPlayerToFreekickPass(GameObject[] arrayPlayers)
        {
            GameObject returnValue = null;

            float min = 1000f;
            foreach (GameObject player in arrayPlayers)
            {
                if (player.GetComponent<FootballPlayer>().temporallyUnselectable) continue;

                // A ray toward each player counts only if the first collider it hits carries the
                // kicker's tag, and that collider may belong to a teammate other than the player
                // tested. Among the counted players, the nearest in the kicker's local space wins.
                Ray ray = new Ray(candidateToTakeKick.transform.position, player.transform.position - candidateToTakeKick.transform.position);

                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag == candidateToTakeKick.tag)
                    {
                        Vector3 localPosOwner = candidateToTakeKick.transform.InverseTransformPoint(player.transform.position);
                        float dist = localPosOwner.magnitude;

                        if (dist < min)
                        {
                            min = dist;
                            returnValue = player;
                        }
                    }
                }
            }


            // If no ray qualified, min is still 1000, and the search falls back to the selectable
            // player nearest the ball.
            if (min == 1000f)
            {
                foreach (GameObject player in arrayPlayers)
                {
                    if (player.GetComponent<FootballPlayer>().temporallyUnselectable) continue;

                    Vector3 localPosOwner = footBall.transform.InverseTransformPoint(player.transform.position);
                    float dist = localPosOwner.magnitude;

                    if (dist < min)
                    {
                        min = dist;
                        returnValue = player;
                    }
                }
            }


            return returnValue;
        } //


        /// <summary>
        /// Puts every player in the array at its FootballPlayer.cornerPos.
        /// </summary>
        void PutPlayersInCornerArea(GameObject[] arrayPlayers, PlayerRole role)
        {
            foreach (GameObject player in arrayPlayers)
            {
                float minX = areaCorner.GetComponent<BoxCollider>().bounds.min.x;
                float maxX = areaCorner.GetComponent<BoxCollider>().bounds.max.x;
                float minZ = areaCorner.GetComponent<BoxCollider>().bounds.min.z;
                float maxZ = areaCorner.GetComponent<BoxCollider>().bounds.max.z;

                float xPos = UnityEngine.Random.Range(minX, maxX);
                float zPos = UnityEngine.Random.Range(minZ, maxZ);

                if (xPos < -57)
                {
                    xPos = -57;
                }

                if (xPos > 57)
                {
                    xPos = 57;
                }

                player.transform.position = player.GetComponent<FootballPlayer>().cornerPos;

            }

        }


        /// <summary>
        /// Puts every player in the array at its FootballPlayer.cornerPos.
        /// </summary>
        void PutPlayersInNearBackupArea(GameObject[] arrayPlayers, PlayerRole role)
        {
            foreach (GameObject player in arrayPlayers)
            {

                float minX = backUpAreaCorner.GetComponent<BoxCollider>().bounds.min.x;
                float maxX = backUpAreaCorner.GetComponent<BoxCollider>().bounds.max.x;
                float minZ = backUpAreaCorner.GetComponent<BoxCollider>().bounds.min.z;
                float maxZ = backUpAreaCorner.GetComponent<BoxCollider>().bounds.max.z;

                float xPos = UnityEngine.Random.Range(minX, maxX);
                float zPos = UnityEngine.Random.Range(minZ, maxZ);

                if (xPos < -57)
                {
                    xPos = -57;
                }

                if (xPos > 57)
                {
                    xPos = 57;
                }

                player.transform.position = player.GetComponent<FootballPlayer>().cornerPos;
            }

        }

        public void PlayerCornerArrange()
        {



        }


        /// <summary>
        /// Sets the CapsuleCollider on each player's own object. The corner kick uses this to
        /// switch a whole side's colliders off and back on.
        /// </summary>
        void ActivateCollision(GameObject[] arrayPlayers, bool isCollision)
        {
            foreach (GameObject player in arrayPlayers)
            {
                player.GetComponent<CapsuleCollider>().enabled = isCollision;
            }
        }
    }
}
