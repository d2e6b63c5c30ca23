using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// The squad setup screen ("SquadSetUpScreen"): the formation text and the role areas.
    /// </summary>
    public class SquadPlayerManage : MonoBehaviour
    {
        [HideInInspector] public int count;
        public TextMeshProUGUI teamFormationText;
        public GameObject roleArea;

        static readonly string[][] formationLines =
        {
            new[] { "DC", "DL", "DR" }, new[] { "DMC" }, new[] { "MC", "ML", "MR" }, new[] { "AMC", "AML", "AMR" }, new[] { "ST" }
        };

        /// <summary>Counts the players on the ground in each line, e.g. "4  -  4  -  2" (the text's format in PlayerPositionDragged).</summary>
        public void SetFormationText()
        {
            List<string> counts = new List<string>();
            foreach (string[] line in formationLines)
            {
                int n = Globals.squadPlayerDetails.allSquadPlayer.FindAll(p => Globals.playerIDGround.Contains(p.id) && System.Array.IndexOf(line, p.positionPlayer) >= 0).Count;
                if (n > 0)
                    counts.Add(n.ToString());
            }
            teamFormationText.text = string.Join("  -  ", counts);
        }

        public void ShowRoleArea(bool _show)
        {
            roleArea.SetActive(_show);
        }
    }
}
