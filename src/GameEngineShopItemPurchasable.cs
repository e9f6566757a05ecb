/*
 * Drives one purchasable shop entry: given a store item, it rebuilds its attribute rows and
 * decides which of its buttons to show. UpdateButtons hides every button in the buttons array,
 * then may show the owned button or the purchase button, and then the consumable button for
 * remaining uses, a running expiry countdown or a purchase hint. A repeating 0.5 s invoke of
 * UpdateExpireTime refreshes the countdown and calls UpdateButtons again once the item expires.
 * Clicks go to the PlayerAccount singleton. The hosting menu shows a spinner until the success or
 * failure callback hides it and reports back to shopInterface.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameEngineShopItemPurchasable : GameEngineShopItem
{
	[Header("Purchase Button")]
	public GameEngineShopItemPurchasableButton buttonPurchase;
	public GameEngineShopItemPurchasableButton buttonConsumable;
	public GameEngineShopItemPurchasableButton buttonOwn;
	public GameEngineShopItemPurchasableButton[] buttons;
	public Button buttonArea;

	[Header("Attributes")]
	public RectTransform panelAttributes;
	public GameEngineShopItemPanelAttribute panelAttributePrefab;

	[Header("Lock")]
	public RectTransform panelLocked;
	public Text labelLockedText;

	public float buttonPurchaseFadeIfNotFundable = 0.5f;

	/// <summary>
	/// The countdown is cancelled before UpdateButtons so that SetExpire restarts it only if the
	/// item still expires. Calling this again, as the purchase callbacks do, therefore never stacks
	/// timers. The lock panel is hidden first, and EnablePurchaseButton may show it again if the
	/// item is locked.
	/// </summary>
	public override void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		base.SetStoreItem(storeItem_);
		
		if(panelLocked != null)
		{
			panelLocked.gameObject.SetActive(false);
		}

		CancelInvoke("UpdateExpireTime");
		UpdateButtons();

		CreateAttributes();
		UpdateAttributes();

		UpdateFocusable();
	}

	/// <summary>
	/// Refreshes the values of the rows made by CreateAttributes, and expects every child of
	/// panelAttributes to carry a GameEngineShopItemPanelAttribute. It returns early when there is
	/// no panel, no rows or no store item.
	/// </summary>
	void UpdateAttributes()
	{
		if (panelAttributes == null || panelAttributes.transform.childCount == 0 || storeItem == null) return;

		foreach(Transform t in panelAttributes.transform)
		{
			var panelAttributeScript = t.GetComponent<GameEngineShopItemPanelAttribute>();
			panelAttributeScript.UpdateValue();
		}
	}

	/// <summary>
	/// Replaces all rows with one row per attribute whose display flag is set, in definition order.
	/// A null attributes list leaves the panel empty. It reads storeItem, which SetStoreItem
	/// assigns through base before calling this.
	/// </summary>
	public void CreateAttributes()
	{
		if (panelAttributes == null) return;

		GameEngineMisc.DestroyChildGameObjects(panelAttributes, true, true);

		if(storeItem.itemDefinition.attributes != null)
		{
			foreach(var att in storeItem.itemDefinition.attributes)
			{
				if (att.display)
				{
					var panelAttributeObject = (GameObject)Instantiate(panelAttributePrefab.gameObject, panelAttributes.transform);
					var panelAttributeScript = panelAttributeObject.GetComponent<GameEngineShopItemPanelAttribute>();
					panelAttributeScript.SetAttribute(att, storeItem.itemDefinition);
				}
			}
		}
	}
	
	/// <summary>
	/// Order matters. The owned button is decided first, and the purchase button is only considered
	/// when the owned button stayed hidden. SetExpire runs after SetUses, so an active countdown
	/// overwrites a remaining-uses label on the shared consumable button.
	/// </summary>
	public virtual void UpdateButtons()
	{
		foreach(var button in buttons)
		{
			button.gameObject.SetActive(false);
		}

		EnableOwningButton();

		if(buttonOwn == null || !buttonOwn.gameObject.activeSelf)
		{
			EnablePurchaseButton();												
		}
		
		SetUses();
		SetExpire();
	    
	    // The purchase hint goes on the consumable button only when neither uses nor a countdown
	    // claimed it. For example, an item with no uses, no expiry and a hint text shows that
	    // text.
	    if(buttonConsumable != null && buttonConsumable.labelHint != null && !buttonConsumable.gameObject.activeSelf && !string.IsNullOrEmpty(storeItem.itemDefinition.purchaseHint))
	    {
			buttonConsumable.gameObject.SetActive(true);
			buttonConsumable.labelHint.text = storeItem.itemDefinition.purchaseHint;
		}
	}

	public void EnableOwningButton()
	{	
		// Shown only when the item can no longer be bought and the maximum is already owned. An
		// item blocked for any other reason leaves it hidden.
		if(storeItem.CanPurchaseItem() == false && storeItem.IsMaxiumumOwned() && buttonOwn != null)
		{
			buttonOwn.gameObject.SetActive(true);		
			buttonOwn.labelHint.text = "YOURS";
		}
	}

	/// <summary>
	/// Starts from a neutral state (full alpha, hint and price hidden) because the same button is
	/// reused across refreshes. Real-currency pricing wins over virtual currency when both apply.
	/// </summary>
	public void EnablePurchaseButton()
	{
		if(buttonPurchase.canvasGroup != null) buttonPurchase.canvasGroup.alpha = 1;
		if(buttonPurchase.labelHint != null) buttonPurchase.labelHint.gameObject.SetActive(false);
		if(buttonPurchase.price != null) buttonPurchase.price.gameObject.SetActive(false);
		
		if(storeItem.IsPurchasableWithRealCurrency() && buttonPurchase.price != null)
		{
			buttonPurchase.price.SetRealCurrencyForInApp(storeItem.itemDefinition.GetInAppItem());
			buttonPurchase.price.gameObject.SetActive(true);
		}
		else if(storeItem.IsPurchasableWithVirtualCurrency() && buttonPurchase.price != null)
		{
			buttonPurchase.price.SetVirtualCurrency(storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
			buttonPurchase.price.gameObject.SetActive(true);
		}
		
		if(buttonPurchase.price != null && buttonPurchase.price.gameObject.activeSelf)
		{
			// The count template is applied only when a price is showing. For example, a template
			// "#COUNT# COINS" with a purchasable count of 500 becomes "500 COINS".
			var label = storeItem.itemDefinition.consumablePurchaseCountTemplate;
			if(!string.IsNullOrEmpty(label))
			{
				label = label.Replace("#COUNT#", "" + storeItem.itemDefinition.GetPurchasableCount());
				buttonPurchase.labelHint.text = label;
    			buttonPurchase.labelHint.gameObject.SetActive(true);
			}
		}

		// A buyable item shows the button. Otherwise a locked item shows the lock panel and leaves
		// the button hidden, and otherwise an unfundable item shows the button faded to
		// buttonPurchaseFadeIfNotFundable (0.5 by default). Any other case keeps the button
		// hidden, as UpdateButtons left it.
		if(storeItem.CanPurchaseItem())
		{
			buttonPurchase.gameObject.SetActive(true);
		}
		else if(IsLocked()) // Is Locked
		{
			if(panelLocked != null) panelLocked.gameObject.SetActive(true);
		}
		else if(storeItem.IsFundable() == false)
		{
			if(buttonPurchase.canvasGroup != null) buttonPurchase.canvasGroup.alpha = buttonPurchaseFadeIfNotFundable;
			buttonPurchase.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// The default returns false, so the locked branch of EnablePurchaseButton runs only when an
	/// override returns true.
	/// </summary>
	public virtual bool IsLocked()
	{
		return false;
	}

	public void SetExpire()
	{
		// UpdateExpireTime runs at once so the label appears without waiting 0.5 s. The
		// CancelInvoke keeps a single repeating invoke even though this runs on every refresh.
		if(storeItem.itemDefinition.ExpiresInSeconds() > 0)
		{
			UpdateExpireTime();
			CancelInvoke("UpdateExpireTime");
			InvokeRepeating("UpdateExpireTime", 0.5f, 0.5f);
		}
	}
	
	public void SetUses()
	{
		// Does nothing when the consumable button or its label is missing. Otherwise it hides the
		// button and its price first, so the button stays hidden when no uses remain.
		if(buttonConsumable == null || buttonConsumable.labelHint == null) return;
		
		buttonConsumable.gameObject.SetActive(false);
	    buttonConsumable.price.gameObject.SetActive(false);
	    	    
	    if(storeItem.itemDefinition.RemainingUses() > 0)
	    {	    	
		    buttonConsumable.gameObject.SetActive(true);
		    
		    // An empty template falls back to the bare count. For example, "#COUNT# LEFT" with 3
		    // uses gives "3 LEFT", and an empty template gives "3".
		    var label = storeItem.itemDefinition.consumableCountTemplate;
			if(string.IsNullOrEmpty(label))
			{
				label = "#COUNT#";
			}
			
	    	label = label.Replace("#COUNT#", "" + storeItem.itemDefinition.RemainingUses());
    		
    		buttonConsumable.labelHint.text = label;
		    buttonConsumable.labelHint.gameObject.SetActive(true);
	    }
	}

	/// <summary>
	/// Runs on the repeating invoke, and each tick hides and reshows the consumable button with a
	/// freshly formatted countdown.
	/// </summary>
	public void UpdateExpireTime()
	{
		if(buttonConsumable == null || buttonConsumable.labelHint == null) return;
		
		buttonConsumable.gameObject.SetActive(false);

		var expireSeconds = storeItem.itemDefinition.ExpiresInSeconds();
	    if(expireSeconds > 0)
	    {
	    	TimeSpan t = TimeSpan.FromSeconds(expireSeconds);

	    	// For example, 200000 s is 2 days and 07:33:20, so it prints "2 Days, 07:33:20". 90061
	    	// s prints "1 Day, 01:01:01". Under a day, only hours, minutes and seconds show.
	    	if(t.Days > 1)
	    	{
				buttonConsumable.labelHint.text = "EXPIRES IN\n" + t.Days.ToString() + " Days, " + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
	    	}
	    	else if(t.Days == 1)
	    	{
				buttonConsumable.labelHint.text = "EXPIRES IN\n1 Day, " + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
	    	}
	    	else
	    	{
				buttonConsumable.labelHint.text = "EXPIRES IN\n" + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
	    	}
		    
		    buttonConsumable.labelHint.gameObject.SetActive(true);
	        buttonConsumable.gameObject.SetActive(true);

	        // A non-stackable item under a running expiry hides the owned button, which leaves the
	        // countdown as its only status.
	        if(storeItem.itemDefinition.isStackable == false && buttonOwn != null)
		    {
				buttonOwn.gameObject.SetActive(false);
		    }
        }
		else
		{
            // Once no seconds remain, the timer stops and the buttons are rebuilt. The nested
            // SetExpire does not restart the timer because ExpiresInSeconds is no longer positive.
            CancelInvoke("UpdateExpireTime");
			UpdateButtons();
		}
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void UpdateAllItems()
	{
		base.UpdateAllItems();
	}
	
	public void OnProductPurchaseSuccess(string productId)
	{
		// Only the node whose itemID matches the product hides the hosting menu's spinner; other
		// nodes ignore the event.
		if(productId == storeItem.itemDefinition.itemID)
		{
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
		}
	}
	
	public void OnProductPurchaseFailed(string productId)
	{
		// Uses the same id check as the success handler, so a failure also only clears the spinner
		// for the matching item.
		if(productId == storeItem.itemDefinition.itemID)
		{
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
		}
	}

	public virtual void OnPurchaseClicked()
    {
		// Clicks are ignored while the lock panel shows, when the maximum is owned, or while a
		// non-stackable item is still active through an expiry or remaining uses.
		if(panelLocked != null && panelLocked.gameObject.activeSelf) return;
		if(storeItem.IsMaxiumumOwned()) return;
		if(storeItem.itemDefinition.ExpiresInSeconds() > 0 && storeItem.itemDefinition.isStackable == false) return;
		if(storeItem.itemDefinition.RemainingUses() > 0 && storeItem.itemDefinition.isStackable == false) return;

		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		
		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowPurchasingSpinner("PROCESSING...");
		
		// On success the node is refreshed through SetStoreItem before the interface is told, so
		// it already shows the new state. On failure only insufficient funds is reported onward,
		// with this item's currency and price.
		GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(storeItem, 
		(GameEnginePurchaseItemResult result)=>
		{
			SetStoreItem(storeItem);
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
			shopInterface.ShopItemInterfaceOnItemPurchased(this);
		},
		(GameEnginePlayerAccountErrorPurchase error)=>
		{
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
			
			if (error.insufficientFunds)
            {
				shopInterface.ShopItemInterfaceOnInsufficientFunds(this, storeItem.prices.purchaseCurrencyID, storeItem.prices.purchasePrice);
            }
		});
	}
	
	/// <summary>
	/// Buys overrideStoreItem in place of this node's item and skips the click guards. The success
	/// path still refreshes the node with its own storeItem, and the funds error reports the
	/// override's currency and price.
	/// </summary>
	public override void PurchaseOverride(GameEngineStoreItem overrideStoreItem)
	{
		base.PurchaseOverride(overrideStoreItem);
			
		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowPurchasingSpinner();
		
		GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(overrideStoreItem, 
		(GameEnginePurchaseItemResult result)=>
		{
			SetStoreItem(storeItem);
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
			shopInterface.ShopItemInterfaceOnItemPurchased(this);
		},
		(GameEnginePlayerAccountErrorPurchase error)=>
		{
			shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
			
			if (error.insufficientFunds)
            {
				shopInterface.ShopItemInterfaceOnInsufficientFunds(this, overrideStoreItem.prices.purchaseCurrencyID, overrideStoreItem.prices.purchasePrice);
            }
		});
	}
	
}
