/*
 * Callback signatures and connection states for a server-sent events source; every callback gets
 * the EventSource first, and state changes pass both old and new States.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    /// <summary>
    /// The only callback here that returns a value.
    /// </summary>
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed,
    }
}
