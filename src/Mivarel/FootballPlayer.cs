/*
 * Runs one football player as a per-frame state machine held in `state`: walking to set-piece
 * spots, roaming toward a target derived from the ball, dribbling at the goal, passing, shooting
 * and contesting the ball on contact. Setup has an order. SetPlayerData or SetAIPlayerData fills
 * strength and the formation ranges, Start finds the ball, goal and both team arrays, and game
 * events then switch states. Possession is shared through `footBall.owner`, which any player sets
 * or clears, and passes and tackles write other players' `state` and timers directly.
 * `timeToBeSelectable` is recomputed into `temporallyUnselectable` at the end of every Update, and
 * that flag decides who may take the ball in OnCollisionStay.
 */
namespace Mivarel
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using TMPro;

	using Random = UnityEngine.Random;


	/// <summary>
	/// The player's tag, "HomeTeam" or "OpponentTeam", picks the goal it attacks, its team-mate
	/// array and many branches below.
	/// </summary>
	public class FootballPlayer : MonoBehaviour
	{
		
		public string playerName;
		public string positionPlayer;
		public Transform groundPositions;
		public Transform myHalfPositions; // rerference to the kickoff or free kick position
		public Transform aiHalfPosition; // rerference to the kickoff or free kick position

		public Transform shadowPlayer; // reference to shadow player

		public Transform hand_bone; // reference to my hand bone 

		public TextMeshPro jersyNumber;


		/// <summary>
		/// A displacement for the current frame, not a per-second velocity: forward * speedFactor *
		/// deltaTime * stamina factor, overwritten by whichever movement state runs.
		/// </summary>
		[HideInInspector]
		public Vector3 actualVelocityPlayer;
		[HideInInspector]
		public Vector3 initialPosition;
		[HideInInspector]
		public Vector3 initialMyHalfPos;
		[HideInInspector]
		public Vector3 initialStartPos;

		/// <summary>
		/// Targets for GO_CORNER and GO_FREEKICK; this class only reads them.
		/// </summary>
		[HideInInspector]
		public Vector3 cornerPos;
		[HideInInspector]
		public Vector3 freekickPos;
		/// <summary>
		/// Current roaming target in MOVE_AUTOMATIC. Until one is chosen it keeps its last value,
		/// which starts as the zero vector.
		/// </summary>
		[HideInInspector]
		public Vector3 posFinal;

		public EPlayerPositions playerPosition = EPlayerPositions.DC; // temp solution will update this
		/// <summary>
		/// Used as kick power and in tackle contests. SetPlayerData maps endurance "80" to 0.8 *
		/// 0.5 + 0.5 = 0.9, then subtracts the role penalty; tactics scale it afterwards.
		/// </summary>
		public float Strong = 1f;
		public float Control = 1f;
		[HideInInspector]
		public float minPos, maxPos;
		[HideInInspector]
		public bool isStartPos;

		[HideInInspector]
		public bool isCornerKicker; // in case of corner kick

		[HideInInspector]
		public bool isBallFollow; // used when ball owner move a lot, other players with have this flag true
		[HideInInspector]
		public bool isTargetReached = true;

		/// <summary>
		/// Starts full at 64 and regains 2 per second, clamped to 1..64; this class only raises it.
		/// Speed is stamina / 64 clamped to 0.5..1, so any value below 32 gives half speed.
		/// </summary>
		public float stamina = STAMINA_DIVIDER;
		public float maxDistanceFromPosition = 20f;
		/// <summary>
		/// Base shooting range; a random 0..10 is added to it on each check.
		/// </summary>
		public float maxDistanceFromGoal = 30f;

		/// <summary>
		/// Whatever is assigned here is replaced at the end of the next Update from
		/// timeToBeSelectable, so that countdown is what really controls it.
		/// </summary>
		[HideInInspector]
		public bool temporallyUnselectable = true; // used to make sure : owner should not get ball when this flag is true
		[HideInInspector]
		public float timeToBeSelectable = 1f;
		[HideInInspector]
		public float timeToWaitForPass = 1f;
		/// <summary>
		/// Seconds spent at a reached target; a new target is chosen once it passes 1.
		/// </summary>
		[HideInInspector]
		public float timeToRemove = 0f;

		public Player_State state = Player_State.RESTING;

		/// <summary>
		/// Stamina is divided by this to get the speed factor, which is then clamped to
		/// STAMINA_MIN..STAMINA_MAX.
		/// </summary>
		public const float STAMINA_DIVIDER = 64f;
		public const float STAMINA_MIN = 0.5f;
		public const float STAMINA_MAX = 1.0f;
		/// <summary>
		/// Example AI shot with Strong 0.9: 70 * 0.9 * 1.4 = 88.2 units per second along the
		/// ground.
		/// </summary>
		public const float MAX_KICK_FORCE = 70f;
		public const float ROTATION_SPEED = 2f;

		/// <summary>
		/// Pass timers draw 0.5..1.5 and multiply by this, giving 0.25..0.75 s.
		/// </summary>
		public const float TIME_TO_PASS_MULTIPLIER = 0.5f;

		public const float PASS_FORCE_MULTIPLIER = 1.2f;
		public const float KICK_FORCE_MULTIPLIER = 1.4f;

		[HideInInspector]
		public MatchManager matchManager;
		 

		// private variables 
		private Rigidbody _playerBody;
		/// <summary>
		/// The goal this player attacks; it is taken from the tag in Start.
		/// </summary>
		private Transform goalPosition;
		FootBall footBall;
		/// <summary>
		/// Both arrays are captured once in Start, include this player itself (hence the
		/// self-exclusion checks), and miss players created later.
		/// </summary>
		GameObject[] oppAITeamPlayers; //It will work as opponent for Player
		GameObject[] homeTeamPlayers; //For AI
		bool isBallHome = true;
		Vector3 currentDestination;
		/// <summary>
		/// localPos.x / magnitude lies in -1..1 and sets the turn per frame.
		/// </summary>
		float inputSteer;
		/// <summary>
		/// Countdowns, in seconds, until the next pass check and the next wide-range shot check
		/// while dribbling.
		/// </summary>
		float timeToPass = 1f, timeToShoot = 1f;
		float timeToChangeDirection;
		float timeToDoShooting = 0f;
		float timeTakenToDoPass = 0f;
		float timeToTakeStepBack = 0f;

		/// <summary>
		/// Run speed at full stamina: 9 units per second, or 4.5 at minimum stamina.
		/// </summary>
		float speedFactor = 9f;
		float stoleSpeedFactor = 8f;
		Quaternion nameRotation;
		[HideInInspector]
		public float initialEndurance = 0.5f;

		// randoms
		private float randomZ_FW, randomZ_MF, randomZ_DF; // forwards , midfileds , defenders positions
		private float randomX_FW, randomX_MF, randomX_DF; // forwards , midfileds , defenders positions

		private Vector3 randomVec;
		/// <summary>
		/// Last tackle rolls for this player and the ball owner, set in OnCollisionStay.
		/// </summary>
		private float myStrong = 1f;
		private float oponentStrong = 1f;

		/// <summary>
		/// RESTING only turns the player toward the ball, so it stands still until GAME_STARTED
		/// arrives.
		/// </summary>
		void Awake ()
		{
			state = Player_State.RESTING;
		}

		// Use this for initialization
		void Start ()
		{
			// These lookups need a MatchManager and an object tagged "Ball" with a FootBall
			// component in the scene; the update code uses footBall every frame.
			_playerBody = GetComponent<Rigidbody> ();
			matchManager = (MatchManager)FindObjectOfType (typeof(MatchManager));
			footBall = GameObject.FindGameObjectWithTag ("Ball").GetComponent<FootBall> ();
			// OpponentTeam players attack "HomeGoal"; every other tag attacks "OppGoal".
			if (CompareTag ("OpponentTeam")) {
				goalPosition = GameObject.FindGameObjectWithTag ("HomeGoal").transform;
			} else {
				goalPosition = GameObject.FindGameObjectWithTag ("OppGoal").transform;
			}

			if (goalPosition == null) {
				Debug.Log ("Name  = " + name);
			}

			oppAITeamPlayers = GameObject.FindGameObjectsWithTag ("OpponentTeam");
			homeTeamPlayers = GameObject.FindGameObjectsWithTag ("HomeTeam");

			// Subscribing here means StartGamePlay, which reads footBall, can only run after the
			// ball has been found.
			SubscribeEvents ();
		}

		void OnDestroy ()
		{
			// Removes the three listeners that SubscribeEvents added.
			UnSubscribeEvents ();
		}

		void SubscribeEvents ()
		{
			// GAME_STARTED starts movement, GAME_TIME_UP freezes the player and a tactics update
			// rescales home strength.
			Messenger.AddListener (Events.GAME_STARTED, StartGamePlay);
			Messenger.AddListener (Mivarel.Events.GAME_TIME_UP, StopGamePlay);
			Messenger.AddListener<Tactics> (Mivarel.Events.GAME_HOME_TEAM_TACTICS_UPDATE, TacticsChange);
        }

		void UnSubscribeEvents ()
		{
			Messenger.RemoveListener (Events.GAME_STARTED, StartGamePlay);
			Messenger.RemoveListener<Tactics> (Mivarel.Events.GAME_HOME_TEAM_TACTICS_UPDATE, TacticsChange);
			Messenger.RemoveListener (Mivarel.Events.GAME_TIME_UP, StopGamePlay);
        }


    /// <summary>
    /// Rerolls the random offsets. Home players first walk back to initialPosition (GO_ORIGIN),
    /// which switches to MOVE_AUTOMATIC once they arrive during PLAYING; opponents start roaming at
    /// once.
    /// </summary>
    void StartGamePlay ()
		{
			SetRandomForAutomatic ();
			if (tag == "HomeTeam") {
				state = Player_State.GO_ORIGIN;
			} else {
				state = Player_State.MOVE_AUTOMATIC;
			}
		}


        /// <summary>
        /// Only home players respond. Strong is rebuilt from initialEndurance rather than scaled,
        /// so repeated changes don't compound, but the 0.5 + 0.5 mapping and role penalty from
        /// SetPlayerData are replaced. With initialEndurance 0.8: Attacking gives 1.0, Defencive
        /// 0.88 and Balanced 0.8.
        /// </summary>
        void TacticsChange (Tactics tac)
		{
			

			if (tag == "HomeTeam") {
				switch (tac) {

				case Tactics.Attacking:
					Strong = initialEndurance * 1.25f;
					break;

				case Tactics.Defencive:
					Strong = initialEndurance * 1.1f;
					break;


				case Tactics.Balanced:
					Strong = initialEndurance;
					break;

				default:
					break;

				}
			}
		}

		void StopGamePlay ()
		{
			// Update has no case for GAME_FINISHED and OnCollisionStay returns early on it, so the
			// player stops moving and touching the ball.
			state = Player_State.GAME_FINISHED;

		}

		// assigning data to the players as per match info
		public void SetPlayerData (SquadPlayer playerData)
		{
			// Replaced just below by the short form.
			playerName = playerData.knownName;

			// Splits on single spaces and keeps only the first two words: "First Second Third"
			// becomes "F. Second", and a one-word name stays as it is.
			string[] result = playerData.knownName.Split (' ');
			if (result.Length < 2) {
				playerName = result [0];
			} else {
				playerName = result [0].Substring(0,1) + ". " +  result [1];
			}

            jersyNumber.text = playerData.jerseyNumber;
			// float.Parse throws FormatException on non-numeric text and follows the current
			// culture; "70" gives 0.7 and Strong 0.85.
			initialEndurance = float.Parse (playerData.endurance) / 100f;
			Strong = initialEndurance * 0.5f + 0.5f; // converting to range of 0.5f to 1

			int difference = SquadPlayerRole.GetDifferenceInRole (playerData.actualRole, SquadPlayerRole.GetRoleInPosition (playerData.positionPlayer));
			// Each role step costs 0.1: a difference of 2 turns 0.85 into 0.65.
			Strong -= difference * 0.1f; // the more diffence, the more penatly on endurance


			positionPlayer = playerData.positionPlayer;


			// SetPosition also parses the role into playerPosition and moves the player to its
			// kickoff spot.
			SetPosition (playerData);

		}

		/// <summary>
		/// Scales the current Strong, so each extra call compounds (two Attacking calls give a
		/// defender 0.81x). Needs matchManager to be assigned. Roles not listed, and Balanced, are
		/// left unchanged.
		/// </summary>
		public void SetHomeTaticsInfo ()
		{
			switch (positionPlayer) {

			case "DC":
			case "DL":
			case "DR":
				if (matchManager.homeTeamTactics == Tactics.Attacking) {
					Strong = Strong * 0.9f;
				} else if (matchManager.homeTeamTactics == Tactics.Defencive) {
					Strong = Strong * 1.1f;
				}
				break;

			case "ST":
			case "AML":
			case "AMR":
				if (matchManager.homeTeamTactics == Tactics.Attacking) {
					Strong = Strong * 1.1f;
				} else if (matchManager.homeTeamTactics == Tactics.Defencive) {
					Strong = Strong * 0.9f;
				}
				break;


			}
		}

		/// <summary>
		/// Needs matchManager already assigned, either by Start or by the caller since the field is
		/// public. Unlike the home path, no role-mismatch penalty is applied.
		/// </summary>
		public void SetAIPlayerData (SquadPlayer playerData, int index)
		{
			// The int overload of Random.Range(0, 2) returns 0 or 1, so index 3 gets jersey 5 or
			// 16.
			jersyNumber.text = (2 + index + UnityEngine.Random.Range (0, 2) * 11).ToString ();
			playerName = "Player " + jersyNumber.text;

            SetAIPosition (playerData);
			initialEndurance = float.Parse (playerData.endurance) / 100f;
			Strong = initialEndurance * 0.5f + 0.5f;
			// The same 0.9 and 1.1 defender and attacker factors as SetHomeTaticsInfo, but using
			// the AI team's tactics.
			switch (playerData.positionPlayer) {

			case "DC":
			case "DL":
			case "DR":
				if (matchManager.aiTeamTactics == Tactics.Attacking) {
					Strong = Strong * 0.9f;
				} else if (matchManager.aiTeamTactics == Tactics.Defencive) {
					Strong = Strong * 1.1f;
				}
				break;

			case "ST":
			case "AML":
			case "AMR":
				if (matchManager.aiTeamTactics == Tactics.Attacking) {
					Strong = Strong * 1.1f;
				} else if (matchManager.aiTeamTactics == Tactics.Defencive) {
					Strong = Strong * 0.9f;
				}
				break;


			}
		}


		#region IMP_FUNCTIONS

		/// <summary>
		/// Integer overloads of Random.Range exclude the maximum, so randomX_FW is 20..44 and the
		/// randomVec x is 0..3.
		/// </summary>
		public void SetRandomForAutomatic ()
		{
			randomX_FW = Random.Range (20, 45);
			randomX_MF = Random.Range (6, 35);
			randomX_DF = Random.Range (10, 45);
			randomZ_FW = Random.Range (-25, 25);
			randomZ_MF = Random.Range (-25, 25);
			randomVec = new Vector3 (Random.Range (0, 4), 0, Random.Range (-4, 4));

			// Defenders' z spread is narrower when the ball is on their defending side: opponents
			// get -10..9 when ball x > 0, home players -12..11 when ball x < 0, and otherwise
			// -30..29.
			if (gameObject.tag == "OpponentTeam") {
				Vector3 pos = footBall.transform.position;
				if (pos.x > 0) {
					randomZ_DF = Random.Range (-10, 10);
				} else {
					randomZ_DF = Random.Range (-30, 30);
				}
			} else {
				if (footBall.transform.position.x < 0) {
					randomZ_DF = Random.Range (-12, 12);
				} else {
					randomZ_DF = Random.Range (-30, 30);
				}
			}
		}

		void AI_Team_Controlling_Ball ()
		{
            // The turn is applied per frame, not scaled by time: a goal straight to the side gives
            // inputSteer 1 and 10 degrees every frame.
            Vector3 localPos = transform.InverseTransformPoint (goalPosition.position);
			inputSteer = localPos.x / localPos.magnitude;
			transform.Rotate (0f, inputSteer * 10f, 0f);
			float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
			actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed ;
			transform.position += actualVelocityPlayer;


			timeToPass -= Time.deltaTime;

			// if no one in front, try to pass to other team members
			if (timeToPass < 0) {
				// A pass is tried when NoOneInFront reports a team-mate level with this player;
				// the timer is rerolled either way.
				if (NoOneInFront (oppAITeamPlayers)==true) {
					timeToPass = Random.Range (0.5f, 1.5f) * TIME_TO_PASS_MULTIPLIER;
					timeTakenToDoPass = 0;
					state = Player_State.PASSING;
					timeToBeSelectable = 1f;
					temporallyUnselectable = true;

				} else {
					timeToPass = Random.Range (0.5f, 1.5f) * TIME_TO_PASS_MULTIPLIER;	
				}
			}
		
			var distance = (goalPosition.position - transform.position).magnitude; 
			Vector3 posInLocalSpace = transform.InverseTransformPoint (goalPosition.position);

			// Product of two 0..0.5 draws times 40: a range of 0..10 weighted toward small values
			// (0.25 * 0.25 * 40 = 2.5).
			float shootFactor = Random.RandomRange (0.0f, 0.5f) * Random.RandomRange (0f, 0.5f) * 40f;

			// Checked after the pass test, so on a frame where both match, SHOOTING overrides
			// PASSING. The goal must be ahead (local z > 0).
			if (distance < maxDistanceFromGoal + shootFactor && posInLocalSpace.z > 0) {
				timeToDoShooting = 0f;
				state = Player_State.SHOOTING;
				timeToBeSelectable = 1f;
				temporallyUnselectable = true;

			}


		}

	
		/// <summary>
		/// Returns true as soon as another player is within 5 units forward or back along this
		/// player's facing, however far to the side. An empty array, or one holding only this
		/// player, gives false.
		/// </summary>
		bool NoOneInFront (GameObject[] team_players)
		{
			foreach (var player in team_players) {
				var posInLocalSpace = transform.InverseTransformPoint (player.transform.position);
				if (player != gameObject && Mathf.Abs (posInLocalSpace.z) < 5f ) {
					return true;
				}
			}
			return false;
		}

		void Home_Team_Controlling_Ball ()
		{
            // Dribbling works as in AI_Team_Controlling_Ball; only the shooting rule differs.
            Vector3 localPos = transform.InverseTransformPoint (goalPosition.position);
			inputSteer = localPos.x / localPos.magnitude; 
			// if next position is towards left  then this ration is less towards -1 
			// if next position is towards right , then this ration is less towards +1

			transform.Rotate (0f, inputSteer * 10f, 0f);
			float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
			actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed ;
			transform.position += actualVelocityPlayer;


			timeToPass -= Time.deltaTime;

			// if no one in front, try to pass to other team members
			if (timeToPass < 0) {
				if (NoOneInFront (homeTeamPlayers)==true) {
					timeToPass = Random.Range (0.5f, 1.5f) * TIME_TO_PASS_MULTIPLIER;
					timeTakenToDoPass = 0;
					state = Player_State.PASSING;
					timeToBeSelectable = 1f;
					temporallyUnselectable = true;
				} else {
					timeToPass = Random.Range (0.5f, 1.5f) * TIME_TO_PASS_MULTIPLIER;	
				}
			}
		
			var distance = (goalPosition.position - transform.position).magnitude; 
			Vector3 posInLocalSpace = transform.InverseTransformPoint (goalPosition.position);

			float shootFactor = Random.RandomRange (0.0f, 0.5f) * Random.RandomRange (0f, 0.5f) * 40f;

			timeToShoot -= Time.deltaTime;
			// Two rules: shoot any time within 80% of the range, or within the full range once
			// timeToShoot has expired. With shootFactor 2.5 that is 26 units always and 32.5 after
			// the timer.
			if (((distance < (maxDistanceFromGoal + shootFactor) * 0.8f) && posInLocalSpace.z > 0 ) || (timeToShoot < 0 && distance < maxDistanceFromGoal + shootFactor && posInLocalSpace.z > 0 )) {
				timeToDoShooting = 0f;
				state = Player_State.SHOOTING;
				timeToBeSelectable = 1f;
				temporallyUnselectable = true;
			}

			// nullifying shoot time 
			if (timeToShoot < 0) {
				// The timer is rerolled to 1..2 s whenever it expires, whether or not a shot was
				// taken.
				timeToShoot = Random.RandomRange (1f, 2f);
			}
		
		
		}

		/// <summary>
		/// Finds the selectable other player nearest the ball, measured in the ball's local space
		/// (scaled by the ball's transform). Returns null if no one qualifies within 1000.
		/// </summary>
		GameObject SearchPlayerNearBall (GameObject[] arrayPlayers)
		{
			GameObject minDistPlayer = null;

			float minDist = 1000f;
			foreach (var player in arrayPlayers) {
				if (player != gameObject) {

					if (player.GetComponent<FootballPlayer> ().temporallyUnselectable == false) {

						var posInLocalSpace = footBall.transform.InverseTransformPoint (player.transform.position);
						var distnaceFactor = posInLocalSpace.magnitude;
						if (distnaceFactor < minDist) {
							minDist = distnaceFactor;
							minDistPlayer = player;
						}
					}
				}
			}

			return minDistPlayer;

		} // eof

		#endregion

		void LateUpdate ()
		{
			// to stop rotation in character ...
			transform.eulerAngles = new Vector3 (0f, transform.localEulerAngles.y, 0f);
			// The jersey number keeps a fixed world rotation each frame however the player turns.
			jersyNumber.transform.eulerAngles = new Vector3 (90f, 0f, 0f);
		}

	

		// Update is called once per frame
		void Update ()
		{
			if (footBall.owner != null) {
				// Keeps its previous value while the ball is loose.
				isBallHome = (footBall.owner.tag == "HomeTeam") ? true : false;
			}

			// gradually increase stamina
			stamina += 2f * Time.deltaTime;
			stamina = Mathf.Clamp (stamina, 1, STAMINA_DIVIDER);

			switch (state) {
			// Both waiting states do nothing; the player stands until another component changes
			// its state.
			case Player_State.WAIT_FOR_FREE_KICK:
				{
				
					break;
				}

			case Player_State.WAIT_FOR_CORNER_COMPLETE:
				{

				}
				break;
			case Player_State.CHANGE_DIRECTION:
				{
					// This counter is only increased here, so it keeps adding up across entries
					// into this state. Past 0.5 s the collider comes back, the player turns around
					// and takes the ball forward.
					timeToChangeDirection += Time.deltaTime;
					if (timeToChangeDirection > 0.5f) {
						gameObject.GetComponent<CapsuleCollider> ().enabled = true;
						transform.forward = -transform.forward;
						state = Player_State.AI_TEAM_CONTROLLING;
					}

				}
				break;

			case Player_State.AI_TEAM_CONTROLLING: // controlling ball , frame by frame

				
                // Only opponents dribble here; a home player in this state stands still.
                if (gameObject.tag == "OpponentTeam")
                {
                    AI_Team_Controlling_Ball();
                }
				break;

			case Player_State.HOME_TEAM_CONTROLLING: // controlling ball , frame by frame

                Home_Team_Controlling_Ball();
				break;
			// Moves one frame forward, then hands over to the team's dribbling state on the same
			// frame.
			case Player_State.PICK_BALL: // when ball is owned by me, just pick it for some seconds ...
				{
                    float speed = Mathf.Clamp(stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                    actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
                    transform.position += actualVelocityPlayer;
					
					if (gameObject.tag == "HomeTeam") {
						state = Player_State.HOME_TEAM_CONTROLLING;
					} else {
						state = Player_State.AI_TEAM_CONTROLLING;
					}
				
				break;
			}
			
			case Player_State.SHOOTING:

				// Lasts one frame: the kick happens only if this player still owns the ball, and
				// the state always moves on to MOVE_AUTOMATIC.
				timeToDoShooting += Time.deltaTime;

				if (footBall.owner == gameObject) {

					// Clearing the owner before setting the velocity releases the ball before it
					// is launched.
					footBall.owner = null;

					if (tag == "OpponentTeam") {

						// Aims 1.5 units above the goal's origin, shifted sideways by an integer
						// from -4..3.
						Vector3 hitPos = goalPosition.position + new Vector3 (0, 1.5f, Random.Range (-4, 4));

						// look directly towards goal 
						Vector3 targetDir = hitPos - transform.position;
						Vector3 targetForce = targetDir.normalized;

						// lob the ball
						float targetYForce = Random.Range (0f, 5f);

						// direct to the goal 
						float targetKickForce = MAX_KICK_FORCE * Strong * KICK_FORCE_MULTIPLIER;

						// Replaces the ball's velocity outright. The vertical part is the raw 0..5
						// lift, not scaled by kick force.
						footBall.gameObject.GetComponent<Rigidbody> ().velocity = new Vector3 (targetForce.x * targetKickForce, targetYForce, targetForce.z * targetKickForce);
						// The volume is refreshed from Globals on each kick, so a setting change
						// applies to the next one.
						if(Globals.isSoundOn){
							GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
							GetComponent<AudioSource>().Play();
						}
					} else {

						// for own team , it is time to just empty the shoot...
						Vector3 hitPos = goalPosition.position + new Vector3 (0, 1.5f, Random.Range (-4, 4));

						// look directly towards goal 
						Vector3 targetDir = hitPos - transform.position;
						Vector3 targetForce = targetDir.normalized;

						// lob the ball
						float targetYForce = UnityEngine.Random.Range (0f, 5f);

						// direct to the goal 
						float targetKickForce = MAX_KICK_FORCE * Strong;
						// For Strong below 0.5 the force is multiplied by (1.5 - Strong): 0.4
						// gives 70 * 0.4 * 1.1 = 30.8, then 43.1 after the multiplier. Exactly 0.5
						// keeps the default 35, which becomes 49.
						if (Strong > 0.5f) {
							targetKickForce = MAX_KICK_FORCE * Strong;
						} else if (Strong < 0.5f) {
							targetKickForce = MAX_KICK_FORCE * Strong * (1.5f - Strong);
						}

						targetKickForce *= KICK_FORCE_MULTIPLIER;

						footBall.gameObject.GetComponent<Rigidbody> ().velocity = new Vector3 (targetForce.x * targetKickForce, targetYForce, targetForce.z * targetKickForce);
						if(Globals.isSoundOn){
							GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
							GetComponent<AudioSource>().Play();
						}
					}
				}

				SetRandomForAutomatic ();
				state = Player_State.MOVE_AUTOMATIC;
				break;
		
			case Player_State.PASSING:

				// The pass is worked out only if this player still owns the ball. If someone else
				// took it, the state stays PASSING and the counter just grows.
				timeTakenToDoPass += Time.deltaTime;
				if (footBall.owner == gameObject) {

					footBall.owner = null;

					// Finding closest target 
					GameObject closestPlayer = null;
					float closestDist = 1000f;

					if (tag == "OpponentTeam") {

						// find the player who is somewhat behind ME 
						foreach (var player in oppAITeamPlayers) {
							if (player != gameObject) {

								var localPosOfOppToMe = transform.InverseTransformPoint (player.transform.position);
								var distnaceFactor = localPosOfOppToMe.magnitude;


								float fwdValue = Mathf.Abs (localPosOfOppToMe.z);

								// range of pass is limited in following area
								if (fwdValue < 5f && distnaceFactor < 15f) {
									// closer towards goal...
									if (player.transform.position.x < transform.position.x ) {
										if (Mathf.Abs(localPosOfOppToMe.x) < 5f && (fwdValue < closestDist)) {
											closestDist = fwdValue;
											closestPlayer = player;
										}
									}
								}
							}
						}
					} else { // home team
						// Home receivers must be within 15 units, 5 forward or back and 10
						// sideways, at a higher world x; the lowest distance + |local z| wins. A
						// team-mate at local (6, 0, 3) scores about 9.7.
						foreach (var player in homeTeamPlayers) {
							if (player != gameObject) {
								var localPosOfOppToMe = transform.InverseTransformPoint (player.transform.position);
								var distnaceFactor = localPosOfOppToMe.magnitude;


								float fwdValue = Mathf.Abs (localPosOfOppToMe.z);
								// range of pass is limited in following area
								// consider distanceFactor in small team
								if (distnaceFactor < 15f && fwdValue < 5f) {
									if (player.transform.position.x > transform.position.x) {
											if (Mathf.Abs(localPosOfOppToMe.x) < 10f && (distnaceFactor + fwdValue < closestDist)) {
											closestDist = distnaceFactor + fwdValue;
											closestPlayer = player;
										}
									}
								}
							}
						}
					}

					// 1000 is the sentinel for no receiver found.
					if (closestDist != 1000f) {
						// closest match found, time to pass the ball :D
					
						// making others to wait for pass 
						if (gameObject.tag == "HomeTeam") {
							foreach (var x in homeTeamPlayers) {
								if (x != gameObject) {
									x.GetComponent<FootballPlayer> ().timeToWaitForPass = 1.0f;
									x.GetComponent<FootballPlayer> ().state = Player_State.WAIT_FOR_PASS;
								}
							}

						} else if (gameObject.tag == "OpponentTeam") {
							foreach (var x in oppAITeamPlayers) {
								if (x != gameObject) {
									x.GetComponent<FootballPlayer> ().timeToWaitForPass = 1.0f;
									x.GetComponent<FootballPlayer> ().state = Player_State.WAIT_FOR_PASS;
								}
							}
						}

						closestPlayer.GetComponent<FootballPlayer> ().timeToWaitForPass = 1.0f;
						closestPlayer.GetComponent<FootballPlayer> ().state = Player_State.WAIT_FOR_PASS;

						Vector3 targetForce = (closestPlayer.transform.position - transform.position).normalized;
						// Force is distance * 1.4, clamped to 20..45, then * 1.2, giving 24..54. A
						// 10-unit pass gives 14, clamped to 20, then 24 along the ground and 6
						// upward.
						float targetKickForce = (closestPlayer.transform.position - transform.position).magnitude * KICK_FORCE_MULTIPLIER;
                      

                        // to make sure force is always constant
						targetKickForce = Mathf.Clamp (targetKickForce, 20f, 45f) * PASS_FORCE_MULTIPLIER; // PASS_FORCE_MULTIPLIER is to fix and improve pass 
                      
                        footBall.gameObject.GetComponent<Rigidbody> ().velocity = new Vector3 (targetForce.x * targetKickForce, targetKickForce / 4f, targetForce.z * targetKickForce);

                        if(Globals.isSoundOn){
							GetComponent<AudioSource>().volume = Globals.gameEffectsVolume;
							GetComponent<AudioSource>().Play();
						}
					} else {
						// With no receiver the player keeps the ball with a 0.5..2 s timer and
						// dribbles on the same frame. That step cannot pass again, because the
						// timer is positive, but it may switch to SHOOTING.
						timeToPass = Random.Range (1, 4f) * TIME_TO_PASS_MULTIPLIER;
						footBall.owner = gameObject;
						if (gameObject.tag == "OpponentTeam") {
							state = Player_State.AI_TEAM_CONTROLLING;
							AI_Team_Controlling_Ball ();
						} else {
							state = Player_State.HOME_TEAM_CONTROLLING;
							Home_Team_Controlling_Ball ();
						}
					}

					SetRandomForAutomatic ();

					// Only a completed pass leaves the state at PASSING; after the fallback the
					// dribbling or shooting state is kept.
					if (state == Player_State.PASSING) {    // just to avoid extra state change
						state = Player_State.MOVE_AUTOMATIC;
					}
				}

				break;

			case Player_State.WAIT_FOR_PASS:
				// The receiver normally leaves this state through OnCollisionStay; otherwise
				// everyone returns to roaming after 1 s.
				timeToWaitForPass -= Time.deltaTime;
				if (timeToWaitForPass < 0f) {
					timeToWaitForPass = 1.0f;
					state = Player_State.MOVE_AUTOMATIC;
				}
				break;
		
			case Player_State.GO_ORIGIN: // after kickoff , get back to original, follow the ball 
                {
                    // Arrival is within 0.2 units. After that the player snaps to the spot and
                    // faces the ball, staying there until the match is PLAYING.
                    Vector3 localPos = transform.InverseTransformPoint (initialPosition);

                    if (localPos.magnitude <= 0.2f) {
					transform.position = initialPosition;
						transform.LookAt (new Vector3 (footBall.GetComponent<Transform> ().position.x, transform.position.y, footBall.GetComponent<Transform> ().position.z));

						if (matchManager.state == MatchManager.GamePlayState.PLAYING) {
							SetRandomForAutomatic ();
							state = Player_State.MOVE_AUTOMATIC;
						}
					} else {
						transform.LookAt (initialPosition);
						float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
						actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
						transform.position += actualVelocityPlayer;
					}

					break;

				}


			// post kick off
			case Player_State.GO_MY_HALF:
				{

					// The team taking the kickoff sends its isStartPos players to initialStartPos
					// instead.
					Vector3 targetPos = initialMyHalfPos;
					if (isStartPos) {
						if (gameObject.tag == "HomeTeam" && matchManager.isKickOff_HomeTeam == true) {
							targetPos = initialStartPos;
						} else if (gameObject.tag == "OpponentTeam" && matchManager.isKickOff_HomeTeam == false) {
							targetPos = initialStartPos;
						}
					}
						
					Vector3 localPos = transform.InverseTransformPoint (targetPos);

					// Unlike GO_ORIGIN, GO_CORNER and GO_FREEKICK, this state starts roaming on
					// arrival without waiting for PLAYING.
					if (localPos.magnitude <= 0.2f) {
						transform.position = targetPos;
						transform.LookAt (new Vector3 (footBall.GetComponent<Transform> ().position.x, transform.position.y, footBall.GetComponent<Transform> ().position.z));

						SetRandomForAutomatic ();
						state = Player_State.MOVE_AUTOMATIC;
					} else {
						transform.LookAt (targetPos);
						float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
						actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
						// speed up in this case
						actualVelocityPlayer *= 1.5f;
						transform.position += actualVelocityPlayer;
					}
					break;

				}


			case Player_State.GO_CORNER:
				{

					// Same arrive, face the ball and wait for PLAYING pattern as GO_ORIGIN.
					Vector3 localPos = transform.InverseTransformPoint (cornerPos);

					if (localPos.magnitude <= 0.2f) {
						transform.position = cornerPos;
						transform.LookAt (new Vector3 (footBall.GetComponent<Transform> ().position.x, transform.position.y, footBall.GetComponent<Transform> ().position.z));

						if (matchManager.state == MatchManager.GamePlayState.PLAYING) {
							SetRandomForAutomatic ();
							state = Player_State.MOVE_AUTOMATIC;
						}
					} else {
						transform.LookAt (cornerPos);
						float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
						actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
						transform.position += actualVelocityPlayer;
					}

					break;
				}

			case Player_State.GO_FREEKICK:
				{

					// Same arrive, face the ball and wait for PLAYING pattern as GO_ORIGIN.
					Vector3 localPos = transform.InverseTransformPoint (freekickPos);

					if (localPos.magnitude <= 0.2f) {
						transform.position = freekickPos;
						transform.LookAt (new Vector3 (footBall.GetComponent<Transform> ().position.x, transform.position.y, footBall.GetComponent<Transform> ().position.z));

						if (matchManager.state == MatchManager.GamePlayState.PLAYING) {
							SetRandomForAutomatic ();
							state = Player_State.MOVE_AUTOMATIC;
						}
					} else {
						transform.LookAt (freekickPos);
						float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
						actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
						transform.position += actualVelocityPlayer;
					}

					break;
				}

			case Player_State.MOVE_AUTOMATIC:
				{
					// Target priority: the ball if isBallFollow, then the ball for an engaged
					// defender, then a new GetTargetPosition after 1 s idle at the last target.
					bool isDefender = false;

					Vector3 balPos = footBall.transform.position;
					// Flattening the ball's height keeps the distance and LookAt horizontal.
					balPos.y =  transform.position.y;
					if (playerPosition == EPlayerPositions.DC || playerPosition == EPlayerPositions.DL ||
					    playerPosition == EPlayerPositions.DR) {
						
						Vector3 dirFromMe = balPos - transform.position;
						// A DC, DL or DR engages when the ball is within 25 units and more than 5
						// units past its initialPosition.x toward its own side. For a home DC at x
						// -30, a ball at x -40 that is 20 units away engages it.
						if (dirFromMe.magnitude < 25f) {
							if (gameObject.tag == "HomeTeam" && balPos.x < (initialPosition.x - 5f)) {
								isDefender = true;
							} else if (gameObject.tag == "OpponentTeam" && balPos.x > (initialPosition.x + 5f)) {
								isDefender = true;
							}
						}
					}

					if (isBallFollow) {
						posFinal = balPos;
					} else if (isDefender) { // defender
						posFinal = balPos;
					} else if (isTargetReached) {
						timeToRemove += Time.deltaTime;
						if (timeToRemove > 1f) {
							posFinal = GetTargetPosition ();
							isTargetReached = false;
							timeToRemove = 0f;
						}
					}

					Vector3 localPos = transform.InverseTransformPoint (posFinal);
					transform.LookAt (posFinal);
					// Arrival here is within 1 unit. Reaching the ball while following it also
					// marks the target reached, so roaming restarts 1 s after following stops.
					if (localPos.magnitude < 1.0) {
						// great , reached 
						if (isTargetReached == false) {
							isTargetReached = true;
							timeToRemove = 0f;
						}
					} else {
						float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
						actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
						if (!isBallFollow) {
							// Roaming and defender chases run at 0.6 speed: 5.4 units per second
							// at full stamina.
							actualVelocityPlayer *= 0.6f;
						}
						transform.position += actualVelocityPlayer;
					}
					break;
				}

			// used when match is on idle mode
			case Player_State.RESTING:
				{
					// Turns to face the ball at the player's own height and does not move.
					transform.LookAt (new Vector3 (footBall.GetComponent<Transform> ().position.x, transform.position.y, footBall.GetComponent<Transform> ().position.z));
					break;
				}

			case Player_State.ONE_STEP_BACK:
				{

                        // Reset by the tackle code. The backward step still happens on the frame
                        // the state switches back to roaming.
                        timeToTakeStepBack += Time.deltaTime;
                        if (timeToTakeStepBack > 0.5f) {
                            SetRandomForAutomatic();
                            state = Player_State.MOVE_AUTOMATIC;
                        }
                        float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
                        transform.position -= transform.forward * speedFactor * Time.deltaTime * speed;
                    break;
                        }
                    

			case Player_State.STOLE_BALL:
				{
					// Turns toward the ball at up to 20 degrees per frame while running forward.
					Vector3 localPos = transform.InverseTransformPoint (footBall.transform.position);
					inputSteer = localPos.x / localPos.magnitude;
					transform.Rotate (0f, inputSteer * 20f, 0f);
					float speed = Mathf.Clamp (stamina / STAMINA_DIVIDER, STAMINA_MIN, STAMINA_MAX);
					actualVelocityPlayer = transform.forward * speedFactor * Time.deltaTime * speed;
					transform.position += actualVelocityPlayer;
					break;
				}
			}

			// Counts down every frame in every state, so assigning 1 before Update gives about 1 s
			// of being unable to take the ball.
			timeToBeSelectable -= Time.deltaTime;
			if (timeToBeSelectable < 0) {
				temporallyUnselectable = false;
			} else {
				temporallyUnselectable = true;
			}
		} // eof Update ()

		// this is used to set the last which stroke the ball 
		// this information is saved in matchManager's lastTouched player var.
		void OnCollisionEnter (Collision coll)
		{
			// Any touch during PLAYING counts, including the owner's own dribbling contacts.
			if (coll.collider.CompareTag ("Ball")) {
				if (matchManager.state == MatchManager.GamePlayState.PLAYING) {
					matchManager.lastTouched = gameObject;	
				}
			}
		}



		void OnCollisionStay (Collision coll)
		{

			// Runs every physics step while touching anything; the checks below exit before any
			// ball logic when the match is over or not in PLAYING.
			if (state == Player_State.GAME_FINISHED) {
				// shouldn't be colliding when game is finished
				return;
			}

			if (matchManager.state != MatchManager.GamePlayState.PLAYING) {
                return;
			}

			

			if (coll.collider.CompareTag ("Ball")) {

				// Unselectable players can neither tackle nor pick up the ball, which stops a
				// passer or shooter from grabbing it straight back.
				if (gameObject.GetComponent<FootballPlayer> ().temporallyUnselectable == false) {

					// A contest happens only when the ball has an owner from the other tag.
					if (footBall.owner && footBall.owner.tag != gameObject.tag) { // dispute ...
						

						if (gameObject.CompareTag ("OpponentTeam") || gameObject.CompareTag ("HomeTeam")) {
							var myBaseStrong = Strong;
							var ownerBaseStrong = footBall.owner.GetComponent<FootballPlayer> ().Strong;

							// The home side always gets the larger 0..0.5 bonus, whether it is
							// tackling or holding. A home 0.8 against an opponent 0.9 rolls
							// 0.8..1.3 against 0.9..1.2.
							if (gameObject.tag == "HomeTeam") {
								myStrong = myBaseStrong + UnityEngine.Random.Range (0f, 0.5f);
								oponentStrong = ownerBaseStrong + UnityEngine.Random.Range (0f, 0.3f);
							} else if (gameObject.tag == "OpponentTeam") {
								myStrong = myBaseStrong + UnityEngine.Random.Range (0f, 0.3f);
								oponentStrong = ownerBaseStrong + UnityEngine.Random.Range (0f, 0.5f);
							}


							// Ties go to the challenger. A loser steps back and is unselectable
							// for 0.5 s.
							if (myStrong < oponentStrong) {
								// lost the ball, go back
								timeToTakeStepBack = 0f;
								gameObject.GetComponent<FootballPlayer> ().state = Player_State.ONE_STEP_BACK;
								gameObject.GetComponent<FootballPlayer> ().timeToBeSelectable = 0.5f;
								gameObject.GetComponent<FootballPlayer> ().temporallyUnselectable = true;
							} else {

								// The previous owner steps back and is locked out for 2 s; then
								// the challenger becomes owner and enters PICK_BALL.
								footBall.owner.GetComponent<FootballPlayer> ().timeToTakeStepBack = 0f;
								footBall.owner.GetComponent<FootballPlayer> ().state = Player_State.ONE_STEP_BACK;
								footBall.owner.GetComponent<FootballPlayer> ().timeToBeSelectable = 2.0f;
								footBall.owner.GetComponent<FootballPlayer> ().temporallyUnselectable = true;
								footBall.owner = gameObject;
								footBall.owner.GetComponent<FootballPlayer> ().state = Player_State.PICK_BALL;

								// stole the ball,  pick ball

							}
						}


					} else {
						// A loose ball, or one held by a team-mate, is taken if it is under 4
						// units high in this player's local space; a team-mate's ownership moves
						// to this player.
						if (transform.InverseTransformPoint (footBall.gameObject.transform.position).y < 4f) {
							// if ball is wihin x meter of my position , then take it to own
							coll.rigidbody.rotation = Quaternion.identity;
							GameObject go = coll.collider.transform.gameObject;
							go.GetComponent<FootBall> ().owner = gameObject;
							if (gameObject.tag == "HomeTeam") {
								state = Player_State.HOME_TEAM_CONTROLLING;
							} else if (gameObject.tag == "OpponentTeam") {
								state = Player_State.AI_TEAM_CONTROLLING;
							}
						}
					}
				}

			}
		}


		#region POSTIONS

		/// <summary>
		/// Maps squad coordinates to the pitch: x = 45, y = 35 gives kickoff spot (0, 1.5, 26.6)
		/// and formation spot (40, 1.5, 26.6). Enum.Parse throws ArgumentException for a role name
		/// not in EPlayerPositions.
		/// </summary>
		public void SetPosition (SquadPlayer playerData)
		{
			float x = playerData.x;
			float y = playerData.y;
			playerPosition = (EPlayerPositions)Enum.Parse (typeof(EPlayerPositions), playerData.positionPlayer);
			initialMyHalfPos = new Vector3 (x * 40f / 90f - 20f, 1.5f, y * 60f / 79f); // 90 x 80 , center=45,35
			// The magnitude includes the height of 1.5, and the height is reset after scaling. x =
			// 36, y = 5 gives (-4, 1.5, 3.8), which is scaled to about (-7.0, 1.5, 6.6).
			if (initialMyHalfPos.magnitude < 10f) {
				initialMyHalfPos =  initialMyHalfPos * 10f / initialMyHalfPos.magnitude;
				initialMyHalfPos.y = 1.5f;
			}
			initialPosition = new Vector3 (x * 80f / 90f, 1.5f, y * 60f / 79f); // 90 x 80 , center=45,35
			transform.position = initialMyHalfPos;

			// convert x to k
			float k = 0f;
			// k is the player's fraction across its role area, 0 at the left edge and 1 at the
			// right. It stays 0 if the role is not listed; if the role appears more than once, the
			// last entry wins.
			foreach (var item in SquadPlayerRole.roleAreas) {
				if (item.roleName == playerData.positionPlayer) {
					// user maybe playing out of role , little bit 
					k = (x - (item.pos.x - item.size.x / 2f)) / item.size.x; // a constant moved 
				}
			}

			// Each range is shifted by up to 10 units by k: a DC with k 0.5 roams from -40 to -12.
			// Roles not listed keep their previous minPos and maxPos.
			if (playerData.positionPlayer == "DC") {
				minPos = -45 + k * 10f;
				maxPos = -17 + k * 10f;
			} else if (playerData.positionPlayer == "DMC") {
				minPos = -30 + k * 10f;
				maxPos = -2 + k * 10f;
			} else if (playerData.positionPlayer == "MC") {
				minPos = -23 + k * 10f;
				maxPos = 5 + k * 10f;
			} else if (playerData.positionPlayer == "AMC") {
				minPos = -12 + k * 10f;
				maxPos = 26 + k * 10f;
			} else if (playerData.positionPlayer == "ST") {
				minPos = -3 + k * 10f;
				maxPos = 35 + k * 10f;
			} else if (playerData.positionPlayer == "DL" || playerData.positionPlayer == "DR") {
				minPos = -40 + k * 10f;
				maxPos = -10 + k * 10f;
			} else if (playerData.positionPlayer == "ML" || playerData.positionPlayer == "MR") {
				minPos = -25 + k * 10f;
				maxPos = 10 + k * 10f;
			} else if (playerData.positionPlayer == "AML" || playerData.positionPlayer == "AMR") {
				minPos = -10 + k * 10f;
				maxPos = +30 + k * 10f;
			}

		}

		/// <summary>
		/// Mirrors SetPosition through the origin, so the AI side's coordinates are negated.
		/// </summary>
		public void SetAIPosition (SquadPlayer playerData)
		{
			float x = playerData.x;
			float y = playerData.y;

			playerPosition = (EPlayerPositions)Enum.Parse (typeof(EPlayerPositions), playerData.positionPlayer);
			initialMyHalfPos = new Vector3 (-x * 40f / 90f + 20f, 1.5f, -y * 60f / 79f); // 90 x 80 , center=45,35			
			initialPosition = new Vector3 (-x * 80f / 90f, 1.5f, -y * 60f / 79f); // 90 x 80 , center=45,35
			// initial position is less considerable in dynamic
			initialPosition += new Vector3 (UnityEngine.Random.Range (2f, 4f), 0, UnityEngine.Random.Range (-2, 2));
			if (initialMyHalfPos.magnitude < 10f) {
				initialMyHalfPos =  initialMyHalfPos * 10f / initialMyHalfPos.magnitude;
				initialMyHalfPos.y = 1.5f;
			}

			transform.position = initialMyHalfPos;


			// convert x to k
			float k = 0f;
			foreach (var item in SquadPlayerRole.roleAreas) {
				if (item.roleName == playerData.positionPlayer) {
					// user maybe playing out of role , little bit 
					k = (x - (item.pos.x - item.size.x / 2f)) / item.size.x; // a constant moved 
				}
			}

			// These ranges mirror the home side's, so an AI DC roams at positive x, from 7 to 35
			// plus k * 10.
			if (playerData.positionPlayer == "DC") {
				minPos = 7 + k * 10f;
				maxPos = 35 + k * 10f;
			} else if (playerData.positionPlayer == "DMC") {
				minPos = -8 + k * 10f;
				maxPos = 20 + k * 10f;
			} else if (playerData.positionPlayer == "MC") {
				minPos = -23 + k * 10f;
				maxPos = 10 + k * 10f;
			} else if (playerData.positionPlayer == "AMC") {
				minPos = -35 + k * 10f;
				maxPos = 3 + k * 10f;
			} else if (playerData.positionPlayer == "ST") {
				minPos = -45 + k * 10f;
				maxPos = -7 + k * 10f;
			} else if (playerData.positionPlayer == "DL" || playerData.positionPlayer == "DR") {
				minPos = +10 + k * 10f;
				maxPos = 30 + k * 10f;
			} else if (playerData.positionPlayer == "ML" || playerData.positionPlayer == "MR") {
				minPos = -10 + k * 10f;
				maxPos = 15 + k * 10f;
			} else if (playerData.positionPlayer == "AML" || playerData.positionPlayer == "AMR") {
				minPos = -35 + k * 10f;
				maxPos = k * 10f; // instea of 0 , we are adding to 
			}

		}


		public Vector3 GetTargetPosition ()
		{
            float k;

			// A ball x of -60 maps to 0 and 60 to 1; Mathf.Lerp clamps k outside that range.
			k = (matchManager.footBall.transform.localPosition.x + 60f) / 120f;

            // A DC with range -45..-17 and the ball at x 0 targets x -31 ± 5.
            float newX = Mathf.Lerp (minPos, maxPos, k) + Random.Range (-5f, 5f);
			// The player shifts toward the ball's side: initial z 10, ball z 35 and a draw of 12
			// give 22, clamped to ±35.
			float newZ = Mathf.Clamp (initialPosition.z + Random.Range (10f, 15f) * matchManager.footBall.transform.localPosition.z / 35f, -35f, 35f);
			return new Vector3 (newX, 1.5f, newZ);

		}

		#endregion





		public enum Player_State
		{
			RESTING,
			GO_ORIGIN,  // during idle mode
			GO_MY_HALF, // for kickoff 
			GO_CORNER,
			GO_FREEKICK,
			AI_TEAM_CONTROLLING,
			PASSING,
			SHOOTING,
			MOVE_AUTOMATIC,
			ONE_STEP_BACK,
			STOLE_BALL,
			HOME_TEAM_CONTROLLING,
			PICK_BALL,
			CHANGE_DIRECTION,
			WAIT_FOR_PASS,
			WAIT_FOR_FREE_KICK,
			WAIT_FOR_CORNER_COMPLETE,
			GAME_FINISHED,
		}
	}



}
