// Stand-in for the Photon Chat server: online status pushed to the users who added you as a friend, and private messages
// (delivered to the target and echoed to the sender). Runs on the Photon listener, for connections that say hello as "chat".
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    internal static class PhotonChat
    {
        const int Offline = 0;
        const int Online = 2;

        sealed class ChatUser
        {
            public PhotonPeer Peer;
            public int Status = Online;
            public bool HasMessage;
            public object Message;
            public readonly HashSet<string> Friends = new HashSet<string>();
        }

        static readonly Dictionary<string, ChatUser> online = new Dictionary<string, ChatUser>();

        /// <summary>A new connection for a user replaces the old one.</summary>
        internal static void Connected(PhotonPeer peer)
        {
            ChatUser old;
            if (online.TryGetValue(peer.UserId, out old))
            {
                old.Peer.Close();
            }
            online[peer.UserId] = new ChatUser { Peer = peer };
            PhotonServer.Log("chat: " + peer.UserId + " connected");
            peer.Send("welcome", PhotonServer.ServerTimestamp);
            Notify(peer.UserId, Online, false, null);
        }

        internal static void Dropped(PhotonPeer peer)
        {
            ChatUser user;
            if (peer.UserId == null || !online.TryGetValue(peer.UserId, out user) || user.Peer != peer)
            {
                return;
            }
            online.Remove(peer.UserId);
            PhotonServer.Log("chat: " + peer.UserId + " disconnected");
            Notify(peer.UserId, Offline, false, null);
        }

        internal static void Handle(PhotonPeer peer, object[] message)
        {
            ChatUser me;
            if (!online.TryGetValue(peer.UserId, out me) || me.Peer != peer)
            {
                return;
            }
            switch ((string)message[0])
            {
                case "friends+":
                    // { "friends+", string[] }: each friend's current status at once
                    foreach (string friend in (string[])message[1])
                    {
                        me.Friends.Add(friend);
                        ChatUser other;
                        if (online.TryGetValue(friend, out other))
                        {
                            peer.Send("status", friend, other.Status, other.HasMessage, other.Message);
                        }
                        else
                        {
                            peer.Send("status", friend, Offline, false, null);
                        }
                    }
                    break;
                case "friends-":
                    foreach (string friend in (string[])message[1])
                    {
                        me.Friends.Remove(friend);
                    }
                    break;
                case "status":
                    // { "status", status, message, hasMessage }
                    me.Status = (int)message[1];
                    me.HasMessage = (bool)message[3];
                    if (me.HasMessage)
                    {
                        me.Message = message[2];
                    }
                    PhotonServer.Log("chat: " + peer.UserId + " status " + me.Status);
                    Notify(peer.UserId, me.Status, me.HasMessage, me.Message);
                    break;
                case "pm":
                {
                    // { "pm", target, message }
                    string target = (string)message[1];
                    string channel = peer.UserId + ":" + target;
                    ChatUser to;
                    PhotonServer.Log("chat: " + peer.UserId + " -> " + target + ": " + message[2]);
                    if (online.TryGetValue(target, out to) && to != me)
                    {
                        to.Peer.Send("pm", peer.UserId, message[2], channel);
                    }
                    peer.Send("pm", peer.UserId, message[2], channel);
                    break;
                }
            }
        }

        static void Notify(string userId, int status, bool gotMessage, object message)
        {
            foreach (ChatUser user in online.Values.ToList())
            {
                if (user.Friends.Contains(userId))
                {
                    user.Peer.Send("status", userId, status, gotMessage, message);
                }
            }
        }
    }
}
