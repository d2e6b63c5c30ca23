using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// The squad setup screen ("SquadSetUpScreen"): the squad list, the formation text and the role areas.
    /// </summary>
    public class SquadPlayerManage : MonoBehaviour
    {
        [HideInInspector] public int count;
        public TextMeshProUGUI teamFormationText;
        public GameObject roleArea;
        public GameObject playerRowPrefab;

        static readonly string[][] formationLines =
        {
            new[] { "DC", "DL", "DR" }, new[] { "DMC" }, new[] { "MC", "ML", "MR" }, new[] { "AMC", "AML", "AMR" }, new[] { "ST" }
        };

        void Awake()
        {
            CreateSquadList();
        }

        /// <summary>A row for each player of the squad, under the list's content, before the ground players take theirs from it.</summary>
        void CreateSquadList()
        {
            Transform content = GameObject.Find("GameManager").GetComponent<GameManager>().MainScroll.content;
            Globals.allplayerListObject = new List<GameObject>();
            Globals.allPlayerIDScrollView = new List<string>();
            Globals.playerIDGround = new List<string>();
            Globals.groundPlayerDataLst = new List<GroundPlayerData>();
            foreach (SquadPlayer player in Globals.squadPlayerDetails.allSquadPlayer)
            {
                GameObject row = Instantiate(playerRowPrefab, content);
                row.GetComponent<Scrolling>().SetPlayerData(player);
                Globals.allplayerListObject.Add(row);
                Globals.allPlayerIDScrollView.Add(player.id);
            }
            Globals.addPlayerListObjectGround = new List<GameObject>();
            foreach (PlayerPositionDragged groundPlayer in GetComponentsInChildren<PlayerPositionDragged>())
                Globals.addPlayerListObjectGround.Add(groundPlayer.gameObject);
        }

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
