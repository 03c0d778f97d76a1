/*
 * Sends battle requests (begin, end, lottery, Lazarus, set wave and get wave) through the
 * baseConnect on the same GameObject, logs each reply and passes it unchanged to the caller's
 * callback. Init must run before any request, because it fills the static connection shared by
 * every instance of this class. Two requests can finish with no network call: ending a battle
 * before the main tutorial is finished, and the Lazarus request while a standalone battle setting
 * is active.
 */
using UnityEngine;


public class ConnectBattle : MonoBehaviour {

    /// <summary>
    /// Static, so the last Init call on any instance sets the connection that every instance uses.
    /// </summary>
    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    //-----------
    public void BattleBegin(JSONObject _json, System.Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_Begin, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Battle_Begin", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
    public void BattleEnd(JSONObject _json, System.Action<JSONObject> _callback)
    {
        // Until the main tutorial is finished, no end request is sent; the callback instead gets
        // an object built here, with an error field holding code "0".
        if(!Util.FrameworkManager.GetFramework<TutorialManager>().IsTutorialFinished(E_TutorialFlag.Main))
        {
            JSONObject _json1 = new JSONObject();
            _json1.AddField("error", false);
            _json1["error"].AddField("code", "0");
            _callback(_json1);
            return;
        }

        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_End, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Battle_End", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }



    public void BattleLottery(System.Action<JSONObject> _callback)
    {
        // The lottery request sends an empty body.
        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_Lottery, E_ConnectType.Post, new JSONObject(), delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Battle_Lottery", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
    public void BattleLazarus(JSONObject _json, System.Action<JSONObject> _callback)
    {
        // 단독 싸움일 경우, 서버 요청 X
        ZalviMex.BattleStandaloneSetting setting = GameObject.FindObjectOfType<ZalviMex.BattleStandaloneSetting>();
        // A null setting means no standalone setting object exists in the scene, so the request
        // goes to the server; in standalone mode the callback gets an empty object instead.
        if (setting != null && setting.IsStandaloneMode() == true)
        {
            _callback(new JSONObject());
            return;
        }

        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_Lazarus, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Battle_Lazarus.ToString(), _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
    public void BattleSetWave(JSONObject _json, System.Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_SetWave, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Battle_SetWave.ToString(), _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
    public void BattleGetWave(JSONObject _json, System.Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Battle, E_ConnectChoose.Battle_GetWave, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Battle_GetWave.ToString(), _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
}
