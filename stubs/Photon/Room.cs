// Stand-in for PUN classic's Room, PhotonPlayer, RoomOptions and the TurnExtensions of PunTurnManager.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room
{
    internal readonly Dictionary<int, PhotonPlayer> players = new Dictionary<int, PhotonPlayer>();
    bool visible;
    bool open;

    internal Room(string name, Hashtable properties, byte maxPlayers, bool visible, bool open)
    {
        Name = name;
        CustomProperties.Merge(properties);
        MaxPlayers = maxPlayers;
        this.visible = visible;
        this.open = open;
    }

    public string Name { get; private set; }

    public Hashtable CustomProperties { get; } = new Hashtable();

    public int MaxPlayers { get; private set; }

    /// <summary>The players with a place in the room, inactive ones included.</summary>
    public int PlayerCount
    {
        get { return players.Count; }
    }

    public bool IsVisible
    {
        get { return visible; }
        set
        {
            visible = value;
            PhotonNetwork.SendRoomFlags(this);
        }
    }

    public bool IsOpen
    {
        get { return open; }
        set
        {
            open = value;
            PhotonNetwork.SendRoomFlags(this);
        }
    }

    /// <summary>Applies the change here at once and sends it; the server stores it and tells everyone in the room, this client included.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        PhotonNetwork.SendRoomProperties(this, propertiesToSet);
    }

    public override string ToString()
    {
        return "Room '" + Name + "'";
    }
}

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string userId)
    {
        ID = id;
        UserId = userId;
    }

    /// <summary>The actor number in the current room, -1 outside a room.</summary>
    public int ID { get; internal set; }

    public string UserId { get; internal set; }

    public Hashtable CustomProperties { get; } = new Hashtable();

    internal bool IsInactive { get; set; }

    /// <summary>Applies the change here at once; in a room the server stores it and tells everyone, this client included.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
        PhotonNetwork.SendPlayerProperties(this, propertiesToSet);
    }

    public override string ToString()
    {
        return "#" + ID + " '" + UserId + "'";
    }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }
    /// <summary>Ms an inactive player keeps a place for ReJoinRoom: 0 none, -1 for as long as the room lives.</summary>
    public int PlayerTtl { get; set; }
    /// <summary>Ms the room lives on once no active player is left.</summary>
    public int EmptyRoomTtl { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    /// <summary>The first name is the room's plugin on the server.</summary>
    public string[] Plugins { get; set; }
    public Hashtable CustomRoomProperties { get; set; }
    /// <summary>Not needed here: JoinRandomRoom matches on every room property.</summary>
    public string[] CustomRoomPropertiesForLobby { get; set; }
}

public static class TurnExtensions
{
    const string TurnPropKey = "Turn";
    const string TurnStartPropKey = "TStart";

    public static void SetTurn(this Room room, int turn, bool setStartTime = false)
    {
        if (room == null)
        {
            return;
        }
        Hashtable turnProperties = new Hashtable();
        turnProperties[TurnPropKey] = turn;
        if (setStartTime)
        {
            turnProperties[TurnStartPropKey] = PhotonNetwork.ServerTimestamp;
        }
        room.SetCustomProperties(turnProperties);
    }

    /// <summary>The ServerTimestamp written by SetTurn, 0 when there is none.</summary>
    public static int GetTurnStart(this Room room)
    {
        if (room == null || !(room.CustomProperties[TurnStartPropKey] is int))
        {
            return 0;
        }
        return (int)room.CustomProperties[TurnStartPropKey];
    }
}
