/*
 * Maps an XML reply rooted at hash onto status, manager flag, coins, tutorial link and league and
 * state lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivarel
{
    [System.Serializable()]
    [XmlRoot("hash")]
    public class TournamentDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("is-manager-created")]
        public bool isManagerCreated;
        [XmlElement("user-coins")]
        public int userCoin;
        [XmlElement("tutorial")]
        public string video_url;
        /// <summary>
        /// The wrapper and each item share the name league-list, so entries must nest under that
        /// same element name.
        /// </summary>
        [XmlArray("league-list"), XmlArrayItem("league-list")]
        public List<LeagueData> allLeagues;
        [XmlArray("state-list"), XmlArrayItem("state-list")]
        public List<StateData> allStates;
    }
}
