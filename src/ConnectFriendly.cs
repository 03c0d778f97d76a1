/*
 * Posts a friendly battle list request with the caller's body through the static connection that
 * Init sets, logs the reply and passes it unchanged to the callback.
 */
using UnityEngine;

public class ConnectFriendly : MonoBehaviour {

    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void DoGetBattles(JSONObject _json, System.Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Friendly, E_ConnectChoose.Friendly_GetBattles, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Friendly_GetBattles", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
}
