/*
 * Fills one achievement row from the shared AchievementDetails and handles redeeming it.
 * SetScrennData shows the texts, the progress bar, the lock overlay and the collect button, and
 * keeps the row index. CollectRecord later uses that index against Globals.achievementDetails to
 * post a redeem request. A 200 reply replaces the global details, updates the coin count and hides
 * the collect button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
namespace Mivarel{
public class RecordMenuItem : MonoBehaviour {


		public TextMeshProUGUI heading_Text;
		public TextMeshProUGUI discription_Text;
		public TextMeshProUGUI amount_Text;
		public Image record_Image;
		public GameObject collectButton;
		public Image progress_Image;
		public TextMeshProUGUI progress_Text;
		public GameObject lockObject;
		/// <summary>
		/// Stored so that RedeemRecord can find this row's id in Globals.achievementDetails;
		/// Record_Manager passes that same object in, so the indices match.
		/// </summary>
		int indexValue;
		public void SetScrennData(AchievementDetails _record,int _index)
		{
			indexValue = _index;
			heading_Text.text = _record.allAchievement [_index].heading;
			discription_Text.text = _record.allAchievement [_index].description;
			amount_Text.text = _record.allAchievement [_index].amount;
			// Progress is capped at the requirement. For example, 12 points against 10 required
			// gives 10, a full bar, and the text "10/10".
			int value = Mathf.Min(_record.allAchievement [_index].currentPoints, _record.allAchievement [_index].pointsRequired);
			// The cast to float keeps the fraction: 3 of 10 gives 0.3, whereas integer division
			// would give 0.
			progress_Image.fillAmount =(float)value/ _record.allAchievement [_index].pointsRequired;
			progress_Text.text = value+"/"+ _record.allAchievement [_index].pointsRequired;
			// The lock overlay shows while the achievement is still locked.
			if (_record.allAchievement [_index].unlockStatus) {
				lockObject.SetActive (false);

			} else {
				lockObject.SetActive (true);
				
			}

			// The collect button stays visible only until the reward is redeemed.
			if (_record.allAchievement [_index].redeemStatus) {
				collectButton.SetActive (false);
			} else {
				collectButton.SetActive (true);

			}
		}
		public void CollectRecord()
		{
			if (!FKManager.Instance.CheckInternet ()) {
				StartCoroutine (RedeemRecord ());
			} else {
				FKManager.Instance.ShowErrorPopup ("Pleaase check your internet connection.");	
			}
		}

		IEnumerator RedeemRecord()
		{
			FKManager.Instance.ShowLoadingScreen();
			WWWForm form = new WWWForm();
			form.AddField("id",Globals.achievementDetails.allAchievement[indexValue].id);


			//header
			var headers = new Dictionary<string,string>();
			// Login Token
			headers.Add("AUTHTOKEN", Globals.userIDToken);
			//version control
			headers.Add("Accept", "application/mivarel.com; version=1");

			//bodydata
			byte[] rawData = form.data;

			string url = Constants.URL_ACHIEVEMENTREDEEM;

			WWW www = new WWW(url, rawData, headers);
			yield return www;
			Debug.Log(" value  GetAchievement" + www.text);
			if(string.IsNullOrEmpty(www.error))
			{
				
				AchievementDetails achievementDetails = (AchievementDetails)XMLUtility.ObjectFromXML(www.text, typeof(AchievementDetails));
				if(achievementDetails != null)
				{
					if(achievementDetails.responseCode == 200)
					{
						// The whole reply replaces the global details, so later rows and redeems
						// read the refreshed list.
						Globals.achievementDetails = achievementDetails;
						Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);
						// The coin balance comes from the first user-details entry; int.Parse
						// throws if that text is not a whole number.
						Globals.coin_Count = int.Parse (Globals.achievementDetails.useraccount [0].coin);
						// The reward text gets a "+" prefix, so "50" animates as "+50".
						FkHomeUI._instance.PlayCoinAnimation ("+" + amount_Text.text);
						FkHomeUI._instance.UpdateTopValueText();
						// The button is hidden only on a 200 reply; on any error it stays visible
						// so the user can try again.
						collectButton.SetActive (false);
						
					}
					else
					{
						FKManager.Instance.ShowErrorPopup(achievementDetails.responseMsg);
					}
				}
				else
				{
					FKManager.Instance.ShowErrorPopup(Constants.ERROR_SOMETINGWRONG);
				}
			}
			else
			{
				FKManager.Instance.ShowErrorPopup(Constants.ERROR_SOMETINGWRONG);
			}
			www.Dispose();
		}
}
}
