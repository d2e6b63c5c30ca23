using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One league of the league screen: its name, logo, trophy and lock.
    /// </summary>
    public class LeagueMenuItem : MonoBehaviour
    {
        public TextMeshProUGUI leagueName;
        public Image leagueLogo;
        public Image leagueTrophy;

        public void SetLeagueData(LeagueData _league, int _index)
        {
            leagueName.text = _league.leagueName;
            if (_index < LeagueChanger.instance.league_logos.Length)
                leagueLogo.sprite = LeagueChanger.instance.league_logos[_index];
            if (_index < LeagueChanger.instance.league_trophies.Length)
                leagueTrophy.sprite = LeagueChanger.instance.league_trophies[_index];
            transform.Find("Lock_Image").gameObject.SetActive(_league.lockStatus);
        }
    }
}
