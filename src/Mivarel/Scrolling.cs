using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One player of the squad screen's list; it can be dragged onto a ground player.
    /// </summary>
    public class Scrolling : MonoBehaviour, IBeginDragHandler
    {
        public static GameObject refDraggedObject;

        public TextMeshProUGUI PlayerRoleText;
        public TextMeshProUGUI PlayerIsPlaying;
        public TextMeshProUGUI PlayerCurrentRole;
        public TextMeshProUGUI PlayerPosition;
        public GameObject PlayerInformationIcon;
        public Image enduranceBar;

        [HideInInspector] public string _playerName;
        [HideInInspector] public string _playerID;
        [HideInInspector] public string _playerEndurance;
        [HideInInspector] public string _playerActualRole;
        [HideInInspector] public string _playerRoleText;
        [HideInInspector] public string _playerInjury;
        [HideInInspector] public string _playerMorale;
        [HideInInspector] public string _playerCondition;
        [HideInInspector] public string _jurseyNumber;
        [HideInInspector] public string _playerRating;
        [HideInInspector] public string _playerMoraleMessage;
        [HideInInspector] public string _playerInjuryMessage;
        [HideInInspector] public string _playerConditionMessage;

        public void OnBeginDrag(PointerEventData eventData)
        {
            refDraggedObject = gameObject;
        }

        public void SetAddmoreButtonData(int _endurance, int _treatment, int _morale, int _condition, string _moraleMsg, string _treatmentMsg, string _conditionMsg)
        {
            _playerEndurance = _endurance.ToString();
            _playerInjury = _treatment.ToString();
            _playerMorale = _morale.ToString();
            _playerCondition = _condition.ToString();
            _playerMoraleMessage = _moraleMsg;
            _playerInjuryMessage = _treatmentMsg;
            _playerConditionMessage = _conditionMsg;
            enduranceBar.fillAmount = _endurance / 100f;
        }
    }
}
