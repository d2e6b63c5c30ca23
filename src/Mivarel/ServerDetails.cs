/*
 * Data shapes for server answers: DailyRewardDetail and LockedLagueBuyDetail are read by
 * XmlSerializer from a document whose root element is "hash". Each field is filled from the child
 * element its XmlElement attribute names, such as "min-center-goal" into minCenterGoal. The
 * remaining classes declare no fields.
 */
using System.Xml.Serialization;

namespace Mivarel
{
    [System.Serializable]
    [XmlRoot("hash")]
    public class DailyRewardDetail
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("min-center-goal")]
        public int minCenterGoal;
        [XmlElement("max-center-goal")]
        public int maxCenterGoal;
        [XmlElement("min-corner-goal")]
        public int minCornerGoal;
        [XmlElement("max-corner-goal")]
        public int maxCornerGoal;
    }

    [System.Serializable]
    public class DailyRewardSet
    {
        /// <summary>
        /// Having no XmlElement attribute, this field is read from an element with its own name,
        /// reward_coins.
        /// </summary>
        public int reward_coins;
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class LockedLagueBuyDetail
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
    }

    [System.Serializable]
    public class CreateManagerDetail
    {

    }

    [System.Serializable]
    public class OpponentDetail
    {

    }

    [System.Serializable]
    public class PlayerTransferDetails
    {

    }

    [System.Serializable]
    public class MatchDetails
    {

    }

    [System.Serializable]
    public class GameEndResultDetail
    {

    }

    [System.Serializable]
    public class PlayerData
    {

    }
}
