/*
 * Holds a chat contact's user ID and numeric online status.
 */
using UnityEngine;

public class GameEngineChatFriend {
	public string userID;
	public int onlineStatus;
}
