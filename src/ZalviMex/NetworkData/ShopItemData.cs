/*
 * Shop item entry: table id, uuid, held count and a settable CountDiff.
 */
namespace ZalviMex.NetworkData
{
    public class ShopItemData
    {
        public int shopitem_id;
        public string shopitem_uuid;
        public int shopitem_count;

        public int CountDiff { get; set; }
    }

}
