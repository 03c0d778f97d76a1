/*
 * Sends POST requests for the Item_ E_ConnectChoose values through the baseConnect component that
 * Init stores in a static field shared by all ConnectItem instances. Each method logs the raw
 * reply under its enum name with ManagerInfo.BuhoLog and hands it unchanged to the callback, which
 * is called without a null check. Callers build the request JSON themselves, except for
 * SupplyReload, which builds its body from a list of ints.
 */
using UnityEngine;
using System;

public class ConnectItem : MonoBehaviour
{
    static baseConnect serverConnect;
    public ConnectItem()
    {

    }

    public void Init()
    {
        // Must run before any request; because the field is static, the last instance to call Init
        // sets the connection that every instance uses.
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    //Reinforce
    public void DoReinforce(JSONObject _json, Action<JSONObject> _callback)
    {
        // Every request in this class is a POST, including DoGetMix.
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_Reinforce, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_Reinforce.ToString(), _value);

            _callback(_value);
        }, true);
    }

    //Mix
    public void DoMix(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_Mix, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_Mix.ToString(), _value);

            _callback(_value);
        }, true);
    }

    //Evolution
    public void DoEvolution(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_Evolution, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_Evolution.ToString(), _value);

            _callback(_value);
        }, true);
    }
    //Maker Mix
    public void DoMakerMix(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_MakerMix, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_MakerMix.ToString(), _value);

            _callback(_value);
        }, true);
    }
    //Get Mix
    public void DoGetMix(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_GetMix, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_GetMix.ToString(), _value);

            _callback(_value);
        }, true);
    }

    //販賣裝備
    public void SellEquip(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_SellEquip, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_SellEquip.ToString(), _value);

            _callback(_value);
        }, true);
    }

    //Sell Item
    public void SellItem(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_SellItem, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_SellItem.ToString(), _value);

            _callback(_value);
        }, true);
    }

    //販賣素材
    public void SellMaterial(JSONObject _json, Action<JSONObject> _callback)
    {
        serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_SellMaterial, E_ConnectType.Post, _json, (_value) =>
        {
            ManagerInfo.BuhoLog(E_ConnectChoose.Item_SellMaterial.ToString(), _value);

            _callback(_value);
        }, true);
    }
    //範圍盒子(工作) 回饋
    public void SupplyReload(System.Collections.Generic.List<int> inList, Action<JSONObject> inCallback)
    {
        // Builds a body with a "list" array holding inList's values in order; for inList 3, 7 it
        // sends {"list":[3,7]}, and an empty list still sends an empty array.
        string list = "list";
        JSONObject sendJson = new JSONObject();
        sendJson.AddField(list, new JSONObject(JSONObject.Type.ARRAY));
        for (int i = 0; i < inList.Count; ++i)
        {
            sendJson[list].Add(inList[i]);
        }
            serverConnect.JsonConnect(E_ConnectKind.Item, E_ConnectChoose.Item_SupplyReload, E_ConnectType.Post, sendJson,
                 (_value) =>
             {
               
                 ManagerInfo.BuhoLog(E_ConnectChoose.Item_SupplyReload.ToString(), _value);
                 inCallback(_value);
             }, true);
    }
}
