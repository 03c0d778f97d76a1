/*
 * Request body naming an interaction action and the target character id.
 */
namespace ZalviMex.NetworkData
{
    // ====請求互動資料結構====
    public class ReqeustInteractive
    {
        public int action;
        public int character_id;
    }
}
