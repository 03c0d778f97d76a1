/*
 * Turns a leaderboard JSON reply into a list of RankData entries, one per element of its "list"
 * array. Each entry copies the player's character, equipment, rank, name and score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex.NetworkData
{
    /// <summary>
    /// 活動排行榜資料
    /// </summary>
    public class RankData
    {
        public string playername = string.Empty;// 玩家名稱 (可以找到)
        public int rank = 0; 			    // 排名
        public int score = 0; 				// 分數
        public int character_id = 0;    	// 角色卡id
        public int character_level = 0; 	// 角色卡等級
        public int equip_id = 0;        	// 裝備id
        public int equip_level = 0;     	// 裝備等級
    }

    public class ActivityRankData
    {
        public int rank_id;
        public List<RankData> rankdata_list;


        public void SetData(JSONObject inJson)
        {
            // The list is replaced before any check, so a reply without "list", or with an empty
            // one, leaves an empty list rather than null or old entries.
            rankdata_list = new List<RankData>();

            if(!inJson.HasField("list"))
            {
                return;
            }
            JSONObject _listJson = inJson["list"];
            if(_listJson.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < _listJson.Count; ++i)
            {
                RankData _data = new RankData();
                // Each element must carry an "info" object with these four keys, alongside rank,
                // player_name and score.
                _data.character_id = _listJson[i]["info"]["character_id"].IntNum;
                _data.character_level = _listJson[i]["info"]["character_level"].IntNum;
                _data.equip_id = _listJson[i]["info"]["equip_id"].IntNum;
                _data.equip_level = _listJson[i]["info"]["equip_level"].IntNum;
                _data.rank = _listJson[i]["rank"].IntNum;
                _data.playername = _listJson[i]["player_name"].str;
                _data.score = _listJson[i]["score"].IntNum;

                rankdata_list.Add(_data);
            }
        }

    }

}
