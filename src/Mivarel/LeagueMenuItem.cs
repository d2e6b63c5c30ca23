using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One league of the league screen: its name, logo, trophy and lock; No is its place in the league list.
    /// </summary>
    public class LeagueMenuItem : MonoBehaviour
    {
        public TextMeshProUGUI leagueName;
        public Image leagueLogo;
        public Image leagueTrophy;
        public int No;

        public void SetLeagueData(LeagueData _league, int _index)
        {
            No = _index;
            leagueName.text = _league.leagueName;
            if (_index < LeagueChanger.instance.league_logos.Length)
                leagueLogo.sprite = LeagueChanger.instance.league_logos[_index];
            else
                leagueLogo.sprite = DownloadedSprite(Globals.leagueLogoImages[_index]);
            if (_index < LeagueChanger.instance.league_trophies.Length)
                leagueTrophy.sprite = LeagueChanger.instance.league_trophies[_index];
            else
                leagueTrophy.sprite = DownloadedSprite(Globals.leagueTrophyImages[_index]);
            GameObject lockImage = transform.Find("Lock_Image").gameObject;
            lockImage.SetActive(_league.lockStatus);
            lockImage.GetComponent<Button>().onClick.AddListener(OpenLockedLeague);
        }

        Sprite DownloadedSprite(Texture2D _texture)
        {
            return Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Tapping the lock opens the locked league screen for this league.
        /// </summary>
        public void OpenLockedLeague()
        {
            LocakedLeagueHandler lockedLeagueScreen = LeagueChanger.instance.lockedLeagueScreen;
            lockedLeagueScreen.gameObject.SetActive(true);
            lockedLeagueScreen.SetLockedLeagueScreen(No);
        }
    }
}
