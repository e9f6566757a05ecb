using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message from the server (the player's read-only data "Notifications"): texts, an action, an
/// optional reward. Read and completed state is kept on the device per Id.
/// </summary>
[Serializable]
public class GameEnginePlayerAccountNotification
{
	[Flags]
	public enum NotificationType
	{
		Notification = 1,
		Reward = 2,
		Offer = 4,
		Wheel = 8,
		Challenge = 16
	}

	public string Id;
	public NotificationType Type = NotificationType.Notification;

	public string TopHeader;
	public string Title;
	public string Message;

	public string Action;
	public string ActionLabel;
	public string ActionParam;
	public string AnalyticsName;
	public bool HideBack;

	public string Image;
	public string ImageURL;
	public string Sound;

	public bool MessageCenter;
	public string MessageCenterHeader;
	public string MessageCenterTitle;
	public string MessageCenterText;

	public string RewardCurrency;
	public int RewardCurrencyValue;

	public string ItemId;
	public string RewardItemId;
	public string StoreId;

	// Resolved by the account from the ids above, and the downloaded ImageURL.
	[NonSerialized]
	public GameEngineItemDefinition ItemDefinition;
	[NonSerialized]
	public GameEngineRewardItem RewardItem;
	[NonSerialized]
	public GameEngineStoreItem StoreItem;
	[NonSerialized]
	public Texture2D texture;

	public bool CanShowInMessageCenter()
	{
		return MessageCenter;
	}

	public bool IsRead()
	{
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("NotificationRead_" + Id, false);
	}

	public void MarkRead()
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("NotificationRead_" + Id, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	public bool IsComplete()
	{
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("NotificationComplete_" + Id, false);
	}

	/// <summary>
	/// A completed notification does not pop up again; actionPerformed tells the server whether
	/// its action was taken.
	/// </summary>
	public void MarkComplete(bool actionPerformed = false)
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("NotificationComplete_" + Id, true);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_notification_completed",
			new Dictionary<string, object> { { "Id", Id }, { "Type", Type.ToString() }, { "ActionPerformed", actionPerformed } });
	}
}
