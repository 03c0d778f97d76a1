/*
 * Server error record whose IsError holds only for a positive code; ToString puts the code and
 * description in brackets.
 */
using SimpleJson;

namespace ZalviMex.NetworkData
{
    public class NetworkError
    {
        public int code; // => 錯誤代碼, 沒有錯誤代表0 
        public string description; // => 錯誤訊息, 沒有錯誤代表null
        public bool IsError
        {
            get { return code > 0; }
        }

        public override string ToString()
        {
            return "Network rqeust error:[" + code + "]["+ description+ "]";
        }
    }
}
