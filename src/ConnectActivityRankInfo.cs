/*
 * Fetches the top of an activity event's ranking from the server and stores the player's score,
 * rank and the ranking data. Init must run first, because it fills the static connection every
 * request uses; the callback gets true only after the saves finish.
 */
using UnityEngine;

public class ConnectActivityRankInfo : MonoBehaviour {

    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void GetActivityRankingTop(int EventID, System.Action<bool> _callback)
    {
        JSONObject _json = new JSONObject();
        _json.AddField("id",EventID.ToString());
        // Requests ranks 1 through 30: start 1 and size 30, both sent as strings.
        _json.AddField("start", "1");
        _json.AddField("size", "30");
        serverConnect.JsonConnect(E_ConnectKind.ActivityRankInfo, E_ConnectChoose.Info_ActivityRank, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {            
            ManagerInfo.BuhoLog("GetActivityRankingTop", _value, ManagerInfo.LogType.Normal);
            JSONObject _ResultJson = ManagerInfo.CallbackCheck("GetActivityRankingTop", _value);
            // On an error the player sees a message box titled with the ranking text, nothing is
            // saved, and the callback gets false.
            if (_ResultJson["hasError"].b == true)
            {
                string s = ManagerData.GameData.GetMessage("BattleMenuPanel_ActivityRank");
                UGui.MessageBox.ShowMessage(
                    s,
                    _ResultJson["message"].str,
                    null
                    );
                //리트라이 필요 없는 오류일 경우 바로
                _callback(false);
                return;
            }           

            ManagerSave.Player.SetRankingInfo(EventID, _value["my_score"].IntNum, _value["my_rank"].IntNum);
            ManagerSave.Player.SetRankingData(EventID, _value);
            _callback(true);
        }, true);
    }
}
