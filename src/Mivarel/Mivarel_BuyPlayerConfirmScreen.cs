/*
 * Maps a server reply under a hash root: a status code, a message, and a single user-details
 * element whose money value is read as an int.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using TMPro;

namespace Mivarel
{
	[System.Serializable]
	public class BuyPlayerData
	{
		[XmlElement ("money")]
		public int money;
	}

	[System.Serializable]
	[XmlRoot ("hash")]
	public class BuyProfileDetails
	{
		[XmlElement ("responseCode")]
		public int responseCode;

		[XmlElement ("responseMessage")]
		public string responseMsg;

		[XmlElement ("user-details")]
		public BuyPlayerData allBuyPlayer;
	}
}
