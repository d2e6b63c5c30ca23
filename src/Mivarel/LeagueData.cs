/*
 * Maps the league-list XML: a league with id, name, price, lock flag, trophy image and its clubs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivarel
{
    /// <summary>
    /// A league of the league-list answer, with its clubs.
    /// </summary>
    [System.Serializable]
    public class LeagueData
    {
        [XmlElement("id")]
        public string leagueID;
        [XmlElement("name")]
        public string leagueName;
        [XmlElement("price")]
        public int price;
        /// <summary>
        /// XmlSerializer reads this flag from the text "true" or "false".
        /// </summary>
        [XmlElement("is-locked")]
        public bool lockStatus;
        [XmlElement("trophy-image")]
        public string leagueTrophyImg;
        /// <summary>
        /// Both the wrapper element and each club element are named "club-list".
        /// </summary>
        [XmlArray("club-list"), XmlArrayItem("club-list")]
        public List<ClubData> allClubs;
    }

    [System.Serializable]
    public class ClubData
    {
        [XmlElement("id")]
        public string clubID;
        [XmlElement("name")]
        public string clubName;
        [XmlElement("is-show")]
        public bool isClubShow;
    }
}
