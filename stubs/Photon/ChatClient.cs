// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): ChatClient, IChatClientListener, ChatState,
// ChatUserStatus, AuthenticationValues. Connecting and subscribing work; no other user is online, so no message
// and no friend status ever arrives. As with the real client, the listener is called from Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        ConnectedToNameServer,
        Authenticating,
        Authenticated,
        DisconnectingFromNameServer,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        DisconnectingFromFrontEnd,
        QueuedComingFromFrontEnd,
        Disconnecting,
        Disconnected
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int Away = 3;
        public const int DND = 4;
        public const int LFG = 5;
        public const int Playing = 6;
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
        public string UserId;

        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly Queue<Action> pending = new Queue<Action>();
        readonly HashSet<string> channels = new HashSet<string>();

        public string ChatRegion = "EU";
        public string AppId { get; private set; }
        public string AppVersion { get; private set; }
        public string UserId { get; private set; }
        public ChatState State { get; private set; }
        public ConnectionProtocol TransportProtocol { get; private set; }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
            TransportProtocol = protocol;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            AppId = appId;
            AppVersion = appVersion;
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            State = ChatState.ConnectingToNameServer;
            SetState(ChatState.Authenticated);
            SetState(ChatState.ConnectedToFrontEnd);
            pending.Enqueue(listener.OnConnected);
            return true;
        }

        public void Service()
        {
            while (pending.Count > 0)
                pending.Dequeue()();
        }

        public void Disconnect()
        {
            if (State == ChatState.Disconnected || State == ChatState.Uninitialized)
                return;
            channels.Clear();
            SetState(ChatState.Disconnected);
            pending.Enqueue(listener.OnDisconnected);
        }

        public bool Subscribe(string[] channels)
        {
            return Subscribe(channels, 0);
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat || channels == null || channels.Length == 0)
                return false;
            bool[] results = new bool[channels.Length];
            for (int i = 0; i < channels.Length; i++)
            {
                this.channels.Add(channels[i]);
                results[i] = true;
            }
            pending.Enqueue(() => listener.OnSubscribed(channels, results));
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null || channels.Length == 0)
                return false;
            this.channels.ExceptWith(channels);
            pending.Enqueue(() => listener.OnUnsubscribed(channels));
            return true;
        }

        // Sent to the server; nobody else is there to read it.
        public bool PublishMessage(string channelName, object message)
        {
            return CanChat && channels.Contains(channelName);
        }

        public bool SendPrivateMessage(string target, object message)
        {
            return CanChat && !string.IsNullOrEmpty(target);
        }

        public bool SetOnlineStatus(int status)
        {
            return SetOnlineStatus(status, null);
        }

        public bool SetOnlineStatus(int status, object message)
        {
            return CanChat;
        }

        // Friends are watched for status updates; none is ever online, so no update comes.
        public bool AddFriends(string[] friends)
        {
            return CanChat && friends != null;
        }

        public bool RemoveFriends(string[] friends)
        {
            return CanChat && friends != null;
        }

        // The state changes when the client services its connection, as the real one does.
        void SetState(ChatState state)
        {
            pending.Enqueue(() =>
            {
                State = state;
                listener.OnChatStateChange(state);
            });
        }
    }
}
