/*
 * Holds a chat message as a string-keyed dictionary so it can be sent and received whole. The full
 * constructor fills the sender fields from the local PlayerAccount profile.
 * GameEngineChatMessageFromReceivedData adopts a received dictionary and tags it with its channel.
 * The properties read keys back, and a missing key makes the dictionary indexer throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEngineChatMessage
{
	public Dictionary<string,object> dictionary;

	public GameEngineChatMessage()
	{ 
		this.dictionary = new Dictionary<string,object>();
	}

	public GameEngineChatMessage( string userID, string message, object payload = null, bool sendProfileImage = false )
	{
		this.dictionary = new Dictionary<string, object>();
		this.dictionary.Add( "SenderPlayerID", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userPlayerAccountID );
		this.dictionary.Add( "SenderPlayerName", GameEngineSingleton<PlayerAccount>.Instance.userProfile.userDisplayName );
		this.dictionary.Add( "Message", message );
		this.dictionary.Add( "Payload", payload );
		this.dictionary.Add( "ReceiverPlayerID", userID );
		// The image is only added on request, so reading senderPlayerImage on a message sent
		// without it throws.
		if ( sendProfileImage )
			this.dictionary.Add( "SenderPlayerImage", GameEngineMisc.TextureToString( GameEngineSingleton<PlayerAccount>.Instance.userProfile.userProfilePicture.texture, TextureFormat.RGBA32, true, 30000 ) );
	}

	public static GameEngineChatMessage GameEngineChatMessageFromReceivedData( string sender, object message, string channelName )
	{
		GameEngineChatMessage chatMessage = new GameEngineChatMessage();
		// The received object must be a Dictionary<string,object> and is adopted by reference, so
		// ChannelName is added to the caller's object too; Add throws if the key already exists.
		chatMessage.dictionary = (Dictionary<string,object>)message;
		chatMessage.dictionary.Add( "ChannelName", channelName );
		return chatMessage;
	}

	public string receiverPlayerID
	{
		get {
			return this.dictionary[ "ReceiverPlayerID" ].ToString();
		}
	}

	public string senderPlayerID
	{
		get {
			return this.dictionary[ "SenderPlayerID" ].ToString();
		}
	}

	public string senderPlayerName
	{
		get {
			return this.dictionary[ "SenderPlayerName" ].ToString();
		}
	}

	public Sprite senderPlayerImage
	{
		get {
			return GameEngineMisc.StringToSprite( (string)this.dictionary[ "SenderPlayerImage" ] );
		}
	}

	public string message
	{
		get {
			return this.dictionary[ "Message" ].ToString();
		}
	}

	public object payload
	{
		get {
			return this.dictionary[ "Payload" ];
		}
	}
}
