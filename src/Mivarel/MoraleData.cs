/*
 * Morale shop row; its setter passes price, id and quantity on.
 */
namespace Mivarel
{
    public class MoraleData : ShopItemData
    {
        public void SetMoralData(string _price, string _id, string _quantity)
        {
            SetItemData(_price, _id, _quantity);
        }
    }
}
