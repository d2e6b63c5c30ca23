/*
 * Connects a UI button to purchasing and declares the XML-mapped records for shop items and a
 * user's balances. BuyRequiredPack hands its argument straight to the purchase manager reached
 * through FKManager.Instance. Money, Rest, Moral and Treatment each carry an id, quantity and
 * price read as strings, and ShopData passes those three strings on to the item views it builds.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Mivarel
{
    public class BuyCoins : MonoBehaviour
    {
        
        /// <summary>
        /// Passes val through unchanged with no range check, so the purchase manager receives
        /// whatever pack index the caller supplies.
        /// </summary>
        public void BuyRequiredPack(int val)
        {
            FKManager.Instance.fkPurchaseManager.BuyRequiredPack(val);

        }
    }
    [System.Serializable]
    public class Money
    {
        [XmlElement("id")]
        public string id;

        [XmlElement("quantity")]
        public string quantityValue;

        [XmlElement("price")]
        public string priceValue;


    }

    [System.Serializable]
    public class Rest
    {
        [XmlElement("id")]
        public string id;

        [XmlElement("quantity")]
        public string quantityValue;

        [XmlElement("price")]
        public string priceValue;
    }

    [System.Serializable]
    public class Moral
    {
        [XmlElement("id")]
        public string id;

        [XmlElement("quantity")]
        public string quantityValue;

        [XmlElement("price")]
        public string priceValue;
    }

    [System.Serializable]
    public class Treatment
    {
        // using id as the string
        [XmlElement("id")]
        public string id;

        [XmlElement("quantity")]
        public string quantityValue;

        [XmlElement("price")]
        public string priceValue;
    }
    [System.Serializable]
    public class UserAccount
    {
        [XmlElement("coin")]
        public string coin;

        [XmlElement("money")]
        public string money;

        [XmlElement("treatment")]
        public string treatment;

        [XmlElement("morale")]
        public string morale;

        [XmlElement("rest")]
        public string rest;


    }

}
