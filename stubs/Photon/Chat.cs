// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): friends' status and private messages through the Photon server
// stand-in, on the same listener as PUN. Callbacks queued by the socket thread are delivered by Service() on the caller's thread.
using System;
using System.Collections.Concurrent;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Unlike Photon's ChatClient, this one never goes through a name server or authentication.
    /// Connect ignores the app id, app version and ChatRegion, and moves straight from
    /// ConnectingToFrontEnd to ConnectedToFrontEnd once the server's welcome arrives. Service()
    /// only runs the callbacks that the socket thread queued, whereas Photon's Service() also sends
    /// outgoing operations and keeps the connection alive.
    /// </summary>
    public enum ConnectionProtocol
    {
        Udp,
    }

    public enum DebugLevel
    {
        ERROR,
    }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnected,
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int LFG = 5;
        public const int Playing = 6;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        PhotonSocket socket;

        /// <summary>
        /// The protocol argument is ignored in this stub, whereas Photon's ChatClient picks its
        /// transport from it.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public string ChatRegion { get; set; }

        public ChatState State { get; private set; } = ChatState.Uninitialized;

        public string UserId { get; private set; }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (socket != null)
            {
                socket.Close();
            }
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            SetState(ChatState.ConnectingToFrontEnd);
            socket = new PhotonSocket("chat", UserId, (from, message) => inbox.Enqueue(() => Handle(from, message)));
            return true;
        }

        /// <summary>Delivers the callbacks that arrived since the last call.</summary>
        public void Service()
        {
            Action action;
            while (inbox.TryDequeue(out action))
            {
                action();
            }
        }

        public void Disconnect()
        {
            if (socket == null)
            {
                return;
            }
            socket.Close();
            socket = null;
            SetState(ChatState.Disconnected);
            inbox.Enqueue(listener.OnDisconnected);
        }

        public bool SetOnlineStatus(int status)
        {
            return SetOnlineStatus(status, null, true);
        }

        public bool SetOnlineStatus(int status, object message, bool skipMessage)
        {
            return Send("status", status, message, !skipMessage);
        }

        /// <summary>Each friend's status comes at once through OnStatusUpdate, and again whenever it changes.</summary>
        public bool AddFriends(string[] friends)
        {
            return friends != null && Send("friends+", friends);
        }

        public bool RemoveFriends(string[] friends)
        {
            return friends != null && Send("friends-", friends);
        }

        /// <summary>The target gets it through OnPrivateMessage, and so does this client.</summary>
        public bool SendPrivateMessage(string target, object message)
        {
            return SendPrivateMessage(target, message, false);
        }

        /// <summary>
        /// The encrypt flag is ignored in this stub, whereas Photon's ChatClient sends the message
        /// encrypted when it is true.
        /// </summary>
        public bool SendPrivateMessage(string target, object message, bool encrypt)
        {
            return !string.IsNullOrEmpty(target) && Send("pm", target, message);
        }

        bool Send(params object[] message)
        {
            if (!CanChat)
            {
                return false;
            }
            socket.Send(message);
            return true;
        }

        void SetState(ChatState state)
        {
            State = state;
            inbox.Enqueue(() => listener.OnChatStateChange(state));
        }

        void Handle(PhotonSocket from, object[] message)
        {
            if (from != socket)
            {
                return;
            }
            switch ((string)message[0])
            {
                case "welcome":
                    SetState(ChatState.ConnectedToFrontEnd);
                    listener.OnConnected();
                    break;
                case "status":
                    // { "status", user, status, gotMessage, message }
                    listener.OnStatusUpdate((string)message[1], (int)message[2], (bool)message[3], message[4]);
                    break;
                case "pm":
                    // { "pm", sender, message, channelName }
                    listener.OnPrivateMessage((string)message[1], message[2], (string)message[3]);
                    break;
                case "closed":
                    bool wasUp = State == ChatState.ConnectedToFrontEnd;
                    socket = null;
                    SetState(ChatState.Disconnected);
                    if (!wasUp)
                    {
                        listener.DebugReturn(DebugLevel.ERROR, "Chat: cannot connect to the server (PHOTON_SERVER).");
                    }
                    listener.OnDisconnected();
                    break;
            }
        }
    }
}
