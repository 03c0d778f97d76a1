/*
 * Wraps the friend requests: list, delete, ask, agree, reject, find and gift. Each method builds a
 * JSON body, sends it through the static connection that Init sets, logs the reply and passes it
 * unchanged to the callback. Agree and gift choose action 0 for one friend and action 1 for
 * several, and return without a request or a callback when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConnectFriend : MonoBehaviour {

    /// <summary>
    /// Shared by every instance and null until Init runs, so a request made before Init throws.
    /// </summary>
    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void SearchFriendList(System.Action<JSONObject> _callback)
    {
        // Listing uses a GET with an empty body.
        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_SearchList, E_ConnectType.Get, new JSONObject(), delegate (JSONObject _value)
        {
            ManagerInfo.BuhoLog("Friend_SearchList", _value, ManagerInfo.LogType.Normal);
            _callback(_value);
        }, true);
    }

    public void DeleteFriend(string friend_id, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();
        _value.AddField("id", friend_id);
        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Del, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Del", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }

    public void AskFriend(string friend_id, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();
        // Asking sends the id under friend_id, while delete and find send it under id.
        _value.AddField("friend_id", friend_id);
        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Ask, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Ask", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }

    public void AgreeFriend(List<string> friendList, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();
        JSONObject _list = new JSONObject();

        // Action 0 for one id and 1 for several; an empty list returns here, so the callback is
        // never called.
        if (friendList.Count == 1)
            _value.AddField("action", 0);
        else if (friendList.Count > 1)
            _value.AddField("action", 1);
        else return;

        // Every id goes into the list, whichever action was chosen.
        foreach (string _temp in friendList)
            _list.Add(_temp);
        _value.AddField("list", _list);

        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Agree, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Agree", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }

    public void DisagreeFriend(List<string> friendList, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();

        // A single id is sent with action 0. Any other count sends action 1 and no id, which
        // rejects every invite.
        if (friendList.Count == 1)
        {
            _value.AddField("action", 0);
            _value.AddField("id", friendList[0]);
        }
        else
        {
            _value.AddField("action", 1);
        }

        // Unlike agree and gift, an empty list still sends a request.
        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Disagree, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Disagree", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }

    public void FindFriend(string friend_id, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();
        _value.AddField("id", friend_id);
        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Find, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Find", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }

    public void FriendGift(int itemID, List<string> friendList, System.Action<JSONObject> _callback)
    {
        JSONObject _value = new JSONObject();
        JSONObject _list = new JSONObject();
        // One friend puts that id in the list with action 0; several friends send action 1 with
        // nothing added to the list; an empty list returns without a request or a callback.
        if (friendList.Count == 1)
        {
            _list.Add(friendList[0]);
            _value.AddField("action", 0);
        }
        else if (friendList.Count > 1)
        {
            _value.AddField("action", 1);
        }
        else return;

        // The list field is sent in both cases, even when it holds no ids.
        _value.AddField("list", _list);

        // The item id is sent as a number.
        _value.AddField("item_id", itemID);

        serverConnect.JsonConnect(E_ConnectKind.Friend, E_ConnectChoose.Friend_Gift, E_ConnectType.Post, _value, delegate (JSONObject _json)
        {
            ManagerInfo.BuhoLog("Friend_Gift", _json, ManagerInfo.LogType.Normal);
            _callback(_json);
        }, true);
    }
}
