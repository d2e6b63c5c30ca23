/*
 * Plain player record, not tied to Unity, that stores identity, endurance and role strings through
 * constructors and unchecked read-write properties.
 */
namespace Mivarel
{

    public class PlayerDataLSt
    {

        string playerID;
        string playerName;

        float playerEndurence;
        string playerPosition;
        string playerCurrentRole;
        string playerRole;
        string playerRatings;

        /// <summary>
        /// Parameter order differs from field order: endurance comes third, after name, and rating
        /// is passed as a string, so callers must match this sequence.
        /// </summary>
        public PlayerDataLSt(string pID, string pName, float pEndurence, string pPosition, string pCurrentRole, string pRole, string pRatings)
        {
            playerID = pID;
            playerName = pName;
            playerPosition = pPosition;
            playerEndurence = pEndurence;
            playerCurrentRole = pCurrentRole;
            playerRole = pRole;
            playerRatings = pRatings;
        }

        /// <summary>
        /// Both shorter constructors leave unset strings null and endurance 0; the ID-only one
        /// fills just PlayerID.
        /// </summary>
        public PlayerDataLSt() { }
        public PlayerDataLSt(string pID)
        {

            playerID = pID;
        }
        /// <summary>
        /// Each property reads or writes its backing field directly, so any value, null included,
        /// is accepted.
        /// </summary>
        public string PlayerID { get { return playerID; } set { playerID = value; } }
        public string PlayerName { get { return playerName; } set { playerName = value; } }
        public float PlayerEndurence { get { return playerEndurence; } set { playerEndurence = value; } }
        public string PlayerPosition { get { return playerPosition; } set { playerPosition = value; } }
        public string PlayerCurrentRole { get { return playerCurrentRole; } set { playerCurrentRole = value; } }
        public string PlayerRole { get { return playerRole; } set { playerRole = value; } }
        public string PlayerRatings { get { return playerRatings; } set { playerRatings = value; } }
    }
}
