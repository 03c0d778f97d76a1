namespace ZalviMex.NetworkData
{
    public class RequestToyPlace
    {
        public int index; // shop item 的 index, 1~4
        public string id = string.Empty;
     }

    public class ResponseToyPlace
    {
        /// <summary>
        /// Comes in the toy place response beside the buff and slot index.
        /// </summary>
        public bool first;
        public BuffData buff;
        public int index; // shop item 的 index, 1~4
      
    }

    public class RequestToyActive
    {
        public int index;
    }

    public class ResponseToyActive
    {
        public BuffData buff;
        public int coin;
        public int index;
    }


    public class RequestToyCollect
    {
        public int index; // shop item 的 index, 1~4
        public int flag; // 一定要 1
    }

    public class ResponseToyCollect
    {
        public int index; // shop item 的 index, 1~4
        public int flag; // 一定要 1
        public int crystal;
        public int type;
        public int amount;

        /// <summary>
        /// Client-side differences for display, not part of the server payload.
        /// </summary>
        public int CrystalDiff { get; set; }
        public int AmountDiff { get; set; }
    }

}
