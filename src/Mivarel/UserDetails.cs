/*
 * Maps an XML hash reply to response status and a nested user-details record with identity, club,
 * league and integer resource counts.
 */
using System.Xml.Serialization;

namespace Mivarel
{
    [System.Serializable()]
    [XmlRoot("hash")]
    public class UserDeatailHome
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("user-details")]
        public UserData userData;
    }

    public class UserData
    {
        /// <summary>
        /// Kept as a string, so a non-numeric id still deserializes.
        /// </summary>
        [XmlElement("id")]
        public string id;
        [XmlElement("manager-name")]
        public string managerName;
        [XmlElement("club-name")]
        public string clubName;
        [XmlElement("club-image")]
        public string clubImagePath;
        [XmlElement("league-name")]
        public string leagueName;
        [XmlElement("money")]
        public int moneyCount;
        [XmlElement("coin")]
        public int coinCount;
        /// <summary>
        /// The treatment element fills healthCount; XML names differ from field names, so match the
        /// element string.
        /// </summary>
        [XmlElement("treatment")]
        public int healthCount;
        [XmlElement("morale")]
        public int moraleCount;
        [XmlElement("rest")]
        public int restCount;
    }
}
