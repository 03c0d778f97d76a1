/*
 * SignalR connection vocabulary: connection states, message kinds, protocol versions, request
 * kinds, and the callbacks that take a Connection, including one that is handed each HTTPRequest
 * with its RequestTypes.
 */
namespace BestHTTP.SignalR {
	public enum ConnectionStates {
		Initial,
		Authenticating,
		Negotiating,
		Connecting,
		Connected,
		Reconnecting,
		Closed
	}

	public enum MessageTypes {
		KeepAlive,
		Data,
		Multiple,
		Result,
		Failure,
		MethodCall,
		Progress
	}

	public delegate void OnClosedDelegate( Connection connection );
	public delegate void OnConnectedDelegate( Connection connection );
	/// <summary>
	/// This shares its name with the OnErrorDelegate in BestHTTP.ServerSentEvents, so code that
	/// imports both namespaces must qualify it.
	/// </summary>
	public delegate void OnErrorDelegate( Connection connection, string error );
	public delegate void OnNonHubMessageDelegate( Connection connection, object data );
	public delegate void OnPrepareRequestDelegate( Connection connection, HTTPRequest req, RequestTypes type );
	public delegate void OnStateChanged( Connection connection, ConnectionStates oldState, ConnectionStates newState );

	/// <summary>
	/// Stored as a byte, with values 0 to 2.
	/// </summary>
	public enum ProtocolVersions : byte {
		Protocol_2_0,
		Protocol_2_1,
		Protocol_2_2
	}

	public enum RequestTypes {
		Negotiate,
		Connect,
		Start,
		Poll,
		Send,
		Reconnect,
		Abort,
		Ping
	}
}
