/*
 * Supplies empty virtual handlers for connection, lobby, room, player, chat, challenge, RPC and
 * match-property callbacks from both listener interfaces. A MonoBehaviour subclass can then
 * override only the events it needs, and every other callback does nothing.
 */
using ExitGames.Client.Photon;
using System.Net.Security;
using System.Security.Cryptography;
using UnityEngine;

public class NetworkManagerInterfaceMonoBehaviour : MonoBehaviour, INetworkManagerListener, IGameEngineNetworkManagerListener
{
	public virtual void OnNetworkConnected() { }
	public virtual void OnNetworkConnectedMaster() { }
	public virtual void OnNetworkDisconnected() { }
	/// <summary>
	/// The cause value reports why the connection attempt failed.
	/// </summary>
	public virtual void OnNetworkConnectFailed(DisconnectCause cause) { }
	public virtual void OnNetworkLobbyJoined(string name) { }
	public virtual void OnNetworkLobbyStatisticsUpdated() { }
	/// <summary>
	/// Join failures pass only an integer error code to the override.
	/// </summary>
	public virtual void OnNetworkRoomJoinRandomFailed(int errorCode) { }
	public virtual void OnNetworkRoomJoinFailed(int errorCode) { }
	public virtual void OnNetworkRoomJoined() { }
	/// <summary>
	/// Join and disconnect events pass the NetworkPlayer concerned.
	/// </summary>
	public virtual void OnNetworkPlayerJoined(NetworkPlayer player) { }
	public virtual void OnNetworkPlayerDisconnected(NetworkPlayer player) { }
	public virtual void OnChatGetMessages(string channelName, string[] senders, object[] messages) {}
	public virtual void OnChatPrivateMessage(GameEngineChatMessage chatMessage){}
	public virtual void OnChatConnected() { }
	public virtual void OnChatOnlineStatusChanged(GameEngineChatFriend friend){}
	public virtual void OnChallengeRequestReceived(GameEngineChallengeRequest challengeRequest_) { }
	public virtual void OnChallengeRequestAborted(GameEngineChallengeRequest challengeRequest_) { }
	public virtual void OnChallengeRequestRejected(GameEngineChallengeRequest challengeRequest_, string reason) { }
	/// <summary>
	/// RPC payloads arrive as a string message plus an untyped object, which any override must cast
	/// itself.
	/// </summary>
	public virtual void OnNetworkRPC(string message, object param) { }
	public virtual void OnMatchPropertiesReceived(){}
}
