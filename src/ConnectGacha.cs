/*
 * Posts a gacha draw for a gacha id and action through the static connection that Init sets, then
 * logs the reply and hands it to the callback.
 */
using UnityEngine;

public class ConnectGacha : MonoBehaviour {

    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void DoGacha(int gachaid, int action, System.Action<JSONObject> _callback)
    {
        JSONObject _json = new JSONObject();
        // Both values are sent as numbers, not strings.
        _json.AddField("id", gachaid);
        _json.AddField("action", action);
        serverConnect.JsonConnect(E_ConnectKind.Gacha, E_ConnectChoose.Gacha_DoGacha, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Gacha_DoGacha", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
}
