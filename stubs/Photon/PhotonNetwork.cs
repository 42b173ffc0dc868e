// Stand-in for PUN classic's PhotonNetwork: talks to the Photon server stand-in over loopback TCP. Replies and events are
// queued by the socket thread and delivered on the frame loop (UnityEngine.MainThread), held while isMessageQueueRunning is false.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
}

public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined,
    Leaving,
    Disconnected,
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServer,
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

public class AuthenticationValues
{
    public string UserId { get; set; }
}

public class TypedLobby
{
}

public class RaiseEventOptions
{
}

public class ServerSettings
{
    public string ChatAppID = "chat";
}

public static class PhotonNetwork
{
    public static event EventCallback OnEventCall;
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static AuthenticationValues AuthValues { get; set; }
    public static bool autoJoinLobby = true;

    static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
    static PhotonSocket socket;
    static bool socketUp;
    static bool queueRunning = true;
    static bool connectFailLogged;
    static int clockOffset;

    public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;

    public static ConnectionState connectionState
    {
        get
        {
            if (socket == null)
            {
                return ConnectionState.Disconnected;
            }
            return socketUp ? ConnectionState.Connected : ConnectionState.Connecting;
        }
    }

    public static bool connected
    {
        get { return socket != null && socketUp; }
    }

    public static bool inRoom
    {
        get { return connectionStateDetailed == ClientState.Joined; }
    }

