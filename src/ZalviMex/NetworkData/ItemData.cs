namespace ZalviMex.NetworkData
{
    //道具類型
    public class ItemData
    {
        public int item_id;	//物品Table的id
        public string item_uuid;	//物品ID
        public int item_count;	//持有物品數量
        /// <summary>
        /// Display-only difference; zero entries are skipped in reward text.
        /// </summary>
        public int CountDiff; //只用於抽獎回應時顯示美化
    }
}
