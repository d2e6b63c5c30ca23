/*
 * Trigger volume that turns a ball leaving play over a boundary into a free-kick restart. A player
 * touching it during live play is sent back to its origin and made unselectable for a short time.
 * When the ball enters it during live play, the ball is slowed and released, MatchManager switches
 * to BALL_OUT_OF_GROUND with a clamped kick position and a 2 second timer, and every cached player
 * gets a free-kick target before both teams are ordered to GO_FREEKICK.
 */
using UnityEngine;

namespace Mivarel
{
	public class BoundaryArea : MonoBehaviour {

		/// <summary>
		/// Start overwrites this with a scene search, so any value set on the field beforehand is
		/// replaced.
		/// </summary>
		public FootBall footBall;
		/// <summary>
		/// Start does not assign this, so it must already reference the scene's MatchManager before
		/// any trigger fires.
		/// </summary>
		public MatchManager matchManager;

        /// <summary>
        /// Both team arrays are filled once in Start from tags, so players tagged later are never
        /// moved by this trigger.
        /// </summary>
        private GameObject[] oppAITeamPlayers;
        private GameObject[] homeTeamPlayers;


        // Use this for initialization
		void Start () {

			footBall = (FootBall)FindObjectOfType(typeof(FootBall));

            oppAITeamPlayers = GameObject.FindGameObjectsWithTag("OpponentTeam");
            homeTeamPlayers = GameObject.FindGameObjectsWithTag("HomeTeam");

        }
		
		
		void OnTriggerEnter (Collider other) {

            if (other.CompareTag("OpponentTeam") || other.CompareTag("HomeTeam"))
            {
                // Only during live play; in any other state a player crossing the boundary is
                // ignored.
                if (matchManager.state == MatchManager.GamePlayState.PLAYING)
                {
                    other.gameObject.GetComponent<FootballPlayer>().temporallyUnselectable = true;
                    other.gameObject.GetComponent<FootballPlayer>().timeToBeSelectable = 0.5f;
                    other.gameObject.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_ORIGIN;
                }
            }

            if (other.CompareTag("Ball") && matchManager.state == MatchManager.GamePlayState.PLAYING)
            {

                // Halving the velocity and clearing the owner detach the ball from any carrier
                // while the 2 second state timer runs.
                footBall.GetComponent<Rigidbody>().velocity *= 0.5f;
                footBall.owner = null;

                matchManager.timeToChangeState = 2.0f;
                matchManager.postionForKick = footBall.gameObject.transform.position;
                // Clamps the restart point along z to [-38, 38], so a ball at z = 45 restarts at z
                // = 38; x and y stay as the ball had them.
                if (matchManager.postionForKick.z > 38.0f) matchManager.postionForKick.z = 38.0f;
                if (matchManager.postionForKick.z < -38.0f) matchManager.postionForKick.z = -38.0f;
                matchManager.state = MatchManager.GamePlayState.BALL_OUT_OF_GROUND;


                //OPPONENT_TEAM: go to the frekeek position defensive and kick
                foreach (GameObject p in oppAITeamPlayers)
                {
                    FootballPlayer player = p.GetComponent<FootballPlayer>();
                    // Places each player 50 to 80 percent of the way from the kick point back to
                    // its initial position. If that lands nearer than 15 units, the same direction
                    // is rescaled to a random 15 to 30 units: kick at the origin, initial at
                    // (10,0,0) and t = 0.6 give (6,0,0); 6 < 15, so a draw of 20 yields (20,0,0).
                    Vector3 lerp = Vector3.Lerp(matchManager.postionForKick, player.initialPosition, Random.Range(0.5f, 0.8f));
                    if (Vector3.Distance(lerp, matchManager.postionForKick) < 15.0f)
                        lerp = matchManager.postionForKick + (lerp - matchManager.postionForKick) * (Random.Range(15.0f, 30.0f) / (lerp - matchManager.postionForKick).magnitude);
                    // Keeps the player's current height so only the ground position changes.
                    player.freekickPos = new Vector3(lerp.x, player.transform.position.y, lerp.z);
                }

                //HOME_TEAM: go to the frekeek position defensive and kick
                foreach (GameObject p in homeTeamPlayers)
                {
                    FootballPlayer player = p.GetComponent<FootballPlayer>();
                    Vector3 lerp = Vector3.Lerp(matchManager.postionForKick, player.initialPosition, Random.Range(0.5f, 0.8f));
                    if (Vector3.Distance(lerp, matchManager.postionForKick) < 15.0f)
                        lerp = matchManager.postionForKick + (lerp - matchManager.postionForKick) * (Random.Range(15.0f, 30.0f) / (lerp - matchManager.postionForKick).magnitude);
                    player.freekickPos = new Vector3(lerp.x, player.transform.position.y, lerp.z);
                }

                //SEND OPONNENT_TEAM
                foreach (GameObject p in oppAITeamPlayers)
                {
                    p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_FREEKICK;
                }

                //SEND HOME_TEAM
                foreach (GameObject p in homeTeamPlayers)
                {
                    p.GetComponent<FootballPlayer>().state = FootballPlayer.Player_State.GO_FREEKICK;
                }

            }
		}

	}
}
