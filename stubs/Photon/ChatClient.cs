// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): ChatClient, IChatClientListener, ChatState,
// ChatUserStatus, AuthenticationValues. Connecting works; no other user is online, so no message and no friend
// status ever arrives. As with the real client, the listener is called from Service().
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        Authenticated,
        ConnectedToFrontEnd
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Online = 2;
    }

    public class AuthenticationValues
    {
        public string UserId;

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

        public string UserId { get; private set; }
        public ChatState State { get; private set; }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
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

        public bool SetOnlineStatus(int status)
        {
            return CanChat;
        }

        // Friends are watched for status updates; none is ever online, so no update comes.
        public bool AddFriends(string[] friends)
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
