/*
 * Describes one shop or reward item as a ScriptableObject and holds its runtime state. InitItem
 * resets that state: it recreates the instance and claimed-ID lists, bundle data and tags, resets
 * prices and the reward condition, then calls the ParseAttributes hook. OnCatalogItemReceived
 * overlays PlayFab catalog data and calls the hook again; subclasses use ParseAttribute there to
 * fill attributes. AddInstance and ConsumeInstance keep held instances and claimed IDs in step.
 * The ownership and purchase checks combine item type, prices, instances and the PlayerAccount
 * balance, and GetCatalogItem builds a catalog entry from the inspector templates.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using PlayFab;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// One named numeric attribute of an item, with a display flag; ParseAttribute may overwrite all
/// three fields from catalog custom data.
/// </summary>
[Serializable]
public class GameEngineItemAttribute
{
    public string name;
    public float value;

    public bool display;

    /// <summary>
    /// Hands this attribute and its item to the Items singleton; ParseAttribute reports every
    /// parsed value this way.
    /// </summary>
    public void UpdateMinMax(GameEngineItemDefinition item)
    {
        GameEngineSingleton<Items>.Instance.UpdateMinMax(item, this);
    }
}

/// <summary>
/// One ID and quantity pair, used both for bundle contents and for virtual currency prices.
/// </summary>
[Serializable]
public class GameEngineItemDefinitionContentTemplate {
    // currency or item ID
    public string ID;
    public uint quantity;
}

[Serializable]
public class GameEngineItemDefinitionBundleContentTemplate {
	/// <summary>
	/// In GetCatalogItem, each currency entry becomes one bundled amount, while each item entry is
	/// repeated quantity times.
	/// </summary>
	public GameEngineItemDefinitionContentTemplate [] currencies;
	public GameEngineItemDefinitionContentTemplate [] items;
}

[System.Serializable]
[CreateAssetMenu(fileName = "GameEngineItemDefinition", menuName = "Zendator/Create GameEngineItemDefinition", order = 1)]
public class GameEngineItemDefinition : ScriptableObject
{
	public enum ItemAvailable
	{
		Always,
		OwnsInstance,
		DoesntOwnInstance,
		HasVirtualCurrency,
		DoesntOwnInstanceAndHasVirtualCurrency,
		Never
	}

	/// <summary>
	/// AlwaysUnlocked is special-cased throughout: it counts as unlocked and maximally owned, is
	/// never synced, and fails every purchasability check. Purchasable is also excluded from
	/// syncing.
	/// </summary>
	public enum ItemType
	{
		AlwaysUnlocked,
		Purchasable,
		Rewardable,
		VideoWatch,
		FacebookLike,
		TwitterLike,
		RateApp,
		Spin,
		Grantable,
		FacebookAccount,
		RechargeGrantable,
		Offer,
		Reward,
		OfferWall
	}

	[Header("Base Item")]
	public string							itemID;
	public string							itemName;
	public string							itemCategory;
	public ItemType							itemType;
	public bool								itemIsCloudEnabled;
	public List<string>						tags;
	public string							itemInfo;
	public string							catalogPrefix;
	public GameEngineItemDefinitionBundleContentTemplate bundleContentTemplate;
	public GameEngineItemDefinitionContentTemplate[] virtualCurrencyPrices;
	
	[Header("Analytics")]
	public string 							itemAnalyticsName;
	public string							itemAnalyticsType;

	[Header("Item Representation")]
	[Multiline]
	public string							itemDescription;
	public bool								showItemDescriptionInShop;
	public Sprite							itemSprite;
	public Sprite							itemSpriteBackground;
	public string							itemSpriteText;
	public Color							itemSpriteTextColor;
	public bool								itemIsActivatable;
	public bool								itemActivatedOnUnlock;
	public string							itemGroupTag;
	public Color							itemNodeColorOverride;
	public AudioClip						audioClipPurchased;
	public GameEngineShopItem				prefabNodeItem;
	/// <summary>
	/// Parsed from the catalog item's CustomData JSON in OnCatalogItemReceived; ParseAttribute
	/// reads its Attributes entry.
	/// </summary>
	public Dictionary<string, object>		itemCustomStoreData;
	
	[Header("Shop Node Hints")]
	public string							consumableCountTemplate;
	public string							consumablePurchaseCountTemplate;
	public string							purchaseHint;

	[Header("Available Definition")]
	public GameEnginePlatformFilterKey[]	filter;
	public ItemAvailable					itemAvailable;
	public ItemAvailable					itemPurchasable;
	
	[Header("Reward Definition")]
	public RewardCondition					rewardCondition;
	public bool								rewardShowMessageOnUnlock;
	[HideInInspector]
	public bool								rewardUnlockedInThisSession;
	public GameEngineRewardPopupNode		rewardPopupNodePrefab;

	[Header("Purchase Definition")]
	public GameEngineStoreItemPrices		catalogPrices;
	/// <summary>
	/// Replaced from the catalog bundle only when the bundle lists currencies; otherwise it keeps
	/// its previous contents.
	/// </summary>
	public Dictionary<string, uint>			bundledVirtualCurrencies;
	public List<GameEngineItemDefinition>	bundledItems;
	/// <summary>
	/// When non-empty, GetInAppItem returns this instead of itemID.
	/// </summary>
	public string							inappItem;

	[Header("Offline")]
	public bool								cacheUnlockForOffline;
	public bool								omitSpinUpdate;

	[HideInInspector]
	public bool								configurationReceived;
	/// <summary>
	/// Mirrors instances.Count and is updated by RemoveAllInstances, AddInstance and
	/// ConsumeInstance.
	/// </summary>
	[ReadOnly]
	public int								instancesCount;
	[ReadOnly]
	public List<GameEngineItemInstance> 	instances;
	/// <summary>
	/// IDs of instances that were used up. For non-stackable items, AddInstance skips these IDs, so
	/// a consumed instance passed in again is not re-added.
	/// </summary>
	[ReadOnly]
	public List<string> 					claimedInstances;
	/// <summary>
	/// Copied from the catalog item; it decides whether ConsumeInstance removes an instance
	/// outright or counts down its uses.
	/// </summary>
	[ReadOnly]
	public bool 							isStackable;
	public PlayFab.ClientModels.CatalogItem _catalogItem;
	[HideInInspector]
	protected List<GameEngineItemAttribute>	_attributes; 	
	private bool 							active_;
	
	[Header("Catalog Template")]
	[SerializeField]
	public CatalogUpload 					catalogUpload = CatalogUpload.Protect;

	[Header("Achivements")]
	public int 								achievementID = -1;

	virtual public List<GameEngineItemAttribute> attributes
	{
		get
		{
			return _attributes;
		}
		set
		{
			_attributes = value;
		}
	}
	
	/// <summary>
	/// True for AlwaysUnlocked items or when any instance is held; expiration and remaining uses
	/// are ignored.
	/// </summary>
	public bool unlocked
	{
		get
		{

			if (itemType == GameEngineItemDefinition.ItemType.AlwaysUnlocked)
			{
				return true;
			}

			if (instances != null && instances.Count > 0)	//No usage or expiration check at this point
			{
				return true;
			}

			return false;
		}
	}

	public bool unlockedOrOfflineCacheUnlocked
	{
		get
		{

			if (unlocked)
			{
				return unlocked;
			}
			
			if (itemType == GameEngineItemDefinition.ItemType.AlwaysUnlocked)
			{
				return true;
			}
			
			// Falls back to the flag SetCacheUnlockForOffline stores under "RewardOfflineCache_"
			// plus itemID, with false as the default.
			return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("RewardOfflineCache_"+itemID, false);
		}
	}

	/// <summary>
	/// Does nothing unless cacheUnlockForOffline is set; otherwise it stores the flag and writes
	/// storage immediately.
	/// </summary>
	public void SetCacheUnlockForOffline()
	{
		if (cacheUnlockForOffline)
		{
			Debug.Log("GameEngineItemDefinition: Save offline unlocked for "+itemID);
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("RewardOfflineCache_"+itemID, true);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
		}
	}

	public void InitItem()
	{
		// The lists are recreated rather than cleared, so references held elsewhere to the old
		// lists stop seeing updates.
		attributes = new List<GameEngineItemAttribute>();
		configurationReceived = false;
		if (catalogPrices == null)
		{
			catalogPrices = new GameEngineStoreItemPrices();
		}
		catalogPrices.Reset();
		if (rewardCondition == null)
		{
			rewardCondition = new RewardCondition();
		}
		rewardCondition.item = this;
		rewardUnlockedInThisSession = false;
		active_ = false;
		tags = new List<string>();
		RemoveAllInstances();
		claimedInstances = new List<string>();
		bundledVirtualCurrencies = new Dictionary<string, uint>();
		bundledItems = new List<GameEngineItemDefinition>();

		// Called last, so a subclass override sees the freshly reset fields.
		ParseAttributes();
	}

	/// <summary>
	/// Hook for subclasses, called at the end of InitItem and of OnCatalogItemReceived; the base
	/// version does nothing.
	/// </summary>
	virtual public void ParseAttributes()
	{
		//Implement by subclassing
	}

	public void Sync(int value)
	{
		rewardCondition.Sync(value);
	}

	public bool active
	{
		get
		{
			return active_;
		} 
		set
		{
			active_ = value;
			// The field and the stored flag are written together. The key uses the asset name, not
			// itemID, and InitItem resets only the field.
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("ItemActive_"+this.name, value);
		}
	}

	/// <summary>
	/// An item is synced only when it has an itemID, is neither AlwaysUnlocked nor Purchasable, and
	/// its reward condition requires a value above 0.
	/// </summary>
	public bool ShouldSyncItem()
	{
		if (String.IsNullOrEmpty(itemID))
		{
			return false;
		}
		
		switch (itemType)
		{
			case GameEngineItemDefinition.ItemType.AlwaysUnlocked:
			case GameEngineItemDefinition.ItemType.Purchasable:
				return false;
			default:
				if (rewardCondition.valueRequired > 0)
				{
					return true;
				}
				return false;
		}

	}

	virtual public void RemoveAllInstances()
	{
		instances = new List<GameEngineItemInstance>();
		instancesCount = 0;

	}

	/// <summary>
	/// Returns the first held instance with uses left; returns null when none has uses left or the
	/// list is null.
	/// </summary>
	virtual public GameEngineItemInstance GetConsumableItemInstance()
	{
		if (instances == null)
		{
			return null;
		}

		foreach (GameEngineItemInstance item in instances)
		{
			if (item.usageLeft > 0)
			{
				return item;
			}
		}

		return null;
	}

	/// <summary>
	/// A non-stackable item drops the instance at once; a stackable one loses one use and is
	/// dropped at zero. Each dropped instance's ID is recorded as claimed. Example: a stackable
	/// instance with usageLeft 1 falls to 0, is removed and claimed; one with 3 falls to 2 and
	/// stays.
	/// </summary>
	virtual public void ConsumeInstance(GameEngineItemInstance itemInstance)
	{
		if (!isStackable)
		{
			if (instances.Contains(itemInstance))
			{
				instances.Remove(itemInstance);
			}

			if (!claimedInstances.Contains(itemInstance.instanceId))
			{
				claimedInstances.Add(itemInstance.instanceId);
			}

		}
		else
		{
			itemInstance.usageLeft--;
			
			// A count below zero is logged and clamped, and the instance is then treated as used
			// up.
			if (itemInstance.usageLeft < 0)
			{
				Debug.LogError("GameEngineItemDefinition: ConsumeInstance with negative usage left "+itemInstance.usageLeft);
				itemInstance.usageLeft = 0;
			}
			
			if (itemInstance.usageLeft == 0)
			{					
				if (instances.Contains(itemInstance))
				{
					instances.Remove(itemInstance);
				}
				if (!claimedInstances.Contains(itemInstance.instanceId))
				{
					claimedInstances.Add(itemInstance.instanceId);
				}
			}
		}
		
		instancesCount = instances.Count;
	}
	
	/// <summary>
	/// Converts a PlayFab inventory instance. For non-stackable items a claimed ID is skipped, an
	/// ID already held only has its uses refreshed, and anything else is appended.
	/// </summary>
	virtual public void AddInstance(ItemInstance itemInstance)
	{
		if (!isStackable)
		{
			if (claimedInstances.Contains(itemInstance.ItemInstanceId))
			{
				Debug.LogWarning("GameEngineItemDefinition: skip already claimed item instance "+itemInstance.ItemInstanceId);
				
				return;
			}
		}

		//Also check in instances
		foreach (GameEngineItemInstance instance in instances)
		{
			if (instance.instanceId == itemInstance.ItemInstanceId)
			{
				// Passing the same ID again updates its count, with null read as 0, instead of
				// adding a duplicate.
				instance.usageLeft = itemInstance.RemainingUses ?? 0;
				
				Debug.LogWarning("GameEngineItemDefinition: skip already added item instance "+itemInstance.ItemInstanceId);
				
				return;
			}
		}

		GameEngineItemInstance newItemInstance = new GameEngineItemInstance();
		
		newItemInstance.itemDefinition = this;
		newItemInstance.customData = itemInstance.CustomData;
		newItemInstance.instanceId = itemInstance.ItemInstanceId;
		newItemInstance.usageLeft = itemInstance.RemainingUses ?? 0;
		newItemInstance.expiration = itemInstance.Expiration;
		
		instances.Add(newItemInstance);
		
		instancesCount = instances.Count;
	}

	/// <summary>
	/// Applies catalog data. Empty names and descriptions leave the inspector values in place, and
	/// bundled IDs with no matching definition are dropped. The item is marked configured before
	/// the ParseAttributes hook runs.
	/// </summary>
	virtual public void OnCatalogItemReceived(PlayFab.ClientModels.CatalogItem catalogItem)
	{
		catalogPrices.SetFromCatalogItem(catalogItem);

		if (catalogItem.Bundle != null)
		{
			if (catalogItem.Bundle.BundledVirtualCurrencies != null)
			{
				bundledVirtualCurrencies = catalogItem.Bundle.BundledVirtualCurrencies;
			}
		}

		// Rebuilt on every call, so items removed from the catalog bundle disappear here.
		bundledItems = new List<GameEngineItemDefinition>();
		if (catalogItem.Bundle != null && catalogItem.Bundle.BundledItems != null)
		{
			foreach (string itemID in catalogItem.Bundle.BundledItems)
			{
				GameEngineItemDefinition bundledItem = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemID);
				
				if (bundledItem != null)
				{
					bundledItems.Add(bundledItem);
				}
			}
		}

		if (!String.IsNullOrEmpty(catalogItem.DisplayName))
		{
			itemName = catalogItem.DisplayName;
		}
		
		if (!String.IsNullOrEmpty(catalogItem.Description))
		{
			itemDescription = catalogItem.Description;
		}
		
		// Cleared first, so a catalog item without a Filter entry removes any filter left from an
		// earlier update.
		filter = null;
		if (!String.IsNullOrEmpty(catalogItem.CustomData))
		{
			itemCustomStoreData = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(catalogItem.CustomData, null);
			if (itemCustomStoreData != null )
			{
				if (itemCustomStoreData.ContainsKey("Filter"))
				{	
					// The Filter value is turned back into JSON text with ToString and parsed
					// again as an array of filter keys.
					filter = PlayFabSimpleJson.DeserializeObject<GameEnginePlatformFilterKey[]>(itemCustomStoreData["Filter"].ToString(), null);
				}
				{
					if (itemCustomStoreData.ContainsKey("InAppItem"))
					{	
						inappItem = (string)itemCustomStoreData["InAppItem"];
					}
				}
				
				if (itemCustomStoreData.ContainsKey("ConsumableCountTemplate"))
				{	
					consumableCountTemplate= (string)itemCustomStoreData["ConsumableCountTemplate"];
				}
				if (itemCustomStoreData.ContainsKey("ConsumablePurchaseCountTemplate"))
				{	
					consumablePurchaseCountTemplate= (string)itemCustomStoreData["ConsumablePurchaseCountTemplate"];
				}
				if (itemCustomStoreData.ContainsKey("PurchaseHint"))
				{	
					purchaseHint = (string)itemCustomStoreData["PurchaseHint"];
				}
			}
		}

		// tags
		tags = catalogItem.Tags;
		if (tags == null)
		{
			tags = new List<string>();
		}

		// stackable
		isStackable = catalogItem.IsStackable;

		configurationReceived = true;

		// Stored before ParseAttributes, so subclass parsing and the bundle queries read the new
		// catalog item.
		_catalogItem = catalogItem;

		// custom attributes
		ParseAttributes();
	}
	
	/// <summary>
	/// For a non-bundle item, this sums usageLeft over held instances; instances with 3 and 2 uses
	/// give 5. A bundle borrows the answer from its bundled item only when every bundled ID is the
	/// same and that item is not itself a bundle. A mixed, currency-only or unknown bundle yields
	/// 0.
	/// </summary>
	public int RemainingUses()
	{
		int remainingUses = 0;
		
		if (HasBundleContent())
		{
			if (_catalogItem.Bundle.BundledItems != null && _catalogItem.Bundle.BundledItems.Count > 0)
			{
				string firstBundledItemID = _catalogItem.Bundle.BundledItems[0];
				bool bundleContentUniform = true;
				
				// Example: [X, X, X] stays uniform and returns X's remaining uses, while [X, Y]
				// stops at Y and returns 0.
				foreach (string bundledItem in _catalogItem.Bundle.BundledItems)
				{
					if (bundledItem != firstBundledItemID)
					{
						bundleContentUniform = false;
						break;
					}
				}
				
				if (bundleContentUniform)
				{
					GameEngineItemDefinition bundledItem = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(firstBundledItemID);
					
					if(bundledItem != null)
					{
						if (!bundledItem.HasBundleContent())
						{
							return bundledItem.RemainingUses();
						}
						else
						{
							return remainingUses;
						}
					}
				}
			}
			
			return remainingUses;
		}
		
		foreach (GameEngineItemInstance instance in instances)
		{
			remainingUses += instance.usageLeft;
		}
		
		return remainingUses;
	}
	
	//Low level function to check if this item expires at all
	public bool Expires()
	{
		
		if (isStackable)
		{
			return false;
		}
		
		// Only the first instance is examined; no instances or a null expiration means the item
		// does not expire.
		if (instances.Count > 0)
		{
			if (instances[0].expiration == null)
			{
				return false;
			}
		}
		else
		{
			return false;
		}
		
		return true;
		
	}
	
	/// <summary>
	/// Seconds until the first instance expires, truncated to an int and clamped at 0. Returns -1
	/// for stackable items, for no instance and for no expiration.
	/// </summary>
	public int ExpiresInSeconds()
	{
		
		if (isStackable)
		{
			return -1;
		}
		
		if (instances.Count > 0)
		{
			if (instances[0].expiration == null)
			{
				return -1;
			}

			DateTime utcNow = DateTime.UtcNow;
			int secondsToExpire = (int)(((DateTime)instances[0].expiration) - utcNow).TotalSeconds;
			if (secondsToExpire < 0)
			{
				secondsToExpire = 0;
			}
			return secondsToExpire;
			
		}
		
		return -1;
		
	}
	
	/// <summary>
	/// Returns true with an hours:minutes:seconds string only while time remains. Hours include
	/// whole days, so 90061 seconds gives "25:01:01". Both no expiry and expired give "00:00:00"
	/// and false.
	/// </summary>
	public bool ExpireTimeLeft(out string stringTimeLeft)
	{
		
		int secondsTimeLeft = ExpiresInSeconds();
		
		if ( secondsTimeLeft == -1)
		{
			stringTimeLeft = "00:00:00";	//display
		}
		else if ( secondsTimeLeft == 0)
		{
			stringTimeLeft = "00:00:00";	//display
		}
		else
		{
			TimeSpan t = TimeSpan.FromSeconds( secondsTimeLeft );
			
			stringTimeLeft = ((t.Hours + t.Days * 24).ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00"));
			
			return true;
		}
		
		return false;
		
	}

	/// <summary>
	/// Decides from itemAvailable and the instance count. Every value other than Always,
	/// OwnsInstance and DoesntOwnInstance returns false, and so does an unmet case of those two.
	/// </summary>
	virtual public bool IsAvailable(GameEngineStoreItemPrices prices = null)
	{
		if (prices == null)
		{
			prices = catalogPrices;
		}

		switch (itemAvailable)
		{
			case ItemAvailable.Always:
			{
				return true;
			}

			case ItemAvailable.OwnsInstance:
			{
				if (instances.Count > 0)
				{
					return true;
				}
			}
			break;

			case ItemAvailable.DoesntOwnInstance:
			{
				if (instances.Count == 0)
				{
					return true;
				}
			}
			break;		
		}
		
		return false;
	}

	/// <summary>
	/// True when the player cannot hold more. That covers AlwaysUnlocked items, non-stackable items
	/// with time or uses left, and items whose itemPurchasable forbids owning an instance while one
	/// is held. Example: a non-stackable item with one instance of 1 use returns true.
	/// </summary>
	virtual public bool IsMaxiumumOwned(GameEngineStoreItemPrices prices = null)
	{
		if (itemType == ItemType.AlwaysUnlocked)
		{
			return true;
		}

		if (prices == null)
		{
			prices = catalogPrices;
		}

		if (ExpiresInSeconds() > 0 && !isStackable)
		{
			return true;
		}

		if (RemainingUses() > 0 && !isStackable)
		{
			return true;
		}

		switch (itemPurchasable)
		{
			case ItemAvailable.DoesntOwnInstance:
			{
				if (instances.Count > 0)
				{
					return true;
				}
			}
			break;
			case ItemAvailable.DoesntOwnInstanceAndHasVirtualCurrency:
			{
				if (instances.Count > 0)
				{
					return true;
				}
			}
			break;
		}

		return false;
	}

	/// <summary>
	/// Checks in order: the item type, that prices allow virtual currency purchase, an optional
	/// whitelist that must contain purchaseCurrencyID, the ownership rules, and finally whether the
	/// PlayerAccount balance covers the price.
	/// </summary>
	virtual public bool CanPurchasableWithVirtualCurrency(GameEngineStoreItemPrices prices = null, List<string> virtualCurrencies = null)
	{
		if (itemType == ItemType.AlwaysUnlocked)
		{
			return false;
		}

		if (prices == null)
		{
			prices = catalogPrices;
		}

		if (!prices.purchaseAble || !prices.purchaseWithVirtualCurrency)
		{
			return false;
		}
		// A null list skips the currency check, while an empty list rejects every currency.
		if (virtualCurrencies != null)
		{
			bool contained = false;
			foreach (string virtualCurrency in virtualCurrencies)
			{
				if (virtualCurrency == prices.purchaseCurrencyID)
				{
					contained = true;
					break;
				}
			}
			if (contained == false)
			{
				return false;
			}
		}

		if (itemPurchasable == ItemAvailable.DoesntOwnInstanceAndHasVirtualCurrency)
		{
			if (instances.Count > 0)
			{
				return false;
			}
		}

		if (IsMaxiumumOwned(prices))
		{
			return false;
		}

		return GameEngineSingleton<PlayerAccount>.Instance.IsItemFundable(this, prices);
	}

	/// <summary>
	/// Virtual currency pricing takes precedence and depends on the balance; a real-money price
	/// alone counts as fundable.
	/// </summary>
	virtual public bool IsFundable(GameEngineStoreItemPrices prices = null)
	{
		if (prices == null)
		{
			prices = catalogPrices;
		}

		if (prices.purchaseWithVirtualCurrency)
		{
			return GameEngineSingleton<PlayerAccount>.Instance.IsItemFundable(this, prices);
		}

		if (prices.purchaseWithRealCurrency)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rejects AlwaysUnlocked, non-purchasable and maximally owned items. Virtual currency prices
	/// then need the full virtual currency checks, and any other item returns true.
	/// </summary>
	virtual public bool CanPurchaseItem(GameEngineStoreItemPrices prices = null)
	{

		if (itemType == ItemType.AlwaysUnlocked)
		{
			return false;
		}

		
		if (prices == null)
		{
			prices = catalogPrices;
		}

		if (!prices.purchaseAble)
		{
			return false;
		}


		if (IsMaxiumumOwned(prices))
		{
			return false;
		}

		//VirtualCurrency purchase
		if (prices.purchaseWithVirtualCurrency)
		{
			if (!CanPurchasableWithVirtualCurrency (prices))
			{
				return false;
			}

			return GameEngineSingleton<PlayerAccount>.Instance.IsItemFundable(this, prices);
		}

		//RealCurrency purchase
		if (prices.purchaseWithRealCurrency)
		{
		}
		
		return true;
	}

	/// <summary>
	/// Only the item type and price flags are checked here, not ownership or balance.
	/// </summary>
	virtual public bool IsPurchasableWithRealCurrency(GameEngineStoreItemPrices prices = null)
	{
		
		if (itemType == ItemType.AlwaysUnlocked)
		{
			return false;
		}
		
		if (prices == null)
		{
			prices = catalogPrices;
		}
		
		if (!prices.purchaseAble || !prices.purchaseWithRealCurrency)
		{
			return false;
		}
		
		return true;
	}

	virtual public bool IsPurchasableWithVirtualCurrency(GameEngineStoreItemPrices prices = null)
	{
		
		if (itemType == ItemType.AlwaysUnlocked)
		{
			return false;
		}
		
		if (prices == null)
		{
			prices = catalogPrices;
		}
		
		if (!prices.purchaseAble || !prices.purchaseWithVirtualCurrency)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Seconds until the purchase currency can pay catalogPrices.purchasePrice. It is 0 when
	/// affordable now, and -1 when the price is 0 or the currency has no recharge entry. Otherwise
	/// it is the time to the next recharge, clamped at 0. Example: balance 2, price 5 and a
	/// recharge due in 90 seconds give 90.
	/// </summary>
	public int availableInSeconds
	{
		get
		{
			int balance = GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(catalogPrices.purchaseCurrencyID, null);
			if (balance >= catalogPrices.purchasePrice)
			{
				if (catalogPrices.purchasePrice == 0)	//Free, never displayed
				{
					return -1;
				}
				return 0;
			}
			
			if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.userVirtualCurrencyRechargeTimes.ContainsKey(catalogPrices.purchaseCurrencyID))
			{
				DateTime rechargeTime = GameEngineSingleton<PlayerAccount>.Instance.userProfile.userVirtualCurrencyRechargeTimes[catalogPrices.purchaseCurrencyID].RechargeTime;
				DateTime now = DateTime.UtcNow;
				int secondsToRecharge = (int)(rechargeTime - now).TotalSeconds;
				return Math.Max(secondsToRecharge, 0);
			}
			return -1;
		}

	}

	public string GetInAppItem()
	{
		if (!String.IsNullOrEmpty(inappItem))
		{
			return inappItem;
		}

		return itemID;
	}

	/// <summary>
	/// Adds the attribute object if the list does not already hold it. When CustomData has an
	/// Attributes map, it then copies Value, Display and an optional Name from the entry keyed by
	/// attributeName. A failed TryParse sets that field to 0 or false, and the result is reported
	/// through UpdateMinMax.
	/// </summary>
	public void ParseAttribute(string attributeName, GameEngineItemAttribute attribute)
	{
		// the instance attribute set if it's not already there
		if (!attributes.Contains(attribute))
		{
			attributes.Add(attribute);
		} 
		//does not overwrite item definition attributes

		if (itemCustomStoreData != null)
		{
			if (itemCustomStoreData.ContainsKey("Attributes"))
			{
				// The whole Attributes map is converted back to JSON and parsed again on every
				// call.
				Dictionary<string, Dictionary<string, object>> customStoreDataAttributes = PlayFabSimpleJson.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(itemCustomStoreData["Attributes"].ToString(), null);
				
				foreach ( KeyValuePair<string, Dictionary<string, object>> item in customStoreDataAttributes)
				{
					if (item.Key == attributeName)
					{
						float.TryParse( item.Value["Value"].ToString(), out attribute.value);					
						bool.TryParse( item.Value["Display"].ToString(), out attribute.display);

						// show a nice display name maybe defined from customStoreData
						if (item.Value.ContainsKey("Name"))
						{
							attribute.name = (string)item.Value["Name"];
						}
					}
				}
			}	
		}

		attribute.UpdateMinMax(this);
	}
	
	//Containers will later be shown in the UI (Unlocked / Available items) where their contents will be listed below the container
	virtual public bool HasContainerContent()
	{
		if (_catalogItem != null && _catalogItem.Container != null)
		{
			if (_catalogItem.Container.ItemContents != null && _catalogItem.Container.ItemContents.Count > 0
			    || _catalogItem.Container.VirtualCurrencyContents != null && _catalogItem.Container.VirtualCurrencyContents.Count > 0)
			{
				return true;
			}
		}
		
		return false;
	}
	
	
	//Bundles are set as "BundledItems" in PlayFab Editor
	virtual public bool HasBundleContent()
	{
		// True when the last catalog item has a bundle with at least one item or currency; a null
		// catalog item counts as no bundle.
		if (_catalogItem != null && _catalogItem.Bundle != null)
		{
			if (_catalogItem.Bundle.BundledItems != null && _catalogItem.Bundle.BundledItems.Count > 0
			    		|| _catalogItem.Bundle.BundledVirtualCurrencies != null && _catalogItem.Bundle.BundledVirtualCurrencies.Count > 0)
			{
				return true;
			}
		}
		
		return false;
	}

	
	/// <summary>
	/// The consumable usage count takes precedence. Otherwise it returns the bundle's item count
	/// including duplicates, so [A, A, B] gives 3; failing both, 0.
	/// </summary>
	virtual public int GetPurchasableCount()
	{
		if (_catalogItem.Consumable != null)
		{
			if ( _catalogItem.Consumable.UsageCount != null)
			{
				return ((int)_catalogItem.Consumable.UsageCount);
			}
		}
			
		if (HasBundleContent())
		{
			if (_catalogItem.Bundle.BundledItems != null)
			{
				return _catalogItem.Bundle.BundledItems.Count;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Only filter keys whose platform list matches "Android" count. Such a key disables the item
	/// when the game version is below minVersion, above maxVersion, or when it sets neither bound.
	/// Example: minVersion 1.2 and game version 1.1.5 compare as less, so the item is disabled.
	/// </summary>
	virtual public bool DisabledByFilterRules() 
	{	
		bool disabled = false;
		
		if (filter != null)
		{
			foreach (GameEnginePlatformFilterKey filterKey in filter)
			{
				if (GameEngineMisc.CommaSeparatedStringMatches(filterKey.platform, "Android"))
				{
					if (!String.IsNullOrEmpty(filterKey.minVersion))
					{
						// System.Version throws on strings it cannot parse, both for the bounds
						// and for the game version.
						Version minVersion = new Version(filterKey.minVersion);
						Version gameVersion = new Version(GameEngine.buildConfiguration.gameVersion);
						if (gameVersion.CompareTo(minVersion) < 0)
						{
							disabled = true;
							break;
						}
					}
					
					if (!String.IsNullOrEmpty(filterKey.maxVersion))
					{
						Version maxVersion = new Version(filterKey.maxVersion);
						Version gameVersion = new Version(GameEngine.buildConfiguration.gameVersion);
						if (gameVersion.CompareTo(maxVersion) > 0)
						{
							disabled = true;
							break;			
						}
					}
					
					if (String.IsNullOrEmpty(filterKey.minVersion) && String.IsNullOrEmpty(filterKey.maxVersion))
					{
						disabled = true;
						break;	
					}
					
				}
			}
		}

		return disabled;
	}

	/// <summary>
	/// Builds a catalog entry with itemID, an empty display name, tags and consumable info, bundle
	/// contents from bundleContentTemplate and prices from virtualCurrencyPrices.
	/// </summary>
	virtual public PlayFab.ClientModels.CatalogItem GetCatalogItem(string catalogVersion)
	{
		PlayFab.ClientModels.CatalogItem newCatalogItem = new PlayFab.ClientModels.CatalogItem();
		
		//Only a base catalog item is constructed here
		newCatalogItem.CatalogVersion = catalogVersion;
		newCatalogItem.ItemId = itemID;
		newCatalogItem.DisplayName = string.Empty;
		newCatalogItem.VirtualCurrencyPrices = new Dictionary<string, uint>();
		newCatalogItem.Tags = new List<string>();
		newCatalogItem.Consumable = new CatalogItemConsumableInfo();
		newCatalogItem.Bundle = new CatalogItemBundleInfo();
		newCatalogItem.Bundle.BundledResultTables = new List<string>();
		newCatalogItem.Bundle.BundledItems = new List<string>();
		newCatalogItem.Bundle.BundledVirtualCurrencies = new Dictionary<string, uint>();

		//Bundle template
		if (bundleContentTemplate != null)
		{
			if (bundleContentTemplate.currencies != null)
			{
				foreach(GameEngineItemDefinitionContentTemplate currency in bundleContentTemplate.currencies)
				{
					if (!String.IsNullOrEmpty(currency.ID))
					{	
						// Currency entries with an empty ID are skipped; a repeated ID makes
						// Dictionary.Add throw.
						newCatalogItem.Bundle.BundledVirtualCurrencies.Add(currency.ID, currency.quantity);
					}
				}
			}
			
			if (bundleContentTemplate.items != null)
			{
				foreach(GameEngineItemDefinitionContentTemplate itemTemplate in bundleContentTemplate.items)
				{
					// Each item template adds its ID quantity times, so quantity 3 yields three
					// entries and quantity 0 yields none.
					for (int i=0;i<itemTemplate.quantity;i++)
					{
						if (!String.IsNullOrEmpty(itemTemplate.ID))
						{	
							newCatalogItem.Bundle.BundledItems.Add(itemTemplate.ID);
						}
					}
				}
			}
		}

		//Prices
		if (virtualCurrencyPrices != null)
		{
			foreach(GameEngineItemDefinitionContentTemplate virtualCurrencyTemplate in virtualCurrencyPrices)
			{
				// Each price entry maps a currency ID to an amount; a repeated ID makes
				// Dictionary.Add throw.
				newCatalogItem.VirtualCurrencyPrices.Add(virtualCurrencyTemplate.ID, virtualCurrencyTemplate.quantity);
			}
		}
		
		return newCatalogItem;
	}


	
}


/// <summary>
/// Range of an attribute's values. Starting min at float.MaxValue and max at float.MinValue puts
/// any real value below min and above max.
/// </summary>
public class GameEngineItemAttributeMinMax
{
	public float	min = float.MaxValue;
	public float	max = float.MinValue;
}
