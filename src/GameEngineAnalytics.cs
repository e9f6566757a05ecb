/*
 * Wraps the GameAnalytics SDK behind one singleton component so game code can report purchases,
 * virtual-currency flows, custom dimensions and design events. Awake creates and initializes the
 * SDK object only outside debug builds. Each reporting method follows the same sequence: it stops
 * if analytics are disabled, logs when debug logging is on, and then skips the SDK call in the
 * editor (unless editor sending is enabled) and in debug builds. Purchase results are also written
 * to the player account before that skip, so they are recorded even when nothing reaches the SDK.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;

[Prefab]
public class GameEngineAnalytics : GameEngineSingleton<GameEngineAnalytics>
{
    public GameAnalytics gameAnalyticsPrefab;
	private GameAnalytics gameAnalytics = null;

	private string customDimension01 = string.Empty;
	private string customDimension02 = string.Empty;
	private string customDimension03 = string.Empty;
	
	public void Awake()
    {
		// In a debug build no SDK object is created or initialized; the reporting methods avoid
		// SDK calls in that case through their own isDebugBuild checks.
		if (!GameProfile.Instance.isDebugBuild)
		{
			gameAnalytics = Object.Instantiate(gameAnalyticsPrefab.gameObject).GetComponent<GameAnalytics>();
			GameAnalytics.Initialize();
		}
		else
		{
			gameAnalytics = null;
		}
	}

	public void PurchaseSuccess(GameEngineInAppPurchaseProductResult purchaseResult, string receipt, string signature=null)
	{
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		// Falls back to the raw product id when no item definition matches, so the business event
		// always carries some item id.
		string productInfo = purchaseResult.productId;
		GameEngineItemDefinition itemDefinition = Items.Instance.GetItemDefinitionByID(productInfo);
		if (itemDefinition != null)
		{
		 	productInfo = itemDefinition.itemName;
		}
		
		if (GameProfile.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: PurchaseSuccess for " + productInfo);
		}

		// Runs before the editor/debug gate, so the player account gets the purchase even when no
		// analytics event is sent.
		PlayerAccount.Instance.WritePurchaseEvent(true, purchaseResult.productId, "IAP, Success");

		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		// Price is sent in minor units, truncated to int: a localized price of 4.99 becomes 499.
		GameAnalytics.NewBusinessEventGooglePlay(purchaseResult.product.metadata.isoCurrencyCode,
												(int)(purchaseResult.product.metadata.localizedPrice * 100.0m),
												purchaseResult.productDefinition.productTypeTag,
												productInfo,
												"Shop",
												receipt,
												signature);

		// Uses the product id, not the resolved item name, so design event paths stay stable if
		// display names change.
		GameEngineAnalytics.Instance.DesignEvent("Purchase:Success:" + purchaseResult.productId);
	}

	public void PurchaseFailed(string product, string reason)
	{
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		PlayerAccount.Instance.WritePurchaseEvent(false, product, "IAP, " + reason);
		
		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		// Produces a path such as "Purchase:Failed:<reason>:<product>", so the reason forms the
		// middle segment.
		GameEngineAnalytics.Instance.DesignEvent("Purchase:Failed:" + reason + ":" + product);
	}

	public void PurchaseRequest(string product)
	{
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}
		
		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		GameEngineAnalytics.Instance.DesignEvent("Purchase:Request:" + product);
	}

	/// <summary>
	/// Reports a currency change as a resource event whose direction comes from the sign of amount;
	/// it is called directly and by AddVirtualCurrency.
	/// </summary>
	public void VirtualCurrencyChanged(int amount, string currency, GameEngineItemDefinition item = null, 
		string itemType = null, string itemName = null)
    {
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		// Name falls back in order: explicit itemName, the item's analytics name, its item name,
		// then "Unspecified" with a warning.
		string itemNameValue = itemName;
		if (string.IsNullOrEmpty(itemNameValue))
		{
			if (item != null)
			{
				itemNameValue = item.itemAnalyticsName;
				if (string.IsNullOrEmpty(itemNameValue))
				{
					itemNameValue = item.itemName;
				}
			}

			if (string.IsNullOrEmpty(itemNameValue))
			{
				Debug.LogWarning("GameEngineAnalytics: UseVirtualCurrency, itemName = null");
				itemNameValue = "Unspecified";
			}
		}

		// Type uses the same fallback chain: explicit itemType, analytics type, item category,
		// then "Unspecified".
		string itemTypeValue = itemType;
		if (string.IsNullOrEmpty(itemTypeValue))
		{
			if (item != null)
			{
				itemTypeValue = item.itemAnalyticsType;
				if (string.IsNullOrEmpty(itemTypeValue))
				{
					itemTypeValue = item.itemCategory;
				}
			}

			if (string.IsNullOrEmpty(itemTypeValue))
			{
				Debug.LogWarning("GameEngineAnalytics: UseVirtualCurrency, itemType = null");
				itemTypeValue = "Unspecified";
			}
		}

		if (GameProfile.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: VirtualCurrencyChanged for " + currency + " " + amount + " type: " + itemTypeValue + ", item: " + itemNameValue);
		}
	
		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		// Positive amounts are sources and zero or negative ones are sinks; the magnitude is
		// always sent, so -50 goes out as a sink of 50.
		GameAnalytics.NewResourceEvent(amount > 0 ? GAResourceFlowType.Source : GAResourceFlowType.Sink,
			currency,
			System.Math.Abs(amount),
			itemTypeValue,
			itemNameValue);
    }

	/// <summary>
	/// Reports each currency bundled with a purchased item as a positive source; a null item or
	/// bundle does nothing.
	/// </summary>
	public void AddVirtualCurrency(GameEngineItemDefinition purchasedItem, string itemType=null)
    {
        if (purchasedItem != null)
        {
            if (purchasedItem.bundledVirtualCurrencies != null)
            {
                foreach (KeyValuePair<string, uint> virtualCurrency in purchasedItem.bundledVirtualCurrencies)
                {
                    string name = virtualCurrency.Key;
                    uint amount = virtualCurrency.Value;
					// The explicit itemType parameter is not passed on, so the type always comes
					// from the item's own fields.
					GameEngineAnalytics.Instance.VirtualCurrencyChanged((int)amount, name, purchasedItem);
                }
            }
        }
    }

	public void SetCustomDimension(int index, string value)
	{
		// Only dimensions 1 to 3 exist; other indexes are ignored without logging.
		if (index < 1 || index > 3)
		{
			return;
		}

		// The cached value is updated before the disable and editor checks, so a repeated
		// identical value returns early and never reaches the SDK a second time.
		switch (index)
		{
			case 1:
			{
				if (customDimension01 == value) return;
				customDimension01 = value;
				break;
			}
			case 2:
			{
				if (customDimension02 == value) return;
				customDimension02 = value;
				break;
			}
			case 3:
			{
				if (customDimension03 == value) return;
				customDimension03 = value;
				break;
			}
		}

		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		if (GameProfile.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: SetCustomDimension" + index + " -> " + value);
		}

		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		switch (index)
		{
			case 1:
			{
				GameAnalytics.SetCustomDimension01(value);
				break;
			}
			case 2:
			{
                GameAnalytics.SetCustomDimension02(value);
				break;
			}
			case 3:
			{
                GameAnalytics.SetCustomDimension03(value);
				break;
			}
		}
	}

	public void DesignEvent(string path)
	{
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		if (GameProfile.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: DesignEvent: " + path);
		}

		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		GameAnalytics.NewDesignEvent(path);

	}

	public void DesignEvent(string path, float value)
	{
		if (GameProfile.Instance.disableAnalytics)
		{
			return;
		}

		if (GameProfile.Instance.debugAnalytics)
		{
			Debug.Log("GameEngineAnalytics: DesignEvent: " + path + " -> " + value);
		}

		if ((Application.isEditor && !GameProfile.Instance.sendAnalyticsInEditorMode) || GameProfile.Instance.isDebugBuild)
		{
			return;
		}

		GameAnalytics.NewDesignEvent(path, value);
	}
}
