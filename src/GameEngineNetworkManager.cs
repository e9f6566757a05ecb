using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

/// <summary>
/// Base of the game's network manager: the Photon game server settings and the Photon chat, which
/// carries the friends' online status, private messages and challenge requests. The chat connects
/// when the first friend is added and is serviced every frame. Listeners (menus, network screens)
/// get the chat events through the listener methods their type declares, e.g.
/// OnChatOnlineStatusChanged(GameEngineChatFriend).
/// </summary>
public class GameEngineNetworkManager<T> : GameEngineSingleton<T>, IChatClientListener where T : GameEngineSingleton<T>
{
    [Header("Photon")]
    public CloudRegionCode connectRegionCode = CloudRegionCode.eu;
    public ConnectionProtocol connectProtocol = ConnectionProtocol.Udp;

    [Header("Chat")]
    public string chatAppId;

    protected ChatClient chatClient;
    protected List<object> listeners = new List<object>();
    protected Dictionary<string, GameEngineChatFriend> chatFriends = new Dictionary<string, GameEngineChatFriend>();
    protected Queue<GameEngineChallengeRequest> challengeRequests = new Queue<GameEngineChallengeRequest>();

    public virtual void Update()
    {
        if (chatClient != null)
        {
            chatClient.Service();
        }
    }

    #region Listeners
    public void AddListener(object listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void RemoveListener(object listener)
    {
        listeners.Remove(listener);
    }

    protected void NotifyListeners(string method, params object[] args)
    {
        foreach (object listener in listeners.ToArray())
        {
            // A destroyed menu compares equal to null and is dropped.
            if (listener is UnityEngine.Object && (UnityEngine.Object)listener == null)
            {
                listeners.Remove(listener);
                continue;
            }

            MethodInfo methodInfo = listener.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            if (methodInfo != null)
            {
                methodInfo.Invoke(listener, args);
            }
        }
    }
    #endregion

    #region Network
    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }
    #endregion

    #region Chat
    void ConnectChat()
    {
        string userId = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID;
        // Without a signed in player there is no chat identity yet; the next friend added tries
        // again.
        if (string.IsNullOrEmpty(userId))
        {
            return;
        }

        chatClient = new ChatClient(this, connectProtocol);
        chatClient.Connect(chatAppId, GameEngine.buildConfiguration.gameVersion, new ExitGames.Client.Photon.Chat.AuthenticationValues(userId));
    }

    public GameEngineChatFriend GetChatFriend(string playerId)
    {
        GameEngineChatFriend friend;
        chatFriends.TryGetValue(playerId, out friend);
        return friend;
    }

    /// <summary>
    /// Watches the player's online status through the chat; a friend added twice keeps one entry.
    /// </summary>
    public GameEngineChatFriend AddChatFriend(string playerId)
    {
        GameEngineChatFriend friend = GetChatFriend(playerId);
        if (friend == null)
        {
            friend = new GameEngineChatFriend();
            friend.userID = playerId;
            friend.onlineStatus = ChatUserStatus.Offline;
            chatFriends.Add(playerId, friend);
        }

        if (chatClient == null)
        {
            ConnectChat();
        }
        else if (chatClient.CanChat)
        {
            chatClient.AddFriends(new string[] { playerId });
        }

        return friend;
    }

    /// <summary>
    /// Hands over the oldest challenge request received and not yet taken, or null.
    /// </summary>
    public GameEngineChallengeRequest GetChallengeRequest()
    {
        if (challengeRequests.Count == 0)
        {
            return null;
        }
        return challengeRequests.Dequeue();
    }
    #endregion

    #region IChatClientListener
    public virtual void DebugReturn(DebugLevel level, string message)
    {
        if (level == DebugLevel.ERROR)
        {
            Debug.LogError("GameEngineNetworkManager: " + message);
        }
        else if (level == DebugLevel.WARNING)
        {
            Debug.LogWarning("GameEngineNetworkManager: " + message);
        }
        else
        {
            Debug.Log("GameEngineNetworkManager: " + message);
        }
    }

    public virtual void OnDisconnected()
    {
        // Nothing is known about the friends without the chat.
        foreach (GameEngineChatFriend friend in chatFriends.Values)
        {
            if (friend.onlineStatus != ChatUserStatus.Offline)
            {
                friend.onlineStatus = ChatUserStatus.Offline;
                NotifyListeners("OnChatOnlineStatusChanged", friend);
            }
        }
    }

    public virtual void OnConnected()
    {
        if (chatFriends.Count > 0)
        {
            chatClient.AddFriends(new List<string>(chatFriends.Keys).ToArray());
        }
        chatClient.SetOnlineStatus(ChatUserStatus.Online);
        NotifyListeners("OnChatConnected");
    }

    public virtual void OnChatStateChange(ChatState state)
    {
    }

    public virtual void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        NotifyListeners("OnChatGetMessages", channelName, senders, messages);
    }

    /// <summary>
    /// A message carrying "ChallengeData" in its payload is a challenge request; it waits for
    /// GetChallengeRequest. The chat echoes the player's own messages, which are skipped.
    /// </summary>
    public virtual void OnPrivateMessage(string sender, object message, string channelName)
    {
        if (chatClient != null && sender == chatClient.UserId)
        {
            return;
        }
        if (!(message is Dictionary<string, object>))
        {
            return;
        }

        GameEngineChatMessage chatMessage = GameEngineChatMessage.GameEngineChatMessageFromReceivedData(sender, message, channelName);
        object payloadValue;
        chatMessage.dictionary.TryGetValue("Payload", out payloadValue);
        Dictionary<string, object> payload = payloadValue as Dictionary<string, object>;
        if (payload != null && payload.ContainsKey("ChallengeData"))
        {
            GameEngineChallengeRequest challengeRequest = new GameEngineChallengeRequest(chatMessage);
            challengeRequests.Enqueue(challengeRequest);
            NotifyListeners("OnChallengeRequestReceived", challengeRequest);
        }
        else
        {
            NotifyListeners("OnChatPrivateMessage", chatMessage);
        }
    }

    public virtual void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public virtual void OnUnsubscribed(string[] channels)
    {
    }

    public virtual void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        GameEngineChatFriend friend = GetChatFriend(user);
        if (friend == null)
        {
            return;
        }
        friend.onlineStatus = status;
        NotifyListeners("OnChatOnlineStatusChanged", friend);
    }
    #endregion
}
