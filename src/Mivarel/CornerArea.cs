/*
 * Trigger volume at an end of the pitch that decides between a corner and sending everyone home
 * when the ball crosses it. During live play a player entering is sent to its origin. The ball
 * entering slows down, and this trigger's areas, save point and keeper are published to
 * MatchManager. The nearer of two corner markers becomes the corner source, and IsCorner then
 * checks the last toucher. On a corner, the two placement helpers scatter every player's cornerPos
 * over the published area colliders and the nearest attacker is made kicker; otherwise all players
 * return to origin.
 */
using UnityEngine;

namespace Mivarel
{
	public class CornerArea : MonoBehaviour {

		/// <summary>
		/// Corner markers; whichever is nearer the ball becomes MatchManager.cornerSource and the
		/// kicker's spot.
		/// </summary>
		public Transform downPosition;
		public Transform upPosition;
		/// <summary>
		/// Box colliders whose bounds the placement helpers sample. The helpers read them back
		/// through MatchManager, not from these fields.
		/// </summary>
		public GameObject area;
        public GameObject backUpArea;

        /// <summary>
        /// Only passed on to MatchManager when the ball enters; not read anywhere else here.
        /// </summary>
        public Transform goalSavePoint;
        public GameObject goalKeeper;
        

        private FootBall footBall;
		private MatchManager matchManager;

        /// <summary>
        /// Cached once in Start by tag, so later-tagged players are not placed or ordered.
        /// </summary>
        private GameObject[] oppAITeamPlayers;
        private GameObject[] homeTeamPlayers;

        
		// Use this for initialization
		void Start () {
			footBall = (FootBall)FindObjectOfType(typeof(FootBall));
			matchManager = GameObject.FindGameObjectWithTag("MatchManager").GetComponent<MatchManager>();

            oppAITeamPlayers = GameObject.FindGameObjectsWithTag("OpponentTeam");
            homeTeamPlayers = GameObject.FindGameObjectsWithTag("HomeTeam");
        }

        void OnTriggerEnter(Collider other)
        {
           
            // While MatchManager is in GOAL, anything entering this trigger is ignored.
            if (matchManager.state != MatchManager.GamePlayState.GOAL)
            {
                if (other.CompareTag("OpponentTeam") || other.CompareTag("HomeTeam"))
                {
                    // Only during live play; the 0.5 value is the player's countdown before it can
                    // be selected again.
                    if (matchManager.state == MatchManager.GamePlayState.PLAYING)
                    {
                        other.gameObject.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                        other.gameObject.GetComponent<FootballPlayer>().timeToBeSelectable = 0.5f;
                        other.gameObject.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                    }   
                }

                if (other.CompareTag("Ball") && matchManager.state == MatchManager.GamePlayState.PLAYING)
                {
                    // Slows the ball and detaches it from any carrier before the 2 second state
                    // timer starts.
                    footBall.GetComponent<Rigidbody>().velocity *= 0.5f;
                    footBall.owner = null;

                    matchManager.timeToChangeState = 2.0f;
                    // These writes must come before IsCorner, because the placement helpers read
                    // matchManager.areaCorner and backUpAreaCorner and the kicker's spot comes
                    // from cornerSource.
                    matchManager.areaCorner = area;
                    matchManager.backUpAreaCorner = backUpArea;
                    matchManager.saveGoalPos = goalSavePoint;
                    matchManager.goalKeeper_CurrentlyActive = goalKeeper;
                    matchManager.cornerTrigger = this.gameObject;

                    //RETRIEVE NEAREST CORNER
                    Vector3 ballPos = footBall.gameObject.transform.position;
                    Vector3 fromDownPosition = ballPos - downPosition.position;
                    Vector3 fromUpPosition = ballPos - upPosition.position;
                        // Picks the marker nearer the ball, and a tie goes to downPosition: 5
                        // units from down and 30 from up gives down.
                        if (fromDownPosition.magnitude > fromUpPosition.magnitude)
                        matchManager.cornerSource = upPosition;
                    else
                        matchManager.cornerSource = downPosition;

                    // State becomes CORNER before the check and stays CORNER even when IsCorner
                    // returns false and players are sent home instead.
                    matchManager.state = MatchManager.GamePlayState.CORNER;
                    bool bCorner = IsCorner();

                    //IF CORNER, PLAYERS GO TO THEIR CORNER POSITIONS
                    //IF NOT; ALL PLAYER GO HOME
                    foreach (GameObject p in oppAITeamPlayers)
                    {
                        // Every player on both teams gets the same order, depending only on the
                        // IsCorner result.
                        if (bCorner == true)
                            p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_CORNER;
                        else
                            p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                    }

                    foreach (GameObject p in homeTeamPlayers)
                    {
                        if (bCorner == true)
                            p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_CORNER;
                        else
                            p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                    }
                }
            }
        }


