// Stand-in for the BestHTTP types that the first commit's src/BestHTTP declarations name (compiled beside them here): empty.
namespace BestHTTP
{
    public abstract class ConnectionBase { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public sealed class Message { }
}
