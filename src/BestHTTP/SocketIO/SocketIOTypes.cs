/*
 * Socket.IO types: error codes, event callbacks that receive the socket, packet and params
 * arguments, a JSON encoder working on object lists, and transport states and kinds.
 */
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public enum SocketIOErrors
    {
        UnknownTransport = 0,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User,
        Custom,
    }
}

namespace BestHTTP.SocketIO.Events
{
    /// <summary>
    /// Ack and event callbacks share one signature but are distinct delegate types, so one cannot
    /// be passed where the other is expected without wrapping.
    /// </summary>
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused,
    }

    public enum TransportTypes
    {
        Polling,
        WebSocket,
    }
}
