using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One club of the club screen; No is its place in the league's list.
    /// </summary>
    public class ClubMenuItem : MonoBehaviour
    {
        public TextMeshProUGUI clubName;
        public int No;

        public void SetClubData(ClubData _club, int _no)
        {
            No = _no;
            clubName.text = _club.clubName;
        }
    }
}
