/*
 * Maps an XML reply rooted at hash onto objects for XmlSerializer: a response code and message, a
 * user-details block of account counts, and a player block of condition values with their
 * messages.
 */
using System;
using System.Xml.Serialization;

namespace Mivarel
{
    /// <summary>
    /// Elements absent from the XML leave their members at defaults (0, null, false), and integer
    /// elements with non-numeric text make deserialization throw.
    /// </summary>
    [Serializable][XmlRoot("hash")]
    public class PlayerEnduraceDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("user-details")]
        public UserDetailsData userDetailData;
        [XmlElement("player")]
        public PlayerEnduraceData playerEnduraceData;
    }
    [Serializable]
    public class UserDetailsData
    {
        [XmlElement("coin")]
        public int coin;
        [XmlElement("money")]
        public int money;
        /// <summary>
        /// morale and treatment also occur inside the player element; each is read into the class
        /// whose element contains it.
        /// </summary>
        [XmlElement("morale")]
        public int morale;
        [XmlElement("rest")]
        public int rest;
        [XmlElement("treatment")]
        public int treatment;
        [XmlElement("user-id")]
        public string userId;
        /// <summary>
        /// The id element fills playerId here, whereas in the player block playerId comes from
        /// player-id and _id has its own member.
        /// </summary>
        [XmlElement("id")]
        public string playerId;
    }

    [Serializable]
    public class PlayerEnduraceData
    {
        [XmlElement("_id")]
        public string _id;
        [XmlElement("rating")]
        public int rating;
        [XmlElement("treatment")]
        public int treatment;
        [XmlElement("condition")]
        public int condition;
        [XmlElement("morale")]
        public int morale;
        [XmlElement("player-id")]
        public string playerId;
        [XmlElement("manager-club-id")]
        public string managerClubId;
        [XmlElement("position")]
        public string position;
        [XmlElement("is-playing")]
        public bool isPlaying;
        [XmlElement("treatment-message")]
        public string treatmentMessage;
        [XmlElement("condition-message")]
        public string conditionMessage;
        [XmlElement("morale-message")]
        public string moraleMessage;
        [XmlElement("endurance")]
        public int endurance;
    }
}
