/*
 * Remaining amount of a consumed holding, with its numeric kind exposed as E_OwnerKind for
 * dispatch.
 */
namespace ZalviMex.NetworkData
{
    // 物品消耗後的剩餘資料
    public class Take
    {
        public int kind;
        public string uuid;
        public int surplusNum;
        public int id;
        public int bef_cost;

        public E_OwnerKind OwnerKind
        {
            get { return (E_OwnerKind)kind; }
        }
    }
}
