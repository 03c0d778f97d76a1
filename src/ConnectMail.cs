/*
 * Posts the mail gift-claim request through the baseConnect that Init stores, logs the reply and
 * passes it to the caller.
 */
using UnityEngine;
using System;

public class ConnectMail : MonoBehaviour
{
	static baseConnect serverConnect;
	public ConnectMail()
	{

	}

	public void Init()
	{
		serverConnect = gameObject.GetComponent<baseConnect>();
	}

	//get gift
	public void DoGetGift(JSONObject _json, Action<JSONObject> _callback)
	{
		serverConnect.JsonConnect(E_ConnectKind.Mail, E_ConnectChoose.Mail_GetGift, E_ConnectType.Post, _json, (_value) =>
		{
			ManagerInfo.BuhoLog(E_ConnectChoose.Mail_GetGift.ToString(), _value);

			_callback(_value);
		}, true);
	}
}
