/*
 * Unity component with no logic of its own that holds inspector-assigned references: five
 * Transform grids, ID text labels, screens, a scroll view and two colours, plus a GroundPlayerData
 * list that starts empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Mivarel
{
    public class GameManager : MonoBehaviour
    {
        public List<Transform> STPositionGrid;
        public List<Transform> AMLPositionGrid;
        public List<Transform> MLPositionGrid;
        public List<Transform> DMLPositionGrid;
        public List<Transform> DLPositionGrid;
        public List<TextMeshProUGUI> AllplayerIdList;
        public List<GroundPlayerData> gpData = new List<GroundPlayerData>();
        public GameObject[] Screens;
        public ScrollRect MainScroll;
        public Color redColorImage;
        public Color blackColorImage;
    }
}
