/*
 * Rebuilds the achievement list each time its object is enabled. It creates one RecordMenuItem per
 * entry in Globals.achievementDetails.allAchievement. On disable it destroys those rows and
 * unloads unused assets.
 */
using UnityEngine;

namespace Mivarel{
public class Record_Manager : MonoBehaviour {

		public GameObject recordPrefab;
		public GameObject recordParent;

		public void Start() {
		}

		/// <summary>
		/// The rows are rebuilt on every enable, so they match whatever Globals.achievementDetails
		/// holds at that moment.
		/// </summary>
		void OnEnable(){
			SetUpRecordScreen ();
		}
		void OnDisable(){
			for (int i = 0; i < recordParent.transform.childCount; i++) {
				Destroy (recordParent.transform.GetChild (i).gameObject);
			}
			Resources.UnloadUnusedAssets ();
		}

		public void SetUpRecordScreen()
		{

			//Destroying all club data
			for(int i = 0 ; i < recordParent.transform.childCount ; i++)
			{
				Destroy(recordParent.transform.GetChild(i).gameObject);
			}


			//Adding clubs data into table
			for (int i = 0; i < Globals.achievementDetails.allAchievement.Count; i++) {
				GameObject o;
				try{
					 o = Instantiate(recordPrefab);

				}catch(System.Exception){
					 // This runs when recordPrefab is unassigned and Instantiate throws; the row
					 // is then loaded from Resources.
					 o = Instantiate (Resources.Load ("Prefabs/RecordPrefeab")) as GameObject;

				}
				o.name = "club_" + (i + 1);
				// The parent is set before the scale and position, so those local values are
				// relative to recordParent.
				o.transform.parent = recordParent.transform;
				o.transform.localScale = Vector3.one;
				o.transform.localPosition = Vector3.zero;
				o.GetComponent<RecordMenuItem> ().SetScrennData (Globals.achievementDetails, i);
			}
		}

	}
}
