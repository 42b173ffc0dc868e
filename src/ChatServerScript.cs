/*
 * Keeps a Photon Chat connection for the local player and turns incoming private messages and
 * friend status updates into lobby and friend-list actions. Connect creates the ChatClient once
 * with this component as its listener and logs in with the player's pin as user id; OnConnected
 * then registers known friends and publishes an Online status. Private messages are JSON
 * ChatMessage objects whose messageType selects the handler and whose messageContent dictionary
 * carries the fields, read through TryGetString. The chat status switches to Playing when an
 * invite is processed and back to Online when one is cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

public class ChatServerScript : MonoBehaviour, ExitGames.Client.Photon.Chat.IChatClientListener
{
    public ExitGames.Client.Photon.Chat.ChatClient chatClient = null;
    public void Connect()
    {
        // The client is built only once, so repeated Connect calls reuse it and just connect
        // again.
        if (chatClient == null)
        {
            chatClient = new ExitGames.Client.Photon.Chat.ChatClient(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
        }
        //chatClient本身是拥有Connect()方法的,通过重写方法的一些参数,我们可以达到控制连接的目的
        chatClient.ChatRegion = "Asia";
        // The player's pin is the chat user id, which is what senders and status updates are
        // compared against below.
        chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, "1.0.0", new ExitGames.Client.Photon.Chat.AuthenticationValues(PlayerInfo.UserInfo.pin));
    }
    /// <summary>
    /// Disconnecting on destroy and on quit only happens if Connect has created a client.
    /// </summary>
    public void OnDestroy()
    {
        if (chatClient != null)
        {
            //在销毁时断开连接
            chatClient.Disconnect();
        }
    }

    public void OnApplicationQuit()
    {
        if (chatClient != null)
        {
            //在退出应用时断开连接
            chatClient.Disconnect();
        }
    }

    #region IChatClientListener implementation

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
    }


    public void OnChatStateChange(ExitGames.Client.Photon.Chat.ChatState state)
    {
    }

    public void OnConnected()
    {
        //连接后将好友列表的pin加入好友
        string[] friendPins = FriendRankInfo.getPinsFriend();
        // A null list means no friends are added, but the Online status is still set.
        if (friendPins != null)
        {
            chatClient.AddFriends(friendPins);
        }
        chatClient.SetOnlineStatus(ExitGames.Client.Photon.Chat.ChatUserStatus.Online);

    }

    public void OnDisconnected()
    {
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {

    }
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // Messages that are null, fail JSON mapping with a JsonException, or map to null are
        // dropped without any action.
        if (message == null)
        {
            return;
        }
        ChatMessage msg = null;
        try
        {
            msg = LitJson.JsonMapper.ToObject<ChatMessage>(message.ToString());
        }
        catch (LitJson.JsonException)
        {
            return;
        }
        if (msg == null)
        {
            return;
        }
        Dictionary<string, object> dict = null;
        if (msg.messageContent != null)
        {
            dict = msg.messageContent;
        }
        // Fetched before the switch, so it is looked up for every message type, even those that do
        // not use it; the explicit cast requires the Lobby state to be a LobbyState.
        LobbyState lobbyState = (LobbyState)Singleton<GameStateManager>.Instance.getState(GameStateType.Lobby);
        switch (msg.messageType)
        {
            case ChatMessageType.invite:
                //接收到对战请求时,将两个pin保存进本地,之后匹配结束后调用,获取双方信息
                string pin1;
                string pin2;
                // Both pins must be present, otherwise the invite is ignored.
                if (!TryGetString(dict, "pin1", out pin1) || !TryGetString(dict, "pin2", out pin2))
                {
                    break;
                }
                // Accepted only when the sender is the inviter (pin1) and the local player is that
                // sender or the invitee (pin2). For an invite from pin a to pin b: on a, the
                // sender equals the local pin; on b, pin2 equals the local pin; a client with pin
                // c drops it.
                if (pin1 != sender || (sender != PlayerInfo.UserInfo.pin && pin2 != PlayerInfo.UserInfo.pin))
                {
                    break;
                }
                // Kept in PlayerPrefs so both pins are still available once matching has finished.
                PlayerPrefs.SetString("Invite_master", pin1);
                PlayerPrefs.SetString("Invite_slave", pin2);
                // The local player's role picks the argument order: as inviter it passes pin1 then
                // pin2, as invitee it passes pin2 (itself) first and pin1 second, with the flags
                // flipped.
                if (sender == PlayerInfo.UserInfo.pin)
                {
                    lobbyState.matchConfirmForFriend(true, pin1, true, pin2, false, false);
                }
                else
                {
                    lobbyState.matchConfirmForFriend(false, pin2, false, pin1, true, true);
                }
                //切换至对战中状态
                chatClient.SetOnlineStatus(ExitGames.Client.Photon.Chat.ChatUserStatus.Playing);
                break;
            // The flag passed is false when the local player sent the cancel and true when the
            // other side did.
            case ChatMessageType.invite_cancle:
                //接收到对战取消时
                if (sender == PlayerInfo.UserInfo.pin)
                {
                    lobbyState.matchConfirmForFriendCancle(false);
                }
                else
                {
                    lobbyState.matchConfirmForFriendCancle(true);
                }
                chatClient.SetOnlineStatus(ExitGames.Client.Photon.Chat.ChatUserStatus.Online);
                break;
            case ChatMessageType.invite_ok:
                lobbyState.matchConfirmForFriendOK();
                break;
            case ChatMessageType.add_friend://申请好友
                // Friend requests, removals and acceptances whose sender is the local pin are
                // ignored, so only the other player's message changes the lists.
                if (sender != PlayerInfo.UserInfo.pin)
                {
                    FriendRankInfo.addNewApplyFriend(sender);
                }
                break;
            case ChatMessageType.del_friend:
                if (sender != PlayerInfo.UserInfo.pin)
                {
                    FriendRankInfo.removeFriend(sender);
                    // Keeps the chat friend list in step with FriendRankInfo.
                    chatClient.RemoveFriends(new string[] { sender });
                }
                break;
            case ChatMessageType.agree_friend:
                if (sender != PlayerInfo.UserInfo.pin)
                {
                    //http请求对方的资料
                    HttpHelper.Instance.getUserInfo(sender, (HTTPRequest request, HTTPResponse response) =>
                    {
                        // The callback runs when the HTTP request completes; only then is the
                        // friend added to FriendRankInfo and to the chat friend list, and a null
                        // response adds nothing.
                        if (response != null)
                        {
                            UserInfo userInfo = LitJson.JsonMapper.ToObject<UserInfo>(response.DataAsText);
                            FriendRankInfo.addNewFriend(userInfo);
                            chatClient.AddFriends(new string[] { sender });
                        }
                    });
                }
                break;
            case ChatMessageType.update_integral:
                // Both update messages need their value as text that parses to int: {"integral":
                // 120} yields "120" and then 120, while a missing key or "abc" drops the message.
                dict = msg.messageContent;
                string integralText;
                int integral;
                if (!TryGetString(dict, "integral", out integralText) || !int.TryParse(integralText, out integral))
                {
                    break;
                }
                FriendRankInfo.integralChange(sender, integral);
                break;
            case ChatMessageType.update_head:
                dict = msg.messageContent;
                string headText;
                int head;
                if (!TryGetString(dict, "headImg", out headText) || !int.TryParse(headText, out head))
                {
                    break;
                }
                FriendRankInfo.headChange(sender, head);
                break;
        }
    }

    /// <summary>
    /// Returns false for a null dictionary, a missing key or a null value; otherwise returns the
    /// value's ToString(), so numbers in the JSON come back as their text.
    /// </summary>
    private static bool TryGetString(Dictionary<string, object> dict, string key, out string value)
    {
        value = null;
        object raw;
        if (dict == null || !dict.TryGetValue(key, out raw) || raw == null)
        {
            return false;
        }
        value = raw.ToString();
        return true;
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        // Updates about the local player are skipped.
        if (user == PlayerInfo.UserInfo.pin)
        {
            return;
        }
        // Invisible and any status not listed map to OFFLINE; Online maps to ONLINE and Playing to
        // BUSY.
        switch (status)
        {
            case ExitGames.Client.Photon.Chat.ChatUserStatus.Invisible:
                FriendRankInfo.statusChange(user, FriendStatus.OFFLINE);
                break;
            case ExitGames.Client.Photon.Chat.ChatUserStatus.Online:
                FriendRankInfo.statusChange(user, FriendStatus.ONLINE);
                break;
            case ExitGames.Client.Photon.Chat.ChatUserStatus.Playing:
                FriendRankInfo.statusChange(user, FriendStatus.BUSY);
                break;
            default:
                FriendRankInfo.statusChange(user, FriendStatus.OFFLINE);
                break;
        }
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
        Debug.Log("--------------OnSubscribed-----------------");
    }

    public void OnUnsubscribed(string[] channels)
    {
        Debug.Log("--------------OnUnsubscribed-----------------");
    }



    #endregion
}
