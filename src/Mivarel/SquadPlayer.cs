/*
 * XML shapes of the squad answer: XmlSerializer reads a "hash" root into SquadPlayerDetails, whose
 * "players" element holds one "player" element per SquadPlayer. Player values stay strings as
 * sent, except the x-axis and y-axis positions, which are parsed as integers, so a non-integer
 * there makes the whole read fail.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivarel
{
    /// <summary>
    /// A player of the manager's squad (my_team answer) or of the AI team.
    /// </summary>
    [System.Serializable]
    public class SquadPlayer
    {
        [XmlElement("id")]
        public string id;
        [XmlElement("known-name")]
        public string knownName;
        [XmlElement("jersey-number")]
        public string jerseyNumber;
        [XmlElement("endurance")]
        public string endurance;
        [XmlElement("treatment")]
        public string treatment;
        [XmlElement("morale")]
        public string morale;
        [XmlElement("condition")]
        public string condition;
        /// <summary>
        /// Element and field names differ here: "role" fills actualRole and "current-role" fills
        /// positionPlayer.
        /// </summary>
        [XmlElement("role")]
        public string actualRole;
        [XmlElement("current-role")]
        public string positionPlayer;
        [XmlElement("is-playing")]
        public string isPlaying;
        [XmlElement("x-axis")]
        public int x;
        [XmlElement("y-axis")]
        public int y;
        [XmlElement("age")]
        public string age;
        [XmlElement("nationality")]
        public string nationality;
        [XmlElement("speciality")]
        public string speciality;
        [XmlElement("height")]
        public string height;
        [XmlElement("weight")]
        public string weight;
        [XmlElement("foot")]
        public string foot;
        [XmlElement("rating")]
        public string rating;
        [XmlElement("player-image")]
        public string image;
        [XmlElement("morale-message")]
        public string moraleMessage;
        /// <summary>
        /// Also renamed: "condition-message" fills restMessage and "treatment-message" fills
        /// healthMessage.
        /// </summary>
        [XmlElement("condition-message")]
        public string restMessage;
        [XmlElement("treatment-message")]
        public string healthMessage;

        /// <summary>
        /// Changes the in-memory position and endurance only; endurance is stored back as text,
        /// e.g. 75 becomes "75", and actualRole is left untouched.
        /// </summary>
        public void SetPlayerData(string position, int _x, int _y, int _endurance)
        {
            positionPlayer = position;
            x = _x;
            y = _y;
            endurance = _endurance.ToString();
        }
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class SquadPlayerDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("formation")]
        public string formation;
        [XmlArray("players"), XmlArrayItem("player")]
        public List<SquadPlayer> allSquadPlayer;
    }
}
