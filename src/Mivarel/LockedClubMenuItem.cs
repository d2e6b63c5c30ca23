using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One club of a locked league, on the league purchase screen.
    /// </summary>
    public class LockedClubMenuItem : MonoBehaviour
    {
        public TextMeshProUGUI clubName;

        public void SetLockedClubData(ClubData _club)
        {
            clubName.text = _club.clubName;
        }
    }
}
