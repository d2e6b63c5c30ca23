using UnityEngine;
using TMPro;

namespace Mivarel
{
    /// <summary>
    /// One item of a shop list: its price and quantity.
    /// </summary>
    public class ShopItemData : MonoBehaviour
    {
        public TextMeshProUGUI priceText;
        public TextMeshProUGUI quantityText;
        [HideInInspector] public string id;

        protected void SetItemData(string _price, string _id, string _quantity)
        {
            id = _id;
            priceText.text = _price;
            quantityText.text = _quantity;
        }
    }
}
