/*
 * Maps a team to XML: a TeamDetails root holding TeamName and a Players list whose items are
 * PlayerData elements.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

namespace Mivarel
{
    [System.Serializable]
    [XmlRoot("TeamDetails")]
    public class TeamData
    {
        [XmlElement("TeamName")]
        public string TeamName;
        
        [XmlArray("Players"),XmlArrayItem("PlayerData")]
        public List<PlayerData> players;
    }
}
