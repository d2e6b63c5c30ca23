/*
 * Pairs a state id and name, bound to the XML elements id and name.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

namespace Mivarel
{
    public class StateData
    {
        [XmlElement("id")]
        public string StateID;

        [XmlElement("name")]
        public string StateName;
    }
}
