/*
 * Drives the home screen. It fills the top bar from the Globals counts, plays the coin animation
 * with a given text, and switches among its four screens, remembering the last one. Other classes
 * reach it through the static _instance.
 */
using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// The home screen: its top bar of counts, the coin animation and its screens.
    /// </summary>
    public class FkHomeUI : MonoBehaviour
    {
        public enum EFkHomeScreens
        {
            Home, Transfer, squadsetup, PlayerProfile
        }

        /// <summary>
        /// Set in Awake, so it is null until the home scene wakes. If several instances exist, the
        /// last one to wake replaces it.
        /// </summary>
        public static FkHomeUI _instance;

        public EFkHomeScreens prevScreen;
        public EFkHomeScreens currentScreen;

        public TextMeshProUGUI coinText, moneyText, healthText, restsText, moraleText;
        public TextMeshProUGUI coinAnimationText;
        public Animator coinAnimator;
        /// <summary>
        /// The array order must match EFkHomeScreens: Home 0, Transfer 1, squadsetup 2,
        /// PlayerProfile 3.
        /// </summary>
        public GameObject[] screens; // by EFkHomeScreens

        void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// Call this again after any Globals count changes, as the purchase flow does after a coin
        /// update.
        /// </summary>
        public void UpdateTopValueText()
        {
            coinText.text = Globals.coin_Count.ToString();
            moneyText.text = Globals.money_Count.ToString();
            healthText.text = Globals.health_Count.ToString();
            restsText.text = Globals.rests_Count.ToString();
            moraleText.text = Globals.morale_Count.ToString();
        }

        public void PlayCoinAnimation(string _value)
        {
            coinAnimationText.text = _value;
            // The animator needs a trigger parameter named "Play".
            coinAnimator.SetTrigger("Play");
        }

        public void OpenHomeScreen()
        {
            OpenScreen(EFkHomeScreens.Home);
        }

        public void OpenTransferScreen()
        {
            OpenScreen(EFkHomeScreens.Transfer);
        }

        public void OpenSquadSetupScreen()
        {
            OpenScreen(EFkHomeScreens.squadsetup);
        }

        public void OpenPlayerProfileScreen()
        {
            OpenScreen(EFkHomeScreens.PlayerProfile);
        }

        /// <summary>Shows only that screen; the one shown before is kept in prevScreen.</summary>
        public void OpenScreen(EFkHomeScreens _screen)
        {
            // Reopening the current screen sets prevScreen to that same screen. Opening
            // PlayerProfile, value 3, makes only screens[3] active.
            prevScreen = currentScreen;
            currentScreen = _screen;
            for (int i = 0; i < screens.Length; i++)
                screens[i].SetActive(i == (int)_screen);
        }
    }
}
