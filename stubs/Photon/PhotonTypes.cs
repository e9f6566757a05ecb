// Stand-in for the small types of Photon PUN classic (PUN 1) and its ExitGames client library: enums
// (ConnectionProtocol, DebugLevel, DisconnectCause, CloudRegionCode, ConnectionState, PhotonTargets, LobbyType,
// CustomAuthenticationType), ExitGames.Client.Photon.Hashtable, AuthenticationValues, RoomOptions, TypedLobby,
// the PunRPC attribute and SceneManagerHelper.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }

    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5
    }

    // Photon's property table: a missing key reads as null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit,
    ExceptionOnConnect,
    DisconnectByServerTimeout,
    DisconnectByServerLogic,
    Exception,
    InvalidAuthentication,
    MaxCcuReached,
    InvalidRegion,
    SecurityExceptionOnConnect,
    DisconnectByClientTimeout,
    InternalReceiveException,
    AuthenticationTicketExpired
}

public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 5,
    usw = 6,
    sa = 7,
    cae = 8,
    kr = 9,
    @in = 10,
    ru = 11,
    rue = 12,
    none = 4
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = byte.MaxValue
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
    public string AuthGetParameters;
    public string UserId;

    public AuthenticationValues()
    {
    }

    public AuthenticationValues(string userId)
    {
        UserId = userId;
    }

    public void AddAuthParameter(string key, string value)
    {
        string prefix = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
        AuthGetParameters = AuthGetParameters + prefix + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
    public bool PublishUserId;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string Name;
    public LobbyType Type;

    public TypedLobby()
    {
        Name = string.Empty;
        Type = LobbyType.Default;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
