/*
 * Request carrying the tutorial state, and a response with one result flag.
 */
namespace ZalviMex.NetworkData
{
    public class RequestSaveTutorial
    {
        public int main; // 引導狀態
    }

    public class ResponseSaveTutorial
    {
        public bool Result;
    }
}
