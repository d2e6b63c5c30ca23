/*
 * Shows the error popup and the loading screen, reports reachability, writes the sign-out flag
 * before quitting, loads scenes by enum name and opens the video link. The REMOVE_LOADING_SCREEN
 * event hides the loading screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mivarel
{
    /// <summary>
    /// ChangeScene loads by the member's name, so each name must match a scene in the build.
    /// </summary>
    public enum GameScenes
    {
        FKHome
    }

    /// <summary>
    /// The app's manager, kept across scenes: error popup, loading screen, connection check,
    /// sign-out to the native app, scene changes and the purchase manager.
    /// </summary>
    public class FKManager : GenericMonoBehaviourSingleton<FKManager>
    {
        public Error_PopUpHandler errorPopup;
        public GameObject loadingScreen;
        public FkPurchaseManager fkPurchaseManager;

        /// <summary>
        /// The object survives scene loads. Its listener stays registered until OnDestroy removes
        /// it.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Messenger.AddListener(Events.REMOVE_LOADING_SCREEN, HideLoadingScreen);
        }

        void OnDestroy()
        {
            Messenger.RemoveListener(Events.REMOVE_LOADING_SCREEN, HideLoadingScreen);
        }

        /// <summary>
        /// The loading screen is hidden first, so a failed request does not leave it covering the
        /// popup.
        /// </summary>
        public void ShowErrorPopup(string _message)
        {
            HideLoadingScreen();
            errorPopup.SetPopupMessage(_message, Error_PopUpHandler.Valuetype.Normal);
        }

        public void ShowLoadingScreen()
        {
            loadingScreen.SetActive(true);
        }

        void HideLoadingScreen()
        {
            loadingScreen.SetActive(false);
        }

        /// <returns>True when there is no connection.</returns>
        public bool CheckInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public void BacktoNativeSignOut()
        {
            // The flag is saved before Quit, so it is written when the app closes.
            PlayerPrefs.SetString(Constants.PREFS_LOGOUT, Constants.PREFS_LOGOUTVALUE);
            PlayerPrefs.Save();
            Application.Quit();
        }

        public void ChangeScene(GameScenes _scene)
        {
            SceneManager.LoadScene(_scene.ToString());
        }

        public void HideStatusBar()
        {
            // Full screen mode hides the status bar on mobile.
            Screen.fullScreen = true;
        }

        public void PlayMivarelVideo()
        {
            Application.OpenURL(Globals.VideoUrl);
        }
    }
}
