/*
 * Cycles through a list of flag objects, showing one at a time and writing its name in upper case
 * to the label and to Globals.stateName. Each enable resets the choice to the first flag.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace Mivarel {
	public class StateChanger : MonoBehaviour {

		public List<GameObject>StateFlag;
		public TextMeshProUGUI stateNameTxt;
		int selectedFlagNo;


		private void OnEnable() {
			ShowByDefaultState ();	
		}

		void ShowByDefaultState()
		{
			selectedFlagNo = 0;
			SetStateImage ();
		}

		public void LeftKeyPressed()
		{
			// Stepping left from 0 gives -1, which SetStateImage wraps to the last flag.
			if (selectedFlagNo >= 0 && selectedFlagNo < StateFlag.Count) {
				selectedFlagNo--;
			}
			SetStateImage ();
		}
		public void RightKeyPressed()
		{
			if (selectedFlagNo >= 0 && selectedFlagNo < StateFlag.Count) {
				selectedFlagNo++;
			}
			SetStateImage ();

		}
		void SetStateImage()
		{
			if (selectedFlagNo >= 0 && selectedFlagNo < StateFlag.Count) {
				for (int i = 0; i < StateFlag.Count; i++) {
					StateFlag [i].SetActive (false);
				}				
				StateFlag [selectedFlagNo].SetActive (true);
				stateNameTxt.text = StateFlag [selectedFlagNo].name.ToUpper ();
			}else if (selectedFlagNo==-1){
				selectedFlagNo = (StateFlag.Count-1);
				for (int i = 0; i < StateFlag.Count; i++) {
					StateFlag [i].SetActive (false);
				}				
				StateFlag [selectedFlagNo].SetActive (true);
				stateNameTxt.text = StateFlag [selectedFlagNo].name.ToUpper ();
			}

			else {
				// Stepping right past the end resets to 0. For example, with three flags, pressing
				// Right at 2 gives 3 and this branch selects flag 0 through a nested SetStateImage
				// call.
				ShowByDefaultState ();
			}

			// Runs on every path, so the global always matches the label.
			Globals.stateName = stateNameTxt.text;
		}

	}
}
