/*
 * Treatment shop item; SetTreatmentData only makes the base's protected SetItemData callable from
 * outside.
 */
namespace Mivarel
{
    public class TreatmentData : ShopItemData
    {
        public void SetTreatmentData(string _price, string _id, string _quantity)
        {
            SetItemData(_price, _id, _quantity);
        }
    }
}
