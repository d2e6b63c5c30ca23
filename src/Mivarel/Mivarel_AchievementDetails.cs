/*
 * Maps the XML reply for achievements under a hash root: a status code, a message, one or more
 * user-details elements carrying the coin balance, and an achievements list. RecordMenuItem and
 * Record_Manager read these objects to build and redeem rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivarel{
	[System.Serializable]
	/// <summary>
	/// Achievement.
	/// <remarks>
	/// Contains Record  data
	/// </remarks>
	/// </summary>
	public class Achievement
	{

		[XmlElement("id")]
		public string id;
		[XmlElement ("name")]
		public string heading;
		[XmlElement ("description")]
		public string description;
		/// <summary>
		/// Kept as a string because it is shown as-is on the row and in the "+" coin animation.
		/// </summary>
		[XmlElement ("reward-points")]
		public string amount;
		[XmlElement ("code-name")]
		public string codeName;
		[XmlElement ("image")]
		public string image;
		[XmlElement ("unlock")]
		public bool unlockStatus;
		[XmlElement ("is-redeemed")]
		public bool redeemStatus;
		/// <summary>
		/// currentPoints and pointsRequired together drive the progress bar.
		/// </summary>
		[XmlElement ("current-points")]
		public int currentPoints;
		[XmlElement ("points-required")]
		public int pointsRequired;
	}



	[System.Serializable]
	[XmlRoot("hash")]
	/// <summary>
	/// Achievement details.
	/// <remarks>
	/// Contains All Record(Achievements) data
	/// </remarks>
	/// </summary>
	public class AchievementDetails
	{
		[XmlElement("responseCode")]
		public int responseCode;

		[XmlElement ("responseMessage")]
		public string responseMsg;

		/// <summary>
		/// Each repeated user-details element becomes one entry; the redeem code reads only the
		/// first.
		/// </summary>
		[XmlElement ("user-details")]
		public List<UserAccountRecord> useraccount;

		/// <summary>
		/// The achievement items sit inside a wrapping achievements element.
		/// </summary>
		[XmlArray("achievements")]
		[XmlArrayItem("achievement")]
		public List<Achievement> allAchievement;
	}
	public class UserAccountRecord{

		/// <summary>
		/// Held as text; the redeem code turns it into a number with int.Parse.
		/// </summary>
		[XmlElement("coin")]
		public string coin;

	}
}
