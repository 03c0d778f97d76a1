/*
 * Sends the sign-in, player-creation and hello requests through the baseConnect that Init stores,
 * logging each reply and passing it unchanged to the caller.
 */
using UnityEngine;
using System;

public class ConnectLogin : MonoBehaviour
{
	static baseConnect serverConnect;
	public ConnectLogin()
	{

	}

	public void Init()
	{
		// Static field: the last instance to call Init sets the connection that every ConnectLogin
		// uses.
		serverConnect = gameObject.GetComponent<baseConnect>();
	}

	//Sign In
	public void DoSignIn(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Login, E_ConnectChoose.Login_Signin, E_ConnectType.Post, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Login_Signin.ToString(), _value);

			_callback(_value);
		}, true);
	}

	//新建資料
	public void DoCreateNewPlayer(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Login, E_ConnectChoose.Login_Create, E_ConnectType.Post, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Login_Create.ToString(), _value);
			_callback(_value);
		}, true);
	}

	//Hello World
	public void DoHelloWorld(Action<JSONObject> _callback)
	{
		// A GET with an empty body; its reply is logged under the literal "Hello_World" instead of
		// the enum name.
		serverConnect.JsonConnect(E_ConnectKind.Login, E_ConnectChoose.Login_Hello, E_ConnectType.Get, new JSONObject(), (_value) =>
		{
			ManagerInfo.BuhoLog("Hello_World", _value);

			_callback(_value);
		}, true);
	}
}