        /// <summary>
        /// Decides from the last toucher and this trigger's tag whether the exit is a corner. If it
        /// is, the method assigns cornerPos to every listed role and picks the kicker. It reads
        /// matchManager.lastTouched, areaCorner, backUpAreaCorner and cornerSource.
        /// </summary>
        public bool IsCorner()
        {

            string lastTouchedTeam = matchManager.lastTouched.tag;
            // Goalkeeper touches count for their side: a GoalKeeper tag on the object or its
            // parent maps to HomeTeam, and GoalKeeper_Oponent maps to OpponentTeam.
            if (matchManager.lastTouched.tag == "GoalKeeper" || matchManager.lastTouched.transform.parent.tag == "GoalKeeper")
                lastTouchedTeam = "HomeTeam";

            if (matchManager.lastTouched.tag == "GoalKeeper_Oponent" || matchManager.lastTouched.transform.parent.tag == "GoalKeeper_Oponent")
                lastTouchedTeam = "OpponentTeam";

            // On a Corner_Oponent trigger a home last touch returns false; on any other trigger an
            // opponent last touch does. Either return happens before any player data changes.
            if (this.gameObject.tag == "Corner_Oponent" && lastTouchedTeam == "HomeTeam")
            {
                return false;
            }

            if (this.gameObject.tag != "Corner_Oponent" && lastTouchedTeam == "OpponentTeam")
            {
                return false;
            }

            // Clears every kicker flag on both teams so only the player chosen below ends up
            // flagged.
            foreach (GameObject p in homeTeamPlayers)
            {
                p.GetComponent<FootballPlayer>().isCornerKicker = false;
            }

            foreach (GameObject p in oppAITeamPlayers)
            {
                p.GetComponent<FootballPlayer>().isCornerKicker = false;
            }

            GameObject cornerKicker = null;

            // The side that last touched has its defenders and midfielders scattered in the corner
            // area and its attacking roles in the backup area. The other side mirrors this, with
            // defenders in the backup area and midfielders and forwards in the corner area, and
            // the kicker comes from that side.
            if (lastTouchedTeam == "OpponentTeam")
            {
                //ADD DEFENDERS
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.DC);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.DL);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.DR);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.DMC);
                //ADD MIDDLE
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.MC);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.ML);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.MR);
                //ADD FORWARD
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.AMC);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.AML);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.AMR);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.ST);


                //ADD HOME TO BACKUP
                //ADD DEFENDERS
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.DC);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.DL);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.DR);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.DMC);
                //ADD MIDDLE
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.MC);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.ML);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.MR);
                //ADD FORWARD
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.AMC);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.AML);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.AMR);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.ST);

                //Select the player for the corner kick
                cornerKicker = matchManager.SearchPlayerNearBall(homeTeamPlayers);
            }
            else
            {
                //ADD DEFENDERS
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.DC);
                // Any last-touch tag other than OpponentTeam reaches this branch, with the roles
                // of the two teams reversed.
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.DL);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.DR);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.DMC);
                //ADD MIDDLE
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.MC);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.ML);
                PutPlayersInCornerArea(homeTeamPlayers, EPlayerPositions.MR);
                //ADD FORWARD
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.AMC);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.AML);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.AMR);
                PutPlayersInNearBackupArea(homeTeamPlayers, EPlayerPositions.ST);


                //ADD OPPONENT TO BACKUP
                //ADD DEFENDERS
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.DC);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.DL);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.DR);
                PutPlayersInNearBackupArea(oppAITeamPlayers, EPlayerPositions.DMC);
                //ADD MIDDLE
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.MC);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.ML);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.MR);
                //ADD FORWARD
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.AMC);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.AML);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.AMR);
                PutPlayersInCornerArea(oppAITeamPlayers, EPlayerPositions.ST);

                cornerKicker = matchManager.SearchPlayerNearBall(oppAITeamPlayers);
            }

            // Replaces the random cornerPos given to the kicker above with the corner source's x
            // and z, at the kicker's own height.
            cornerKicker.GetComponent<FootballPlayer>().cornerPos = new Vector3(matchManager.cornerSource.position.x, cornerKicker.transform.position.y, matchManager.cornerSource.position.z);
            cornerKicker.GetComponent<FootballPlayer>().isCornerKicker = true;
            // Hands the kicker to MatchManager as the player to take the kick.
            matchManager.candidateToTakeKick = cornerKicker;

            return true;
        }


        /// <summary>
        /// Gives each player whose role equals position a random point inside the world-space
        /// bounds of matchManager.areaCorner's BoxCollider. Players in other roles keep their
        /// previous cornerPos.
        /// </summary>
        private void PutPlayersInCornerArea(GameObject[] arrayPlayers, EPlayerPositions position)
        {
            foreach (GameObject p in arrayPlayers)
            {
                if (p.GetComponent<FootballPlayer>().playerPosition == position)
                {
                    float xmin = matchManager.areaCorner.GetComponent<BoxCollider>().bounds.min.x;
                    float xmax = matchManager.areaCorner.GetComponent<BoxCollider>().bounds.max.x;
                    float zmin = matchManager.areaCorner.GetComponent<BoxCollider>().bounds.min.z;
                    float zmax = matchManager.areaCorner.GetComponent<BoxCollider>().bounds.max.z;

                    float xlerp = Random.Range(xmin, xmax);
                    float zlerp = Random.Range(zmin, zmax);

                    // Only x is clamped, to [-57, 57], so a sample of -59 becomes -57; z is used
                    // as drawn.
                    if (xlerp < -57.0f) xlerp = -57.0f;
                    if (xlerp > 57.0f) xlerp = 57.0f;

                    
                    // Keeps the player's current height so the target differs only on the ground
                    // plane.
                    p.GetComponent<FootballPlayer>().cornerPos = new Vector3(xlerp, p.transform.position.y, zlerp);
                }
            }

        }


        /// <summary>
        /// Same sampling and clamping as PutPlayersInCornerArea, but over
        /// matchManager.backUpAreaCorner's bounds.
        /// </summary>
        private void PutPlayersInNearBackupArea(GameObject[] arrayPlayers, EPlayerPositions position)
        {
            foreach (GameObject p in arrayPlayers)
            {
                if (p.GetComponent<FootballPlayer>().playerPosition == position)
                {
                    float xmin = matchManager.backUpAreaCorner.GetComponent<BoxCollider>().bounds.min.x;
                    float xmax = matchManager.backUpAreaCorner.GetComponent<BoxCollider>().bounds.max.x;
                    float zmin = matchManager.backUpAreaCorner.GetComponent<BoxCollider>().bounds.min.z;
                    float zmax = matchManager.backUpAreaCorner.GetComponent<BoxCollider>().bounds.max.z;

                    float xlerp = Random.Range(xmin, xmax);
                    float zlerp = Random.Range(zmin, zmax);

                    if (xlerp < -57.0f) xlerp = -57.0f;
                    if (xlerp > 57.0f) xlerp = 57.0f;


                    p.GetComponent<FootballPlayer>().cornerPos = new Vector3(xlerp, p.transform.position.y, zlerp);
                }
            }
        }


    }
}
