/*
 * Core HTTP-layer types: states for connections and requests, the supported methods and protocols,
 * the IProtocol contract, and callback signatures for redirects, progress, header enumeration and
 * completion.
 */
namespace BestHTTP {
	internal delegate void HTTPConnectionRecycledDelegate( ConnectionBase conn );

	internal enum HTTPConnectionStates {
		Initial,
		Processing,
		Redirected,
		Upgraded,
		WaitForProtocolShutdown,
		WaitForRecycle,
		Free,
		AbortRequested,
		TimedOut,
		Closed
	}

	/// <summary>
	/// Stored as a byte, with Get as 0 and Patch as 5.
	/// </summary>
	public enum HTTPMethods : byte {
		Get,
		Head,
		Post,
		Put,
		Delete,
		Patch
	}

	public enum HTTPRequestStates {
		Initial,
		Queued,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut
	}

	public interface IProtocol {
		bool IsClosed { get; }
		void HandleEvents();
	}

	public delegate bool OnBeforeRedirectionDelegate( HTTPRequest originalRequest, HTTPResponse response, System.Uri redirectUri );
	/// <summary>
	/// Download progress uses int counts while upload uses long, so download values stay within int
	/// range.
	/// </summary>
	public delegate void OnDownloadProgressDelegate( HTTPRequest originalRequest, int downloaded, int downloadLength );
	public delegate void OnHeaderEnumerationDelegate( string header, System.Collections.Generic.List<string> values );
	public delegate void OnRequestFinishedDelegate( HTTPRequest originalRequest, HTTPResponse response );
	public delegate void OnUploadProgressDelegate( HTTPRequest originalRequest, long uploaded, long uploadLength );

	public enum SupportedProtocols {
		Unknown,
		HTTP,
		WebSocket,
		ServerSentEvents
	}
}
