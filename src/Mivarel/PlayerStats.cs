/*
 * Shows one squad member's jersey number, name, rating out of five and an endurance bar coloured
 * by how full it is.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
namespace Mivarel
{
    /// <summary>
    /// This class is to assign the data into its respective text fields 
    /// </summary>
    public class PlayerStats :MonoBehaviour
    {
        public TextMeshProUGUI jusreyNumber;
        public TextMeshProUGUI name;
        public TextMeshProUGUI ratings;
		public GameObject endurance;
		private Image enduranceImage;

		public void GetAllStatValues( GroundPlayerData _gd)
		{
			// Fetched on every call, before DisplayEndurance runs, because that method writes to
			// this image.
			enduranceImage = endurance.transform.GetChild(0).GetComponent<Image>();
            jusreyNumber.text = _gd.GroundJurseyNumber;
			name.text = _gd.GroundPlayerName;
			ratings.text = _gd.GroundRatings + "/5";
            DisplayEndurance(_gd.GroundPlayerEndurence);
		}

		void DisplayEndurance(float enduranceVal)
		{
			enduranceImage.fillAmount = enduranceVal;

			// Bands: 0.6 and up is green, above 0.2 to below 0.6 yellow, above 0 to 0.2 red; at 0
			// or below the previous sprite stays, so 0.2 shows red and 0.6 green.
			if(enduranceVal >= 0.6f)
			{
				enduranceImage.sprite = Resources.Load<Sprite>("endurance_bar_green");
			}
			else if(enduranceVal>0.2f && enduranceVal < 0.6f)
			{
				enduranceImage.sprite = Resources.Load<Sprite>("endurance_bar_yellow");
			}
			else if(enduranceVal > 0f && enduranceVal <=0.2f)
			{
				enduranceImage.sprite = Resources.Load<Sprite>("endurance_bar_red");
			}
		}


    }

}
