/*
 * Rest shop row; its setter passes price, id and quantity on.
 */
namespace Mivarel
{
    public class RestData : ShopItemData
    {
        public void SetRestData(string _price, string _id, string _quantity)
        {
            SetItemData(_price, _id, _quantity);
        }
    }
}
