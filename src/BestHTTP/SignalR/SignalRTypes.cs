/*
 * Types shared by the SignalR client: connection and transport states, message kinds, protocol
 * versions and request kinds. It also holds the delegates and interfaces that tie connections,
 * hubs, JSON encoders and server messages together. Connection callbacks receive the Connection,
 * and state changes pass both old and new ConnectionStates. IHub sends ClientMessage calls and
 * takes in method calls and server messages, while IServerMessage pairs a MessageTypes Type with a
 * Parse step over decoded data.
 */
using System.Collections.Generic;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed,
    }

    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress,
    }

    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnConnectedDelegate(Connection connection);
    /// <summary>
    /// Shares its name with the server-sent events OnErrorDelegate; the separate namespaces keep
    /// the two apart.
    /// </summary>
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    /// <summary>
    /// Byte-backed; members run from Protocol_2_0 (0) to Protocol_2_2 (2) in declared order.
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2,
    }

    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping,
    }

    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll,
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}

namespace BestHTTP.SignalR.Hubs
{
    public interface IHub
    {
        Connection Connection { get; set; }
        bool Call(ClientMessage msg);
        /// <summary>
        /// Takes a ulong, the same type IHubMessage uses for InvocationId.
        /// </summary>
        bool HasSentMessageId(ulong id);
        void Close();
        void OnMethod(MethodCallMessage msg);
        void OnMessage(IServerMessage msg);
    }

    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
}

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Encode accepts any object and returns a string, while DecodeMessage turns a JSON string into
    /// a string-keyed dictionary.
    /// </summary>
    public interface IJsonEncoder
    {
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }
}

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }

    public interface IServerMessage
    {
        MessageTypes Type { get; }
        /// <summary>
        /// Parse receives untyped data, so each implementation must cast it to the shape its own
        /// message kind expects.
        /// </summary>
        void Parse(object data);
    }
}

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
