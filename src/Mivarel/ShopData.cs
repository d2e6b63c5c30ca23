/*
 * Builds the shop's four scroll lists (money, treatment, morale and rest) from the detail objects
 * held in Globals, and clears them again. Each Create method walks one list, instantiates an item
 * prefab per entry, hands the entry's price, id and quantity to that prefab's view component,
 * parents it under the matching scroll content and resets its scale. If any of that throws, the
 * same step is retried with a prefab loaded by path from Resources. The detail classes below
 * describe the XML responses that fill those Globals fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Mivarel
{
    public class ShopData : MonoBehaviour
    {
        public GameObject moneyPrefab;
        public GameObject treamentPrefab;
        public GameObject moralPrefab;
        public GameObject restPrefab;

        public GameObject moneyScrollViewContent;
        public GameObject treatmentScrollViewContent;
        public GameObject moralScrollViewContent;
        public GameObject restScrollViewContent;

        /// <summary>
        /// Globals.moneyDetails must already hold a list; the log line reads its count outside the
        /// try block, so a null there stops the method before anything is built.
        /// </summary>
        public void CreateMoneyData()
        {
          

            Debug.Log("enter heree" +Globals.moneyDetails.allMoney.Count);

            for (var i = 0; i < Globals.moneyDetails.allMoney.Count; i++)
            {
                GameObject myGameObject;

                // The inspector prefab is tried first; an exception, for example from an
                // unassigned prefab or a missing MoneyData component, switches to
                // Prefabs/Money_Shop from Resources.
                try
                {
                    myGameObject = Instantiate(moneyPrefab);
                    myGameObject.transform.GetComponent<MoneyData>().SetMoneyData(Globals.moneyDetails.allMoney[i].priceValue, Globals.moneyDetails.allMoney[i].id, Globals.moneyDetails.allMoney[i].quantityValue);
                    myGameObject.transform.SetParent(moneyScrollViewContent.transform);
                }
                catch (System.Exception)
                {
                    myGameObject = Instantiate(Resources.Load("Prefabs/Money_Shop")) as GameObject;
                    myGameObject.transform.GetComponent<MoneyData>().SetMoneyData(Globals.moneyDetails.allMoney[i].priceValue, Globals.moneyDetails.allMoney[i].id, Globals.moneyDetails.allMoney[i].quantityValue);
                    myGameObject.transform.SetParent(moneyScrollViewContent.transform);
                }

                // SetParent keeps world position by default, which rescales the object relative to
                // its new parent, so local scale is set back to one; under a parent scaled 0.5,
                // the child's local scale would otherwise become 2.
                myGameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Same pattern as CreateMoneyData, using treatment entries and the Prefabs/Treatment_Shop
        /// fallback.
        /// </summary>
        public void CreateTreatmentData()
        {

            for (var i = 0; i < Globals.treatmentDetails.allTreatment.Count; i++)
            {
                GameObject myGameObject;
                try
                {
                    myGameObject = Instantiate(treamentPrefab);
                    myGameObject.transform.GetComponent<TreatmentData>().SetTreatmentData(Globals.treatmentDetails.allTreatment[i].priceValue, Globals.treatmentDetails.allTreatment[i].id, Globals.treatmentDetails.allTreatment[i].quantityValue);
                    myGameObject.transform.SetParent(treatmentScrollViewContent.transform);
                }
                catch (System.Exception)
                {
                    myGameObject = Instantiate(Resources.Load("Prefabs/Treatment_Shop")) as GameObject;
                    myGameObject.transform.GetComponent<TreatmentData>().SetTreatmentData(Globals.treatmentDetails.allTreatment[i].priceValue, Globals.treatmentDetails.allTreatment[i].id, Globals.treatmentDetails.allTreatment[i].quantityValue);
                    myGameObject.transform.SetParent(treatmentScrollViewContent.transform);
                }

                myGameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Same pattern with the morale list, the MoraleData component and the Prefabs/Morale_Shop
        /// fallback.
        /// </summary>
        public void CreateMoralData()
        {

            for (var i = 0; i < Globals.moralDetails.allMoral.Count; i++)
            {
                GameObject myGameObject;

                try
                {
                    myGameObject = Instantiate(moralPrefab);
                    myGameObject.transform.GetComponent<MoraleData>().SetMoralData(Globals.moralDetails.allMoral[i].priceValue, Globals.moralDetails.allMoral[i].id, Globals.moralDetails.allMoral[i].quantityValue);
                    myGameObject.transform.SetParent(moralScrollViewContent.transform);
                }

                catch (System.Exception)
                {
                    myGameObject = Instantiate(Resources.Load("Prefabs/Morale_Shop")) as GameObject;
                    myGameObject.transform.GetComponent<MoraleData>().SetMoralData(Globals.moralDetails.allMoral[i].priceValue, Globals.moralDetails.allMoral[i].id, Globals.moralDetails.allMoral[i].quantityValue);
                    myGameObject.transform.SetParent(moralScrollViewContent.transform);
                }
                myGameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Same pattern with the rest list, the RestData component and the Prefabs/Rests_Shop
        /// fallback.
        /// </summary>
        public void CreateRestData()
        {

            for (var i = 0; i < Globals.restDetails.allRest.Count; i++)
            {
                GameObject myGameObject;

                try
                {
                    myGameObject = Instantiate(restPrefab);
                    myGameObject.transform.GetComponent<RestData>().SetRestData(Globals.restDetails.allRest[i].priceValue, Globals.restDetails.allRest[i].id, Globals.restDetails.allRest[i].quantityValue);
                    myGameObject.transform.SetParent(restScrollViewContent.transform);
                }
                catch (System.Exception)
                {
                    myGameObject = Instantiate(Resources.Load("Prefabs/Rests_Shop")) as GameObject;
                    myGameObject.transform.GetComponent<RestData>().SetRestData(Globals.restDetails.allRest[i].priceValue, Globals.restDetails.allRest[i].id, Globals.restDetails.allRest[i].quantityValue);
                    myGameObject.transform.SetParent(restScrollViewContent.transform);
                }

                myGameObject.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Call this before rebuilding a list, otherwise the Create methods add their items beside
        /// the old ones.
        /// </summary>
        public void DestroyAllPrefab()
        {
            if(moneyScrollViewContent.transform.childCount > 0)
            {
                // Destroy only takes effect at the end of the frame, so childCount stays the same
                // during the loop and index i reaches each child in turn; with 3 children, indices
                // 0, 1 and 2 are all destroyed.
                for(var i = 0;i<moneyScrollViewContent.transform.childCount;i++)
                {
                    Destroy(moneyScrollViewContent.transform.GetChild(i).gameObject);
                }
            }
            if(treatmentScrollViewContent.transform.childCount > 0)
            {
                for (var i = 0; i < treatmentScrollViewContent.transform.childCount; i++)
                {
                    Destroy(treatmentScrollViewContent.transform.GetChild(i).gameObject);
                }
            }
            if(moralScrollViewContent.transform.childCount > 0)
            {
                for (var i = 0; i < moralScrollViewContent.transform.childCount; i++)
                {
                    Destroy(moralScrollViewContent.transform.GetChild(i).gameObject);
                }
            }
           if (restScrollViewContent.transform.childCount > 0)
            {
                for (var i = 0; i < restScrollViewContent.transform.childCount; i++)
                {
                    Destroy(restScrollViewContent.transform.GetChild(i).gameObject);
                }
            }
          
        }

    }

    /// <summary>
    /// XmlRoot maps the response's root element hash to this class; responseCode must parse as an
    /// int or deserialisation fails.
    /// </summary>
    [System.Serializable]
    [XmlRoot("hash")]
    public class MoneyDetails
	{
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;

        /// <summary>
        /// The wrapper element money holds repeated money items, as in
        /// &lt;money&gt;&lt;money&gt;...&lt;/money&gt;&lt;/money&gt;, and each item becomes one
        /// Money.
        /// </summary>
        [XmlArray("money"), XmlArrayItem("money")]
        public List<Money> allMoney;
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class TreatmentDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;

        /// <summary>
        /// Here the wrapper is treatments and each item element is treatment.
        /// </summary>
        [XmlArray("treatments"), XmlArrayItem("treatment")]
        public List<Treatment> allTreatment;
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class MoralDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;

       /// <summary>
       /// Wrapper and item elements are both named morale.
       /// </summary>
       [XmlArray("morale"), XmlArrayItem("morale")]
        public List<Moral> allMoral;
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class RestDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;

        /// <summary>
        /// Wrapper and item elements are both named rest.
        /// </summary>
        [XmlArray("rest"), XmlArrayItem("rest")]
        public List<Rest> allRest;
    }

    [System.Serializable]
    [XmlRoot("hash")]
    public class UserBuyDetails
    {
        [XmlElement("responseCode")]
        public int responseCode;
        [XmlElement("responseMessage")]
        public string responseMsg;

       /// <summary>
       /// XmlElement on a list means repeated user-account elements sit directly under hash with no
       /// wrapper, each becoming one UserAccount.
       /// </summary>
       [XmlElement("user-account")]
        public List<UserAccount> allUserDetails;
    }

}