    public static Room room { get; private set; }

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, null);

    /// <summary>The server's clock in ms (its Environment.TickCount), measured when the connection was made.</summary>
    public static int ServerTimestamp
    {
        // The offset is set only from the server's clock in the welcome and joined replies, with
        // no round-trip correction. PUN keeps this value in sync over the connection.
        get { return unchecked(Environment.TickCount + clockOffset); }
    }

    public static bool isMessageQueueRunning
    {
        get { return queueRunning; }
        set
        {
            queueRunning = value;
            if (value)
            {
                MainThread.Post(Dispatch);
            }
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (socket != null)
        {
            return false;
        }
        if (AuthValues == null)
        {
            AuthValues = new AuthenticationValues();
        }
        if (string.IsNullOrEmpty(AuthValues.UserId))
        {
            AuthValues.UserId = Guid.NewGuid().ToString();
        }
        player.UserId = AuthValues.UserId;
        connectionStateDetailed = ClientState.ConnectingToMasterserver;
        socketUp = false;
        socket = new PhotonSocket("game", AuthValues.UserId, Received);
        return true;
    }

    /// <summary>Connects again with the last user id; false while still connected or connecting, or before any connect.</summary>
    public static bool Reconnect()
    {
        if (AuthValues == null)
        {
            return false;
        }
        return ConnectUsingSettings(null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForOperation("CreateRoom"))
        {
            return false;
        }
        RoomOptions options = roomOptions ?? new RoomOptions();
        string plugin = options.Plugins != null && options.Plugins.Length > 0 ? options.Plugins[0] : null;
        connectionStateDetailed = ClientState.Joining;
        // The typedLobby argument is ignored here, unlike PUN, which lists the room in that lobby.
        socket.Send("create", roomName, options.MaxPlayers, options.PlayerTtl, options.EmptyRoomTtl, options.IsVisible, options.IsOpen,
            plugin, options.CustomRoomProperties, player.CustomProperties);
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions)
    {
        return CreateRoom(roomName, roomOptions, null);
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyForOperation("JoinRoom"))
        {
            return false;
        }
        connectionStateDetailed = ClientState.Joining;
        socket.Send("join", roomName, player.CustomProperties);
        return true;
    }

    /// <summary>Joins a visible, open, not full room whose properties include every expected one (and MaxPlayers, unless 0).</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!ReadyForOperation("JoinRandomRoom"))
        {
            return false;
        }
        connectionStateDetailed = ClientState.Joining;
        socket.Send("random", expectedCustomRoomProperties, expectedMaxPlayers, player.CustomProperties);
        return true;
    }

    /// <summary>Comes back into a room this user was left inactive in (a dropped connection or LeaveRoom(true) with a PlayerTtl).</summary>
    public static bool ReJoinRoom(string roomName)
    {
        if (!ReadyForOperation("ReJoinRoom"))
        {
            return false;
        }
        connectionStateDetailed = ClientState.Joining;
        socket.Send("rejoin", roomName, player.CustomProperties);
        return true;
    }

    /// <summary>With becomeInactive and a room PlayerTtl other than 0 the server keeps this player's place for ReJoinRoom.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room.");
            return false;
        }
        connectionStateDetailed = ClientState.Leaving;
        socket.Send("leave", becomeInactive);
        return true;
    }

    /// <summary>Sends to the others in the room and to the room's plugin on the server.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.RaiseEvent(" + eventCode + ") called while not in a room.");
            return false;
        }
        // sendReliable and options are ignored here, unlike PUN, where the options pick receivers,
        // caching and interest group and sendReliable picks reliable or unreliable delivery. PUN
        // also refuses event codes of 200 and above, which this stub sends.
        socket.Send("event", eventCode, eventContent);
        return true;
    }

    internal static void SendRoomProperties(Room changed, Hashtable properties)
    {
        if (inRoom && changed == room)
        {
            socket.Send("roomProps", properties);
        }
    }

    internal static void SendRoomFlags(Room changed)
    {
        if (inRoom && changed == room)
        {
            socket.Send("flags", changed.IsVisible, changed.IsOpen);
        }
    }

    internal static void SendPlayerProperties(PhotonPlayer changed, Hashtable properties)
    {
        if (inRoom && changed.ID > 0)
        {
            socket.Send("playerProps", changed.ID, properties);
        }
    }

    static bool ReadyForOperation(string operation)
    {
        if (socketUp && (connectionStateDetailed == ClientState.ConnectedToMaster || connectionStateDetailed == ClientState.JoinedLobby))
        {
            return true;
        }
        Debug.LogError("PhotonNetwork." + operation + " failed: the client is " + connectionStateDetailed
            + ". Wait for OnConnectedToMaster or OnJoinedLobby.");
        return false;
    }

    // ---- delivery ----

    static void Received(PhotonSocket from, object[] message)
    {
        Enqueue(() => Handle(from, message));
    }

    static void Enqueue(Action action)
    {
        inbox.Enqueue(action);
        MainThread.Post(Dispatch);
    }

    static void Dispatch()
    {
        Action action;
        while (queueRunning && inbox.TryDequeue(out action))
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Calls the named method, with the argument if it takes one, on every script of the active objects, as PUN does.</summary>
    static void SendMonoMessage(string methodName, object argument = null)
    {
        HashSet<GameObject> targets = new HashSet<GameObject>();
        foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            targets.Add(behaviour.gameObject);
        }
        foreach (GameObject target in targets)
        {
            target.SendMessage(methodName, argument, SendMessageOptions.DontRequireReceiver);
        }
    }

    static string MasterCallback
    {
        get { return autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster"; }
    }

    static ClientState MasterState
    {
        get { return autoJoinLobby ? ClientState.JoinedLobby : ClientState.ConnectedToMaster; }
    }

    static void LeftRoom()
    {
        room = null;
        player.ID = -1;
        player.IsInactive = false;
    }

    static void Handle(PhotonSocket from, object[] message)
    {
        if (from != socket)
        {
            return;
        }
        switch ((string)message[0])
        {
            case "welcome":
                // { "welcome", serverTime }
                clockOffset = unchecked((int)message[1] - Environment.TickCount);
                socketUp = true;
                connectFailLogged = false;
                connectionStateDetailed = MasterState;
                SendMonoMessage("OnConnectedToPhoton");
                SendMonoMessage(MasterCallback);
                break;
            case "closed":
                bool wasUp = socketUp;
                socket = null;
                socketUp = false;
                LeftRoom();
                connectionStateDetailed = ClientState.Disconnected;
                if (wasUp)
                {
                    Debug.LogWarning("Photon: the connection to the server was lost.");
                    SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServer);
                    SendMonoMessage("OnDisconnectedFromPhoton");
                }
                else
                {
                    if (!connectFailLogged)
                    {
                        Debug.LogWarning("Photon: cannot connect to the server (PHOTON_SERVER).");
                        connectFailLogged = true;
                    }
                    SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                }
                break;
            case "joined":
                Joined(message);
                break;
            case "failed":
                // { "failed", operation, code, text }
                connectionStateDetailed = MasterState;
                object[] codeAndMsg = { (short)(int)message[2], message[3] };
                switch ((string)message[1])
                {
                    case "create":
                        SendMonoMessage("OnPhotonCreateRoomFailed", codeAndMsg);
                        break;
                    case "random":
                        SendMonoMessage("OnPhotonRandomJoinFailed", codeAndMsg);
                        break;
                    default:
                        SendMonoMessage("OnPhotonJoinRoomFailed", codeAndMsg);
                        break;
                }
                break;
            case "left":
                LeftRoom();
                connectionStateDetailed = MasterState;
                SendMonoMessage("OnLeftRoom");
                SendMonoMessage(MasterCallback);
                break;
            case "event":
                // { "event", code, content, senderActor }
                if (inRoom && OnEventCall != null)
                {
                    OnEventCall((byte)message[1], message[2], (int)message[3]);
                }
                break;
            case "roomProps":
                // { "roomProps", changes }
                if (inRoom)
                {
                    room.CustomProperties.Merge((Hashtable)message[1]);
                    SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", message[1]);
                }
                break;
            case "playerProps":
            {
                // { "playerProps", actor, changes }
                PhotonPlayer changed;
                if (inRoom && room.players.TryGetValue((int)message[1], out changed))
                {
                    changed.CustomProperties.Merge((Hashtable)message[2]);
                    SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { changed, message[2] });
                }
                break;
            }
            case "playerJoined":
                // { "playerJoined", { actor, userId, properties, inactive } }
                if (inRoom)
                {
                    PhotonPlayer joined = AddPlayer((object[])message[1]);
                    SendMonoMessage("OnPhotonPlayerConnected", joined);
                }
                break;
            case "playerLeft":
            {
                // { "playerLeft", actor, inactive }
                PhotonPlayer gone;
                if (inRoom && room.players.TryGetValue((int)message[1], out gone))
                {
                    gone.IsInactive = (bool)message[2];
                    if (!gone.IsInactive)
                    {
                        room.players.Remove(gone.ID);
                    }
                    SendMonoMessage("OnPhotonPlayerDisconnected", gone);
                }
                break;
            }
        }
    }

    static void Joined(object[] message)
    {
        // { "joined", name, properties, maxPlayers, visible, open, myActor, players, created, serverTime }
        clockOffset = unchecked((int)message[9] - Environment.TickCount);
        room = new Room((string)message[1], (Hashtable)message[2], (byte)message[3], (bool)message[4], (bool)message[5]);
        player.ID = (int)message[6];
        player.IsInactive = false;
        room.players[player.ID] = player;
        foreach (object[] entry in (object[])message[7])
        {
            AddPlayer(entry);
        }
        connectionStateDetailed = ClientState.Joined;
        if ((bool)message[8])
        {
            SendMonoMessage("OnCreatedRoom");
        }
        SendMonoMessage("OnJoinedRoom");
    }

    static PhotonPlayer AddPlayer(object[] entry)
    {
        int id = (int)entry[0];
        PhotonPlayer added;
        if (!room.players.TryGetValue(id, out added))
        {
            added = new PhotonPlayer(id, (string)entry[1]);
            room.players[id] = added;
        }
        if (added != player)
        {
            added.CustomProperties.Clear();
            added.CustomProperties.Merge((Hashtable)entry[2]);
        }
        added.IsInactive = (bool)entry[3];
        return added;
    }
}
