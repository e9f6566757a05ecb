// Stand-in for Photon PUN classic's PhotonNetwork (global namespace): a plain game server with no other player.
// Connecting works, the lobby has no rooms, a room that is created holds only the local player, and joining
// any other room fails. As in PUN, the answers arrive as messages (OnConnectedToPhoton, OnJoinedLobby,
// OnJoinedRoom, OnPhotonRandomJoinFailed, ...) sent on the next frame to every active MonoBehaviour that has them.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    // PUN's server error codes for the two join failures that can happen here.
    const short GameDoesNotExist = 32758;
    const short NoRandomMatchFound = 32760;

    public static string gameVersion;
    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static float BackgroundTimeout = 60f;
    public static int MaxResendsBeforeDisconnect { get; set; } = 5;
    public static int QuickResends { get; set; }
    public static AuthenticationValues AuthValues { get; set; }

    public static ConnectionState connectionState { get; private set; }
    public static bool insideLobby { get; private set; }
    public static TypedLobby lobby { get; private set; } = TypedLobby.Default;
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, "");

    static PhotonNetwork()
    {
        EngineHost.Booted += () => { connectionState = ConnectionState.Disconnected; insideLobby = false; room = null; };
    }

    public static bool connected
    {
        get { return connectionState == ConnectionState.Connected; }
    }

    public static bool connecting
    {
        get { return connectionState == ConnectionState.Connecting; }
    }

    public static bool connectedAndReady
    {
        get { return connected; }
    }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; }
    }

    public static PhotonPlayer masterClient
    {
        get { return inRoom ? player : null; }
    }

    public static bool isMasterClient
    {
        get { return inRoom; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? new[] { player } : new PhotonPlayer[0]; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return new PhotonPlayer[0]; }
    }

    public static int countOfPlayers
    {
        get { return connected ? 1 : 0; }
    }

    public static int countOfRooms
    {
        get { return inRoom ? 1 : 0; }
    }

    public static RoomInfo[] GetRoomList()
    {
        return new RoomInfo[0];
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
            return false;
        }

        PhotonNetwork.gameVersion = gameVersion;
        connectionState = ConnectionState.Connecting;
        EngineHost.Post(() =>
        {
            if (connectionState != ConnectionState.Connecting)
                return;
            connectionState = ConnectionState.Connected;
            if (AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId))
                player.UserId = AuthValues.UserId;
            else if (string.IsNullOrEmpty(player.UserId))
                player.UserId = Guid.NewGuid().ToString();
            Broadcast("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        return ConnectUsingSettings(gameVersion);
    }

    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        return ConnectUsingSettings(gameVersion);
    }

    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected)
            return;

        bool wasInRoom = inRoom;
        connectionState = ConnectionState.Disconnected;
        insideLobby = false;
        room = null;
        player.ID = -1;
        EngineHost.Post(() =>
        {
            if (wasInRoom)
                Broadcast("OnLeftRoom");
            Broadcast("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby()
    {
        return JoinLobby(TypedLobby.Default);
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!connected || inRoom)
            return false;

        lobby = typedLobby ?? TypedLobby.Default;
        insideLobby = true;
        SendCallback("OnJoinedLobby");
        SendCallback("OnReceivedRoomListUpdate");
        return true;
    }

    public static bool LeaveLobby()
    {
        if (!insideLobby)
            return false;
        insideLobby = false;
        SendCallback("OnLeftLobby");
        return true;
    }

    public static bool JoinRandomRoom()
    {
        return JoinRandomRoom(null, 0);
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!ReadyForRoomOperation("JoinRandomRoom"))
            return false;
        SendCallback("OnPhotonRandomJoinFailed", NoRandomMatchFound, "No match found");
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyForRoomOperation("JoinRoom"))
            return false;
        SendCallback("OnPhotonJoinRoomFailed", GameDoesNotExist, "Game does not exist");
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyForRoomOperation("CreateRoom"))
            return false;

        room = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions);
        insideLobby = false;
        player.ID = 1;
        SendCallback("OnCreatedRoom");
        SendCallback("OnJoinedRoom");
        return true;
    }

    // No room exists on the server, so this always creates one.
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return CreateRoom(roomName, roomOptions, typedLobby);
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
            return false;

        room = null;
        player.ID = -1;
        SendCallback("OnLeftRoom");
        EngineHost.Post(ArriveOnMaster);
        return true;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        player.SetCustomProperties(customProperties);
    }

    static bool ReadyForRoomOperation(string operation)
    {
        if (connected && !inRoom)
            return true;
        Debug.LogError("PhotonNetwork: " + operation + " failed. Client is " + (inRoom ? "already in a room." : "not connected."));
        return false;
    }

    // Back on the master server: PUN joins the lobby by itself when autoJoinLobby is set, otherwise it reports
    // OnConnectedToMaster.
    static void ArriveOnMaster()
    {
        if (!connected)
            return;
        if (autoJoinLobby)
            JoinLobby(lobby);
        else
            Broadcast("OnConnectedToMaster");
    }

    // Sends a PUN message on the next frame: one argument is passed as it is, several as one object[].
    internal static void SendCallback(string methodName, params object[] args)
    {
        EngineHost.Post(() => Broadcast(methodName, args));
    }

    static void Broadcast(string methodName, params object[] args)
    {
        object arg = args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour != null)
                EngineHost.SendMessageTo(behaviour, methodName, arg);
        }
    }
}
