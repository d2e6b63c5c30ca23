/*
 * Moves the start screens forward from state to league to club, showing one screen at a time. The
 * league step can stop on a locked league with an error popup.
 */
using UnityEngine;

namespace Mivarel
{
    public enum EInitialScreens
    {
        SelectState, SelectLeague, SelectClub
    }

    /// <summary>
    /// The start screens, one after another: state, league, club.
    /// </summary>
    public class InitialFlowManager : MonoBehaviour
    {
        public static InitialFlowManager _instance;

        /// <summary>
        /// The array order must match EInitialScreens: SelectState 0, SelectLeague 1, SelectClub 2.
        /// </summary>
        public GameObject[] screens; // by EInitialScreens
        public EInitialScreens currentState;

        void Awake()
        {
            _instance = this;
        }

        public void SetState(EInitialScreens _state)
        {
            currentState = _state;
            for (int i = 0; i < screens.Length; i++)
                screens[i].SetActive(i == (int)_state);
        }

        /// <summary>
        /// From SelectClub nothing happens. A locked league keeps the league screen and shows the
        /// purchase error.
        /// </summary>
        public void ContinueToNextScreen()
        {
            if (currentState == EInitialScreens.SelectState)
                SetState(EInitialScreens.SelectLeague);
            else if (currentState == EInitialScreens.SelectLeague)
            {
                if (Globals.lockStatusLeague)
                    FKManager.Instance.ShowErrorPopup(Constants.ERROR_BUYLOCKEDLEAGUE);
                else
                    SetState(EInitialScreens.SelectClub);
            }
        }
    }
}
