/*
 * Maps a player profile reply under a hash root: a status code, a message and one profile element
 * whose children fill PlayerProfile. Most values are kept as text exactly as sent, even numbers
 * such as price, age, weight and height. rating is the only numeric field, so its text must parse
 * as an int for deserialization to succeed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Xml.Serialization;

namespace Mivarel
{
	[System.Serializable]
	public class PlayerProfile
	{
		/// <summary>
		/// The XML element is _id, not id.
		/// </summary>
		[XmlElement ("_id")]
		public string id;
		[XmlElement ("price")]
		public string price;
		[XmlElement ("treatment")]
		public string treatment;
		[XmlElement ("condition")]
		public string condition;
		[XmlElement ("morale")]
		public string morale;
		[XmlElement ("name")]
		public string name;
		[XmlElement ("known-name")]
		public string knownName;
		[XmlElement ("birth-date")]
		public string birthDate;
		[XmlElement ("birth-place")]
		public string birthPlace;
		[XmlElement ("position")]
		public string position;
		[XmlElement ("sub-position")]
		public string subPosition;
		[XmlElement ("position-side")]
		public string positionSide;
		[XmlElement ("nationality")]
		public string nationality;
		[XmlElement ("weight")]
		public string weight;
		[XmlElement ("height")]
		public string height;
		[XmlElement ("profile-description")]
		public string profileDescription;
		[XmlElement ("rating")]
		public int rating;
		[XmlElement ("updated-at")]
		public string updatedAt;
		[XmlElement ("created-at")]
		public string createdAt;
		[XmlElement ("foot")]
		public string foot;
		[XmlElement ("speciality")]
		public string speciality;
		[XmlElement ("age")]
		public string age;
		[XmlElement ("player-image")]
		public string image;


		/// <summary>
		/// The field names here differ from the element names: condition-message fills restMessage
		/// and treatment-message fills healthMessage.
		/// </summary>
		[XmlElement ("morale-message")]
		public string moraleMessage;
		[XmlElement ("condition-message")]
		public string restMessage;
		[XmlElement ("treatment-message")]
		public string healthMessage;
	}
	[System.Serializable]
	[XmlRoot ("hash")]
	public class PlayerProfileTransferDetails
	{
		[XmlElement ("responseCode")]
		public int responseCode;

		[XmlElement ("responseMessage")]
		public string responseMsg;

		[XmlElement ("profile")]
		public PlayerProfile playerProfile;
	}
}
