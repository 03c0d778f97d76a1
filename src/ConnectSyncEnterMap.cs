/*
 * Asks the server for one map's event lottery state and stores the returned used and chance counts
 * in the saved player data. It reports the outcome through a bool callback, and Init must set the
 * static connection first.
 */
using UnityEngine;

public class ConnectSyncEnterMap : MonoBehaviour
{
    private static baseConnect serverConnect;

    #region Resources

    // Resources
    public ConnectSyncEnterMap()
    {

    }

    #endregion // Resources

    #region Public Methods

    // Public Methods
    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void SyncMapInfo(string mapid, System.Action<bool> _callback)
    {
        JSONObject _json = new JSONObject();

        _json.AddField("id", mapid);

        serverConnect.JsonConnect(E_ConnectKind.SyncMapInfo, E_ConnectChoose.Info_SyncEnterMap, E_ConnectType.Post, _json, 
            (JSONObject _value) =>
            {
                ManagerInfo.BuhoLog("SyncMapInfo", _value, ManagerInfo.LogType.Normal);

                JSONObject _res = ManagerInfo.CallbackCheck("SyncMapInfo", _value);
                // On a server error, the player sees a message box and the callback gets false,
                // and no saved data changes.
                if (_res["hasError"].b)
                {
					string _message = ManagerData.GameData.GetMessage("SyncMapInfo");
					UGui.MessageBox.ShowMessage(_message, _res["message"].str, (System.Action)null);
					_callback(false);
					return;
                }

                // These values are read from the raw reply, not from _res, and int.Parse throws if
                // the id string is not numeric. For example, with id "12", chance 3 and used 1,
                // the call below receives (12, 1, 3).
                int _mapid      = int.Parse(_value["id"].str);
                int _chance     = _value["chance"].IntNum;
                int _used       = _value["used"].IntNum;
                ManagerSave.Player.SetMapEventLottery(_mapid, _used, _chance);

                _callback(true);
            }, true
        );
    }
    #endregion // Public Methods
}
