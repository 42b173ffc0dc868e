/*
 * Networking enums and small contracts: encryption parameter codes and modes; join, lobby and
 * matchmaking options; serialization choices; ownership, logging and property scopes; receiver
 * groups, server kinds and view sync modes. IPunObservable gives a component a PhotonStream and
 * PhotonMessageInfo for serialization. IPunPrefabPool lets callers supply their own Instantiate
 * and Destroy for prefabs.
 */
using System;
using UnityEngine;

/// <summary>
/// Byte constants rather than an enum, so they can be used directly wherever a byte is expected.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10,
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

public enum JoinMode : byte
{
    Default = 0,
    CreateIfNotExists = 1,
    JoinOrRejoin = 2,
    RejoinOnly = 3,
}

internal enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom,
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3,
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2,
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All,
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All,
}

public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request,
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full,
}

/// <summary>
/// GameAndActor equals 3, the bitwise OR of Game (1) and Actor (2).
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0,
    Game = 1,
    Actor = 2,
    GameAndActor = 3,
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2,
}

public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer,
}

public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange,
}
