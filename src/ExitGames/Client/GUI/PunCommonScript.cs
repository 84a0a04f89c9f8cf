using System;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Scripting;


public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}

public enum EncryptionMode
{
    PayloadEncryption,
    /// <summary>
    /// Set to 10 explicitly, so it does not follow PayloadEncryption's 0.
    /// </summary>
    DatagramEncryption = 10
}

public enum PhotonLogLevel
{
    ErrorsOnly,

    /// <summary>
    /// Adds some information, useful when debugging. Stats gets logged.
    /// </summary>
    Informational,

    /// <summary>
    /// High log rate, use only for debugging. Stats and StatsGui get logged.
    /// </summary>
    Full
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
};

public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer,
}

public static class EncryptionDataParameters
{
    /// <summary>
    /// Byte keys 0–2 for the mode and the two secrets.
    /// </summary>
    public const byte Mode = 0;
    public const byte Secret1 = 1;
    public const byte Secret2 = 2;
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}

/// <summary>
/// Others is 0, so a zero or default value targets the other clients.
/// </summary>
public enum ReceiverGroup : byte
{
    Others, // default
    All,
    MasterClient
}

/// <summary>
/// Values combine with |; GameAndActor is 0x3.
/// </summary>
[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0x0,

    /// <summary>Only the properties of the room will be affected.</summary>
    Game = 0x1,

    /// <summary>Only the properties of the actor will be affected.</summary>
    Actor = 0x2,

    /// <summary>Any properties will be affected</summary>
    GameAndActor = Game | Actor
}



namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}
// PunEnums ----------------------------------------------

public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
public enum OwnershipOption { Fixed, Takeover, Request }


#region Matchmaking Enums

/// <summary>
/// Byte-sized, values 0–2 in declared order.
/// </summary>
public enum MatchmakingMode : byte
{
    FillRoom,

    SerialMatching,

    // ReSharper disable once InconsistentNaming
    RandomMatching
}


// ReSharper disable InconsistentNaming
/// <summary>
/// Used to define the type of "Join or Create Room" your want to do.
/// </summary>
public enum JoinMode : byte
{
    Default,

    CreateIfNotExists,

    JoinOrRejoin,

    RejoinOnly
}

// ReSharper restore InconsistentNaming


internal enum JoinType
{
    CreateRoom,
    JoinRoom,
    JoinRandomRoom,
    JoinOrCreateRoom,
}

#endregion


/// <summary>Lobby type defines the behaviour of a Lobby, so it's rather a "Matchmaking Type".</summary>
public enum LobbyType : byte
{
    Default = 0,

    SqlLobby = 2,

    AsyncRandomLobby = 3
}



/// <summary>
/// Objects from Instantiate are given back through Destroy; prefabId names the prefab to create.
/// </summary>
public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}

/// <summary>
/// One method both writes outgoing state and reads incoming state through the stream.
/// </summary>
public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
