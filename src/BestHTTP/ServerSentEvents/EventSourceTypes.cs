/*
 * Callback signatures and states for a server-sent events source; each callback receives the
 * EventSource that raised it.
 */
namespace BestHTTP.ServerSentEvents {
	public delegate void OnErrorDelegate( EventSource eventSource, string error );
	public delegate void OnEventDelegate( EventSource eventSource, Message message );
	public delegate void OnGeneralEventDelegate( EventSource eventSource );
	/// <summary>
	/// This has the same signature as OnEventDelegate but is a distinct type, and C# does not
	/// convert one to the other implicitly.
	/// </summary>
	public delegate void OnMessageDelegate( EventSource eventSource, Message message );
	public delegate bool OnRetryDelegate( EventSource eventSource );
	public delegate void OnStateChangedDelegate( EventSource eventSource, States oldState, States newState );

	public enum States {
		Initial,
		Connecting,
		Open,
		Retrying,
		Closing,
		Closed
	}
}
