/*
 * Logging contract: a level setting, format strings for each level, and one write method per
 * level, each tagged with a division string.
 */
namespace BestHTTP.Logger {
	public interface ILogger {
		Loglevels Level { get; set; }
		string FormatVerbose { get; set; }
		string FormatInfo { get; set; }
		string FormatWarn { get; set; }
		string FormatErr { get; set; }
		string FormatEx { get; set; }

		void Verbose( string division, string verb );
		void Information( string division, string info );
		void Warning( string division, string warn );
		void Error( string division, string err );
		void Exception( string division, string msg, System.Exception ex );
	}

	/// <summary>
	/// Values rise from All (0) to None (5).
	/// </summary>
	public enum Loglevels {
		All,
		Information,
		Warning,
		Error,
		Exception,
		None
	}
}
