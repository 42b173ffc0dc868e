/*
 * Types for the SignalR Core client: connection and transport states, transfer modes and a
 * transport contract. ITransport reports its mode, type, state and error reason, and raises
 * OnStateChanged with two TransportStates. It exposes StartConnect, StartClose and Send for raw
 * byte messages.
 */
using System;

namespace BestHTTP.SignalRCore
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connected,
        Closed,
    }

    public interface ITransport
    {
        TransferModes TransferMode { get; }
        TransportTypes TransportType { get; }
        TransportStates State { get; }
        string ErrorReason { get; }

        event Action<TransportStates, TransportStates> OnStateChanged;

        void StartConnect();
        void StartClose();
        void Send(byte[] msg);
    }

    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);

    public enum TransferModes
    {
        Binary,
        Text,
    }

    public enum TransportStates
    {
        Initial,
        Connecting,
        Connected,
        Closing,
        Failed,
        Closed,
    }

    /// <summary>
    /// WebSocket is the only transport type defined here.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
    }
}

namespace BestHTTP.SignalRCore.Messages
{
    /// <summary>
    /// A struct with public mutable fields, so assigning it copies every field and later edits to
    /// the copy do not reach the original.
    /// </summary>
    public struct InvocationMessage
    {
        public MessageTypes type;
        public string invocationId;
        public bool nonblocking;
        public string target;
        public object[] arguments;
    }
}
