using System;

namespace ZalviMex.NetworkData
{
    // ==== 回應互動資料結構 ====
    public class ResponseInteractive
    {
        
        public NetworkError error; //	=> 錯誤訊息	NetworkError
        public int type; //	=> 回應的事件 0:點擊 1:摸頭 2:愛撫	int
        /// <summary>
        /// An empty string means success; otherwise it holds the unlock time.
        /// </summary>
        public string time; //	=> 成功為空字串 失敗為解鎖時間	string
        public int character_id;
        public int character_mood; //	=> 心情狀態	int
        public int character_lv; //	=> 頻繁度(等級)	int
        public int character_exp; //	=> 頻繁度經驗值	int
        public int character_totalexp;
        public int amount; //	=> 本日剩下次數	int
        public string retime; //	=> 可進行下一次互動的時間	string
        public RewardData reward; //	=> 成功後給予的獎勵	table(Reward)
       

        public EInteractiveAction Action { get { return (EInteractiveAction) type; } }

        /// <summary>
        /// Difference fields filled by the client, not from JSON.
        /// </summary>
        public int AmountDiff { get; set; }
        public int MoodDiff { get; set; }
        public int TotalExpDiff { get; set; }
        public bool IsLevelUp { get; set; }

       
        /// <summary>
        /// Checks the data update count.
        /// </summary>
        /// <param name="inJson">In json.</param>
        public void CheckChanged(SimpleJson.JsonObject inJson)
        {
            // Flags are checked only when a reward object is present.
            if (!inJson.ContainsKey("reward"))
                return;

            SimpleJson.JsonObject jReward = inJson["reward"] as SimpleJson.JsonObject;
            if(reward!=null && jReward!=null)
            {
                reward.CheckChanged(jReward);
            }
        }
    }
}
