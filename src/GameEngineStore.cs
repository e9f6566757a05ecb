/*
 * Models a store's item list and each item's price, read from a currency-to-amount map in which a
 * positive entry keyed RM takes precedence over virtual currencies. GameEngineStore finds items by
 * definition ID and checks whether any item, optionally limited by category, can be bought with
 * virtual currency. GameEngineStoreItem builds its prices, custom data and visibility from a
 * PlayFab StoreItem, and hands each purchase question to its item definition together with those
 * prices.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

public class GameEngineStore
{
	public string storeID;
	public List<GameEngineStoreItem> storeItems;

	/// <summary>
	/// Linear search on itemDefinition.itemID; returns the first match, or null when the list is
	/// unset or nothing matches.
	/// </summary>
	public GameEngineStoreItem GetStoreItem(string itemID)
	{
		if (storeItems == null)
			return null;

		foreach (var storeItem in storeItems)
		{
			if (storeItem.itemDefinition.itemID == itemID)
				return storeItem;
		}

		return null;
	}

	/// <summary>
	/// A null or empty categoriesFilter checks every item; otherwise items whose category fails the
	/// comma-separated match are skipped. Returns true at the first item the definition reports as
	/// purchasable with the given currencies.
	/// </summary>
	public bool CanPurchaseAnyItemWithVirtualCurrency(string categoriesFilter = null, List<string> virtualCurrencies = null)
	{
		if (storeItems == null)
			return false;

		foreach (var storeItem in storeItems)
		{
			// Check for valid category
			if (!String.IsNullOrEmpty(categoriesFilter) &&
			    !GameEngineMisc.CommaSeparatedStringMatches(categoriesFilter, storeItem.itemDefinition.itemCategory))
				continue;

			if (storeItem.CanPurchasableWithVirtualCurrency(virtualCurrencies))
				return true;
		}

		return false;
	}
}

/*
 * A store may have multiple prices with different currencies for every item. 
 */
[Serializable()]
public class GameEngineStoreItemPrices
{
	public bool purchaseWithVirtualCurrency = false;
	public bool purchaseWithRealCurrency = false;

	// The currency ID we use to purchase this item
	public string purchaseCurrencyID;

	// Is the item purchaseable for the given currency price
	public bool purchaseAble = false;

	// The price in the given currency
	public int purchasePrice = 0;

	/// <summary>
	/// SetFromVirtualCurrencyPrices does not call this, so fields keep earlier values when a map
	/// yields no usable price.
	/// </summary>
	public void Reset()
	{
		purchaseWithRealCurrency = false;
		purchaseWithVirtualCurrency = false;
		purchaseCurrencyID = String.Empty;
		purchaseAble = false;
		purchasePrice = 0;
	}

	/// <summary>
	/// A positive RM entry wins and marks real-money purchase, so {RM: 99, GC: 500} gives RM at 99.
	/// Otherwise each non-RM entry overwrites the fields in turn and the last one enumerated is
	/// kept, so {GC: 500} gives GC at 500. A map holding only RM at 0 sets nothing.
	/// </summary>
	public void SetFromVirtualCurrencyPrices(Dictionary<string, uint> VirtualCurrencyPrices)
	{
		if (VirtualCurrencyPrices.ContainsKey("RM") && VirtualCurrencyPrices["RM"] > 0)
		{
			purchaseWithVirtualCurrency = false;
			purchaseWithRealCurrency = true;
			purchaseCurrencyID = "RM";
			purchasePrice = (int) VirtualCurrencyPrices[purchaseCurrencyID];
			purchaseAble = true;
		}
		else if (VirtualCurrencyPrices.Count > 0)
		{
			foreach (var price in VirtualCurrencyPrices)
			{
				// No real money price was found, use a virtual currency price
				if (price.Key == "RM")
					continue;

				purchaseWithVirtualCurrency = true;
				purchaseWithRealCurrency = false;
				purchaseCurrencyID = price.Key;
				purchasePrice = (int) price.Value;
				purchaseAble = true;
			}
		}
	}
	
	public void SetFromCatalogItem(CatalogItem catalogItem)
	{
		SetFromVirtualCurrencyPrices(catalogItem.VirtualCurrencyPrices);
	}
};

public class GameEngineStoreItem
{
	public GameEngineItemDefinition itemDefinition = null;
	public GameEngineStore store = null;
	public Dictionary<string, object> customData = null;
	public GameEngineStoreItemPrices prices = new GameEngineStoreItemPrices();
	public bool visible = true;

	public GameEngineStoreItem(GameEngineStore store_, StoreItem storeItem, GameEngineItemDefinition itemDefinition_)
	{
		Set(store_, storeItem, itemDefinition_);
	}

	/// <summary>
	/// Prices are written into the existing prices object, and customData and visible are replaced
	/// only when the new item supplies them, so calling Set again keeps earlier values for anything
	/// missing.
	/// </summary>
	public void Set(GameEngineStore store_, StoreItem storeItem, GameEngineItemDefinition itemDefinition_)
	{
		store = store_;

		itemDefinition = itemDefinition_;

		prices.SetFromVirtualCurrencyPrices(storeItem.VirtualCurrencyPrices);

		// CustomData is parsed from its string form as a JSON object. When it is missing or empty,
		// customData keeps its previous value, and the next check turns null into an empty
		// dictionary.
		if (storeItem.CustomData != null && !String.IsNullOrEmpty(storeItem.CustomData.ToString()))
			customData = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Dictionary<string, System.Object>>(storeItem.CustomData.ToString());

		if (customData == null)
			customData = new Dictionary<string, System.Object>();

		// Boolean.Parse accepts only true or false, ignoring case; any other text throws.
		if (customData.ContainsKey("Visible"))
			visible = Boolean.Parse(customData["Visible"].ToString());
	}

	// IsMaxiumumOwned
	public virtual bool IsMaxiumumOwned()
	{
		// This and the queries below forward to the item definition together with this item's
		// prices, so itemDefinition must be set.
		return itemDefinition.IsMaxiumumOwned(prices);
	}

	// CanPurchasableWithVirtualCurrency
	public virtual bool CanPurchasableWithVirtualCurrency(List<string> virtualCurrencies = null)
	{
		return itemDefinition.CanPurchasableWithVirtualCurrency(prices, virtualCurrencies);
	}	
	
	// IsPurchasableWithVirtualCurrency
	public virtual bool IsPurchasableWithVirtualCurrency()
	{
		return itemDefinition.IsPurchasableWithVirtualCurrency(prices);
	}

	// IsPurchasableWithRealCurrency
	public virtual bool IsPurchasableWithRealCurrency()
	{
		return itemDefinition.IsPurchasableWithRealCurrency(prices);
	}

	// CanPurchaseItem
	public virtual bool CanPurchaseItem()
	{
		return itemDefinition.CanPurchaseItem(prices);
	}	

	// IsFundable
	public virtual bool IsFundable()
	{
		return itemDefinition.IsFundable(prices);
	}
}
