/*
 * Maps an XML hash reply to a response code and message, plus a nested user-details element whose
 * coin child gives the coin count.
 */
using System.Xml.Serialization;

namespace Mivarel
{
    [System.Serializable()]
    [XmlRoot("hash")]
    public class UserCoinDetailsInApp
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;
        [XmlElement("user-details")]
        public Coins userCoins;
    }

    public class Coins
    {
        [XmlElement("coin")]
        public int coin;
    }
}
