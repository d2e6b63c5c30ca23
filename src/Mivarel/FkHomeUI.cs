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
            Home, Transfer, squadsetup
        }

        public static FkHomeUI _instance;

        public EFkHomeScreens prevScreen;
        public EFkHomeScreens currentScreen;

        public TextMeshProUGUI coinText, moneyText, healthText, restsText, moraleText;
        public TextMeshProUGUI coinAnimationText;
        public Animator coinAnimator;
        public GameObject[] screens; // by EFkHomeScreens

        void Awake()
        {
            _instance = this;
        }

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
            coinAnimator.SetTrigger("Play");
        }

        public void OpenHomeScreen()
        {
            prevScreen = currentScreen;
            currentScreen = EFkHomeScreens.Home;
            for (int i = 0; i < screens.Length; i++)
                screens[i].SetActive(i == (int)EFkHomeScreens.Home);
        }
    }
}
