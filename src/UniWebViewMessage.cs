using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;

/// <summary>
/// Represents a message from UniWebView web content.
/// </summary>
/// <remarks>
/// Web content can trigger a message and send it to native side. It is in a form of url "uniwebview://action?key=value&key2=value2".
/// An instance of this struct will handle the setup process, and gives you access to scheme, path (which is "action" for the sample above), and 
/// also a dictionary containing all queries. So it will be easy to get your desired property like the API name and params.
/// </remarks>
/// Example code:
/// <code>
/// void OnMessageReceived(UniWebView webView, UniWebViewMessage message) {
/// 	if (message.path == "API_name") {
/// 		Debug.Log("API name: " + message.args["name"]);
/// 		Debug.Log("API param1: " + message.args["param1"]);
/// 		Debug.Log("API param2: " + message.args["param2"]);
/// 	} else {
/// 		// Can't handle this message.
/// 	}
/// }
/// </code>
public struct UniWebViewMessage
{
	/// <summary>
	/// The origin message from web content.
	/// </summary>
	public string rawMessage { get; private set; }

	/// <summary>
	/// The scheme for this message.
	/// </summary>
	/// <remarks>
	/// This is for future uses. Now you may always get "uniwebview" from this property.
	/// </remarks>
	public string scheme { get; private set; }

	/// <summary>
	/// The path for this message.
	/// </summary>
	/// <remarks>
	/// In our case, it is the API name for this message.
	/// </remarks>
	public string path { get; private set; }

	/// <summary>
	/// The arguments from this message.
	/// </summary>
	/// <remarks>
	/// You may get your desired argument from the key.
	/// </remarks>
	public Dictionary<string, string> args { get; private set; }

	/// <summary>
	/// Create a new instance of <see cref="UniWebViewMessage"/>.
	/// </summary>
	/// <param name="rawMessage">The origin message from native.</param>
	/// <remarks>
	/// This is usually done by the UniWebView handler which triggers the dispatch of the message. You will not create this by hand.
	/// </remarks>
	public UniWebViewMessage (string rawMessage) : this()
	{
		this.rawMessage = rawMessage;
		// A null rawMessage throws here.
		string[] elements = rawMessage.Split (new string[] {"://"}, StringSplitOptions.None);
		if (elements.Length >= 2)
		{
			scheme = elements [0];
			string dataPart = String.Empty;
			for (int i = 1; i < elements.Length; i++) {
				if (i > 1) {
					dataPart += "://";
				}
				dataPart += elements [i];
			}
			string[] pathQuery = dataPart.Split ('?');
			path = pathQuery [0].TrimEnd('/');
			args = new Dictionary<string, string> ();
			// Only the text between the first and second '?' is read as the query. Anything after
			// a second '?' is ignored.
			if (pathQuery.Length > 1)
			{
				string[] pairs = pathQuery [1].Split ('&');
				foreach (string pair in pairs)
				{
					// A pair with no '=' is skipped. With several '=', only the text up to the
					// second one is kept, so "a=b=c" stores "b". A repeated key keeps its last
					// value, and only values are unescaped, not keys.
					string[] kv = pair.Split ('=');
					if (kv.Length > 1)
					{
						args [kv [0]] = WWW.UnEscapeURL (kv [1]);
					}
				}
			}
		}
		else
		{
			// Without "://", scheme, path and args all stay null, so args cannot be indexed.
			Debug.LogError ("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
