/*
 * One row of the squad list. SetPlayerData fills the row's texts and fields from a squad player
 * and hooks the row's tap to the profile screen. A drag moves the row with the pointer and records
 * it in a static field, then returns the row to its list place. SetAddmoreButtonData keeps the
 * morale, injury and condition values and messages that the profile is built from.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One player of the squad screen's list; it can be dragged onto a ground player, and a tap opens his profile.
    /// </summary>
    public class Scrolling : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Shared by every row: it holds the last row that began a drag and stays set after the
        /// drop.
        /// </summary>
        public static GameObject refDraggedObject;

        public TextMeshProUGUI PlayerName;
        public TextMeshProUGUI PlayerRoleText;
        public TextMeshProUGUI PlayerIsPlaying;
        public TextMeshProUGUI PlayerCurrentRole;
        public TextMeshProUGUI PlayerPosition;
        public GameObject PlayerInformationIcon;
        public Image enduranceBar;

        /// <summary>
        /// These string copies feed OpenPlayerProfile. The morale, injury and condition values can
        /// be changed later through SetAddmoreButtonData.
        /// </summary>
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

        Vector3 listPosition;
        /// <summary>
        /// Set by SetPlayerData. OpenPlayerProfile reads it, so a row must be filled before it is
        /// tapped.
        /// </summary>
        SquadPlayer player;

        public void OnBeginDrag(PointerEventData eventData)
        {
            refDraggedObject = gameObject;
            // The local position is saved so OnEndDrag can put the row back where it was in the
            // list.
            listPosition = transform.localPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer's screen position is written as the row's world position, so the row
            // follows the finger.
            transform.position = eventData.position;
        }

        /// <summary>
        /// Dropped: back to its place in the list (a ground player it was dropped on takes it as it leaves).
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            transform.localPosition = listPosition;
        }

        /// <summary>
        /// Sets the row from a player of the squad; its id text is child 4.
        /// </summary>
        public void SetPlayerData(SquadPlayer _player)
        {
            player = _player;
            // The chained assignment writes the same id to both the hidden text at child 4 and
            // _playerID.
            _playerID = transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = _player.id;
            _playerName = PlayerName.text = _player.knownName;
            _jurseyNumber = _player.jerseyNumber;
            _playerRating = _player.rating;
            _playerActualRole = PlayerPosition.text = _player.actualRole;
            PlayerRoleText.text = PlayerCurrentRole.text = _player.positionPlayer;
            // Endurance, treatment, morale and condition must be integer strings, or int.Parse
            // throws and the row's tap is never hooked.
            SetAddmoreButtonData(int.Parse(_player.endurance), int.Parse(_player.treatment), int.Parse(_player.morale), int.Parse(_player.condition),
                _player.moraleMessage, _player.healthMessage, _player.restMessage);
            GetComponent<Button>().onClick.AddListener(OpenPlayerProfile);
        }

        /// <summary>
        /// The row's tap: the player's profile, with the values that the add more buttons keep current.
        /// </summary>
        public void OpenPlayerProfile()
        {
            // Age, nationality and the other fixed details come from the SquadPlayer. Injury,
            // morale and condition come from the row's fields, so they show the latest values set
            // through SetAddmoreButtonData.
            Globals.squadPlayerProfile = new SquadPlayerProfile
            {
                PlayerID = _playerID, PlayerName = _playerName, PlayerAge = player.age, PlayerNationality = player.nationality,
                PlayerSpeciality = player.speciality, PlayerHeight = player.height, PlayerWeight = player.weight, PlayerFoot = player.foot,
                PlayerInjuries = _playerInjury, PlayerMorale = _playerMorale, PlayerCondition = _playerCondition, PlayerRating = _playerRating, PlayerImage = player.image,
                playerMoraleMessage = _playerMoraleMessage, playerInjuryMessage = _playerInjuryMessage, playerConditionMessage = _playerConditionMessage
            };
            FkHomeUI._instance.OpenPlayerProfileScreen();
        }

        /// <summary>
        /// Stores the values as text for the profile and sets the endurance bar. Endurance is read
        /// on a 0 to 100 scale, so 75 gives a fill of 0.75.
        /// </summary>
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
