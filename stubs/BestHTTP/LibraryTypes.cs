// Stand-in for BestHTTP's other classes: empty declarations of the types that the library's own type files in src/BestHTTP name; the game uses none of them.
namespace BestHTTP
{
    public class ConnectionBase
    {
    }
}

namespace BestHTTP.Futures
{
    public interface IFuture<T>
    {
    }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource
    {
    }

    public class Message
    {
    }
}

namespace BestHTTP.SignalR
{
    public class Connection
    {
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
    }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub
    {
    }
}

namespace BestHTTP.SignalR.Messages
{
    public class ClientMessage
    {
    }

    public class MethodCallMessage
    {
    }

    public class ResultMessage
    {
    }

    public class FailureMessage
    {
    }

    public class ProgressMessage
    {
    }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase
    {
    }

    public enum TransportStates
    {
    }
}

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider
    {
    }
}

namespace BestHTTP.SignalRCore.Messages
{
    public enum MessageTypes
    {
    }
}

namespace BestHTTP.SocketIO
{
    public class Socket
    {
    }

    public class Packet
    {
    }
}

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Empty here, unlike BestHTTP's WebSocket, which opens a connection to a ws or wss address and
    /// sends and receives messages.
    /// </summary>
    public class WebSocket
    {
    }

    public class WebSocketResponse
    {
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrame
    {
    }

    public class WebSocketFrameReader
    {
    }
}
