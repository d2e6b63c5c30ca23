/*
 * Shows this popup with a message and records a Valuetype tag; within this class the tag is only
 * logged when ClosePopup hides the object again.
 */
using UnityEngine;
using TMPro;

namespace Mivarel
{
    public class Error_PopUpHandler : MonoBehaviour
    {
      
        public Valuetype _currentType;
        public TextMeshProUGUI msg_Text;
        public enum Valuetype
        {
            Coin_increase, Money_increase, Health_increase,Rests_increase,Morale_increase, Normal
        }
        public void SetPopupMessage(string _text,Valuetype _type)
        {
            gameObject.SetActive(true);
            msg_Text.text = _text;
            _currentType = _type;
        }

        public void ClosePopup()
        {
            Debug.Log("closed called"+ _currentType);
            gameObject.SetActive(false);
           
        }
    }
}
