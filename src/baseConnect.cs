using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using UnityEngine;
using ZalviMex.NetworkData;

/// <summary>
/// 伺服器通訊: sends the connectors' requests to the server that ManagerMain.GameMain.ServerIndex picks from
/// Resources/ServerList, with the player's id and token as headers.
/// </summary>
public class baseConnect : MonoBehaviour
{
	/// <summary>
	/// URL = server + "Kind/Choose". The callback gets the reply object, or a JSON null after a transport error.
	/// _flag (false only for the background polls) changes nothing here: no connecting indicator exists in the game.
	/// </summary>
	public void JsonConnect(E_ConnectKind _kind, E_ConnectChoose _choose, E_ConnectType _type, JSONObject _json, Action<JSONObject> _callback, bool _flag)
	{
		var _fields = new List<KeyValuePair<string, string>>();
		for (int i = 0; _json.keys != null && i < _json.keys.Count; i++)
			_fields.Add(new KeyValuePair<string, string>(_json.keys[i], _json[i].str ?? _json[i].ToString()));
		Send(_kind + "/" + _choose, _type, _fields, _json.ToString(), (_reply, _text) => _callback(_reply ?? new JSONObject()));
	}

	/// <summary>
	/// URL = server + path. The callback gets the reply's "error" and the whole reply, or an error and null after a
	/// transport error.
	/// </summary>
	public void JsonConnectNew(string _path, E_ConnectType _type, SimpleJson.JsonObject _json, Action<NetworkError, SimpleJson.JsonObject> _callback, bool _flag)
	{
		var _fields = new List<KeyValuePair<string, string>>();
		foreach (KeyValuePair<string, object> _field in _json)
			_fields.Add(new KeyValuePair<string, string>(_field.Key, _field.Value as string ?? SimpleJson.SimpleJson.SerializeObject(_field.Value)));
		Send(_path, _type, _fields, _json.ToString(), (_reply, _text) =>
		{
			if (_reply == null)
			{
				_callback(new NetworkError { code = ManagerMain.ServerStatus > 0 ? ManagerMain.ServerStatus : 404, description = ManagerMain.ServerMessage }, null);
				return;
			}
			_callback(new NetworkError { code = _reply.GetIntValue("error", "code"), description = _reply.GetStrValue("error", "description") },
				(SimpleJson.JsonObject)SimpleJson.SimpleJson.DeserializeObject(_text));
		});
	}

	/// <summary>
	/// GET sends the fields as query parameters, POST the JSON text as the body. _done gets the reply when it is a
	/// JSON object; otherwise it gets null, after ManagerMain.ServerStatus/ServerMessage are set.
	/// </summary>
	void Send(string _path, E_ConnectType _type, List<KeyValuePair<string, string>> _fields, string _body, Action<JSONObject, string> _done)
	{
		JSONObject _servers = new JSONObject(Resources.Load<TextAsset>("ServerList").text);
		var _url = new StringBuilder(_servers[ManagerMain.GameMain.ServerIndex].str + _path);
		// E_ConnectType matches HTTPMethods by name, not by value.
		HTTPMethods _method = (HTTPMethods)Enum.Parse(typeof(HTTPMethods), _type.ToString());
		for (int i = 0; _method == HTTPMethods.Get && i < _fields.Count; i++)
			_url.Append(i == 0 ? "?" : "&").Append(Uri.EscapeDataString(_fields[i].Key)).Append("=").Append(Uri.EscapeDataString(_fields[i].Value));

		HTTPRequest _request = new HTTPRequest(new Uri(_url.ToString()), _method, (_req, _res) =>
		{
			JSONObject _reply = _res == null ? null : new JSONObject(_res.DataAsText);
			if (_reply != null && _reply.keys != null)
			{
				_done(_reply, _res.DataAsText);
				return;
			}
			ManagerMain.ServerStatus = _res == null ? -1 : _res.StatusCode;
			ManagerMain.ServerMessage = _res != null ? _res.DataAsText : _req.Exception != null ? _req.Exception.Message : _req.State.ToString();
			_done(null, null);
		});
		_request.SetHeader("PlayerID", ManagerMain.GameMain.PlayerID);
		_request.SetHeader("Token", ManagerMain.GameMain.Token);
		if (_method == HTTPMethods.Post)
		{
			_request.SetHeader("Content-Type", "application/json");
			_request.RawData = Encoding.UTF8.GetBytes(_body);
		}
		_request.Send();
	}
}
