/*
 * Sends GM tool requests to the server. Each public method posts the caller's JSON as a Post of
 * kind Tool through the shared baseConnect, tagged with an operation-specific E_ConnectChoose
 * value. The reply JSON goes straight back to the caller's callback. Init must run before any
 * request, because every call goes through the static serverConnect that it fills.
 */
using UnityEngine;
using System;

public class ConnectTool : MonoBehaviour 
{ 
    /// <summary>
    /// Static, so one Init call on any ConnectTool sets the connector for every instance. It stays
    /// null until Init runs.
    /// </summary>
    static baseConnect serverConnect;
    
    public ConnectTool()
    { 
    }

    public void Init(){
        // GetComponent returns null when no baseConnect is attached to this GameObject, and later
        // requests then have nothing to call JsonConnect on.
        serverConnect = this.gameObject.GetComponent<baseConnect>();
    }

    public void CleanDailyEvent(JSONObject _json, Action<JSONObject> _callback)
    {
        // Built the same way as PostTool, with Tool kind, Post type and the trailing true. The
        // lambda only forwards the reply.
        serverConnect.JsonConnect(E_ConnectKind.Tool, E_ConnectChoose.Tool_CleanDailyEvent, E_ConnectType.Post, _json,
                                  (JSONObject _value) =>
                                          {
                                                _callback(_value);
                                          }, true);
    }

    public void CleanDailyInteractive(JSONObject _json, Action<JSONObject> _callback)
    {
        // Differs from CleanDailyEvent only in the E_ConnectChoose value.
        serverConnect.JsonConnect(E_ConnectKind.Tool, E_ConnectChoose.Tool_CleanDailyInteractive, E_ConnectType.Post, _json,
                                  (JSONObject _value) =>
                                  {
                                      _callback(_value);
                                  },true);
    }


	public void AddCharacter (JSONObject _json,Action<JSONObject> _callback)
	{
		// The Add methods differ only in the E_ConnectChoose value they hand to PostTool. The JSON
		// body is built by the caller and sent as given.
		PostTool(E_ConnectChoose.Tool_AddCharacter, _json, _callback);
	}
	
	public void AddEquip (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddEquip, _json, _callback);
	}
	
	public void AddItem (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddItem, _json, _callback);
	}
	
	public void AddMaterial (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddMaterial, _json, _callback);
	}
	
	public void AddCoin (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddCoin, _json, _callback);
	}
	
	public void AddCrystal (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddCrystal, _json, _callback);
	}
	
	public void AddExp (JSONObject _json,Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddExp, _json, _callback);
	}

	public void AddMail(JSONObject _json, Action<JSONObject> _callback)
	{
		PostTool(E_ConnectChoose.Tool_AddMail, _json, _callback);
	}


	public void AddEvent(JSONObject _json, Action<JSONObject> _callback)
	{
		// No Tool_AddEvent value exists; the chapter and stage indexes sent name a main-story stage to skip.
		PostTool(E_ConnectChoose.Tool_SkipMainBattle, _json, _callback);
	}

	/// <summary>The Add tools' request, sent as CleanDailyEvent sends its own; the reply goes to the caller unchanged.</summary>
	private void PostTool(E_ConnectChoose inChoose, JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Tool, inChoose, E_ConnectType.Post, _json,
		                          (JSONObject _value) =>
		                          {
		                              _callback(_value);
		                          }, true);
	}
}
