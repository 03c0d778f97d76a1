/*
 * Callback contract for objects updated on a heartbeat, with each call passing a TimeSpan.
 */
namespace BestHTTP.Extensions {
	public interface IHeartbeat {
		void OnHeartbeatUpdate( System.TimeSpan dif );
	}
}
