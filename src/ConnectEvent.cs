/*
 * Posts an event trigger request through the static connection that Init sets, logs the reply and
 * hands it unchanged to the callback.
 */
using UnityEngine;

public class ConnectEvent : MonoBehaviour
{
    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void DoEventTrigger(JSONObject _json, System.Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Event, E_ConnectChoose.Event_Trigger, E_ConnectType.Post, _json, delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Event_Trigger", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }
}
