/*
 * Shows a locked league's screen and lets the user buy that league. SetLockedLeagueScreen builds
 * one row per club under clubParent, downloads the trophy image, fills in the name, price and coin
 * texts, and stores the league index in leagueNo. BuyLockedLeague checks the user's coins against
 * that league's price and posts a purchase request. A 200 reply unlocks the league in
 * Globals.tournamentDetails, copies it into the selected-league globals and moves the initial flow
 * on. Both steps read Globals.tournamentDetails.allLeagues by the same index, so
 * SetLockedLeagueScreen must run before a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

namespace Mivarel{
public class LocakedLeagueHandler : MonoBehaviour
{
		/// <summary>
		/// Index into Globals.tournamentDetails.allLeagues; it is set by CreateALLClubData and read
		/// later by BuyLockedLeague and BuyLeague.
		/// </summary>
		int leagueNo;
		public TextMeshProUGUI userCoin;
	
		public TextMeshProUGUI leagueAmount;
		public TextMeshProUGUI leagueName;
		public GameObject lockedclubPrefab;
		public GameObject clubParent;
		public Image LeagueImage;
		public GameObject leagueHead;



		public void CreateALLClubData(int _no){


			FKManager.Instance.ShowLoadingScreen();
			leagueNo = _no;

			//Destroying all club data
			for(int i = 0 ; i < clubParent.transform.childCount ; i++)
			{
				// Destroy only takes effect at the end of the frame, so childCount does not shrink
				// inside this loop and every old row is removed.
				Destroy(clubParent.transform.GetChild(i).gameObject);
			}



			//Adding clubs data into table
			for (int i = 0; i < Globals.tournamentDetails.allLeagues [_no].allClubs.Count; i++) {
				GameObject o;
				try{
					// If the prefab field is unassigned, Instantiate throws, and the catch loads
					// Prefabs/LockedClubMenuItem from Resources instead.
					o = Instantiate(lockedclubPrefab);
				}catch(System.Exception){
					o = Instantiate (Resources.Load ("Prefabs/LockedClubMenuItem")) as GameObject;
				}
				o.name = Globals.tournamentDetails.allLeagues [_no].leagueName;
				o.GetComponent<LockedClubMenuItem> ().SetLockedClubData (Globals.tournamentDetails.allLeagues [_no].allClubs [i]);
				// Assigning parent keeps the world transform, so the local scale is reset to one
				// afterwards to undo any scaling from the parent.
				o.transform.parent = clubParent.transform;
				o.transform.localScale = Vector3.one;
			}
		}



		/// <summary>
		/// Sets the locked league screen.
		/// </summary>
		/// <param name="_no">No.</param>
		public void SetLockedLeagueScreen(int _no)
		{
			print ("a");
			CreateALLClubData (_no);
			print ("b");
			// StartCoroutine returns at the download's first yield, so the texts below are set and
			// the loading-screen removal is broadcast before the image arrives; the coroutine
			// broadcasts the removal again when it ends.
			StartCoroutine (GetLockedClubImage (_no));
		leagueName.text = Globals.tournamentDetails.allLeagues [_no].leagueName;
			leagueAmount.text = "  Buy " + Globals.tournamentDetails.allLeagues [_no].price.ToString();
			userCoin.text =Globals.tournamentDetails.userCoin.ToString()+" Coins";
			Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);
		}

		IEnumerator GetLockedClubImage(int _index){
			WWW www=new WWW(Globals.tournamentDetails.allLeagues [_index].leagueTrophyImg);
			yield return www;
			// On a download error the previous sprite is left in place.
			if(string.IsNullOrEmpty(www.error)){

				Texture2D texture = www.texture;
				// The sprite covers the whole texture and has a centred pivot.
				LeagueImage.sprite = Sprite.Create( texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			}
			Messenger.Broadcast(Events.REMOVE_LOADING_SCREEN);
			www.Dispose();

		}


		public void BuyLockedLeague(){

			// For example, 500 coins against a price of 500 passes, because an equal amount counts
			// as enough; the server reply still decides the purchase.
			if (Globals.tournamentDetails.userCoin >= Globals.tournamentDetails.allLeagues [leagueNo].price) {

				StartCoroutine (BuyLeague ());
			} else {
				FKManager.Instance.ShowErrorPopup ("You don't have enough coin to buy league.");
			}
		}


		IEnumerator BuyLeague()
		{
			FKManager.Instance.ShowLoadingScreen();
			WWWForm form = new WWWForm();

			form.AddField("league_id", Globals.tournamentDetails.allLeagues [leagueNo].leagueID);

			//header
			var headers = new Dictionary<string,string>();
			// Login Token
			headers.Add("AUTHTOKEN", Globals.userIDToken);
			//version control
			headers.Add("Accept", "application/mivarel.com; version=1");

			//bodydata
			byte[] rawData = form.data;

			string url = Constants.URL_LEAGUEBUY;

			WWW www = new WWW(url, rawData, headers);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
			{
				// The 501 code is found by a plain substring search before any parsing, and it
				// signs the user out instead of showing a result.
				if(www.text.Contains ("\"responseCode\":501")){						// checking for response 501 anytime..........................
					FKManager.Instance.BacktoNativeSignOut();
					}
				else{
					Globals.lockedLagueBuyDetail = (LockedLagueBuyDetail)XMLUtility.ObjectFromXML(www.text, typeof(LockedLagueBuyDetail));

					// A null result from the XML parse falls through to the generic error popup.
					if(Globals.lockedLagueBuyDetail != null)
					{
						if(Globals.lockedLagueBuyDetail.responseCode == 200)
						{
							FKManager.Instance.ShowErrorPopup("You have successfully bought this league.");

							// The lock flag is cleared first so that lockStatusLeague below copies
							// the unlocked value, false.
							Globals.tournamentDetails.allLeagues [leagueNo].lockStatus = false;
							Globals.LeagueTrophyImagesOnClub = Globals.leagueTrophyImages [leagueNo];
							Globals.leagueID = Globals.tournamentDetails.allLeagues [leagueNo].leagueID;
							Globals.lockStatusLeague = Globals.tournamentDetails.allLeagues[leagueNo].lockStatus;
							Globals.leagueNo = leagueNo;
							Globals.selectedLeague = Globals.tournamentDetails.allLeagues[leagueNo];


							InitialFlowManager._instance.SetState (EInitialScreens.SelectLeague);
							InitialFlowManager._instance.ContinueToNextScreen ();
							// This needs a child of leagueHead named exactly the league ID, with a
							// Lock_Image child of its own, because Transform.Find returns null
							// when no such child exists.
							leagueHead.transform.Find (Globals.tournamentDetails.allLeagues [leagueNo].leagueID).transform.Find ("Lock_Image").gameObject.SetActive (false);

						}
						else
						{
							FKManager.Instance.ShowErrorPopup(Globals.lockedLagueBuyDetail.responseMsg);
						}
					}
					else
					{
						FKManager.Instance.ShowErrorPopup("Something went wrong.");
					}
				}

			}
			else
			{
				FKManager.Instance.ShowErrorPopup("Something went wrong.");
			}
			// Every branch after the request reaches this line, so the request is disposed
			// whatever the outcome.
			www.Dispose();
		}
}
}
