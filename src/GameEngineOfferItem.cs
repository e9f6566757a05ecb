using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placement and colours of one panel of the offer popup.
/// </summary>
[Serializable]
public class OfferRect
{
	public Vector2 anchorMin;
	public Vector2 anchorMax;
	public Vector2 pivot;
	public Vector2 position;
	public Color colorBackground;
	public Color colorText;
}

/// <summary>
/// A timed offer: the server grants an instance (usually with an expiration) and the popup shows it
/// until it expires. It unlocks an in-app item, or sends the player to actionURL.
/// </summary>
[CreateAssetMenu(fileName = "GameEngineOfferItem", menuName = "Zendator/Create GameEngineOfferItem", order = 2)]
public class GameEngineOfferItem : GameEngineItemDefinition
{
	[Header("Offer")]
	public Sprite spriteImage;
	// "#PRICE#" is replaced by the store price of the in-app item.
	public string stringButtonTemplate;
	// "#TIME#" is replaced by the time left.
	public string stringTimeTemplate;
	public bool hideTimer;
	public OfferRect rectTime;
	public OfferRect rectButton;
	public GameEngineItemDefinition unlockInAppItem;
	public string actionURL;

	/// <summary>
	/// The player owns an instance that has not expired, and the platform filter allows the offer.
	/// </summary>
	public bool IsEgliable()
	{
		if (instances == null || instances.Count == 0)
		{
			return false;
		}
		if (ExpiresInSeconds() == 0)
		{
			return false;
		}
		return !DisabledByFilterRules();
	}

	public void OnOfferShow(Dictionary<string, object> dict)
	{
		dict["ItemID"] = itemID;
		GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_offer_shown", dict);
	}

	public void OnOfferIgnored()
	{
		Dictionary<string, object> dict = new Dictionary<string, object> { { "ItemID", itemID } };
		GameEngineMenuManager.AddMenuLocationData(dict);
		GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent("player_offer_ignored", dict);
	}
}
