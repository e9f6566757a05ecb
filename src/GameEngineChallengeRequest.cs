/*
 * Represents a challenge request between players. The first constructor builds an outgoing request
 * and stores a fresh GUID under "UID" in its data. The second rebuilds the request from a received
 * chat message, taking sender details from the message and the data from the payload's
 * "ChallengeData", so both sides hold the same uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineChallengeRequest
{
	public string               playerName;
	public string               playerID;
	public Sprite               playerProfileImage;
	public string               uid;
	public bool                 sendRequest;

	public Dictionary<string,object> data;

	public GameEngineChallengeRequest( string playerID, string playerName, Sprite playerProfileImage )
	{
		this.playerName = playerName;
		this.playerID = playerID;
		this.playerProfileImage = playerProfileImage;
		this.uid = System.Guid.NewGuid().ToString();
		this.data = new Dictionary<string,object>();
		this.data.Add( "UID", this.uid );
	}

	public GameEngineChallengeRequest( GameEngineChatMessage chatMessage )
	{
		this.playerName = chatMessage.senderPlayerName;
		this.playerID = chatMessage.senderPlayerID;
		this.playerProfileImage = chatMessage.senderPlayerImage;
		this.data = ((Dictionary<string,object>)chatMessage.payload)[ "ChallengeData" ] as Dictionary<string,object>;
		object uidValue;
		// If the "UID" key is absent, uid ends up null rather than throwing.
		this.data.TryGetValue( "UID", out uidValue );
		this.uid = uidValue as string;
	}
}
