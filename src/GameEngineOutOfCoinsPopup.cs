/*
 * Offers to sell the missing cash or coins when the player cannot afford something. Show picks the
 * currency's store and scans its real-money items that bundle that currency. It fills one widget
 * with the cheapest bundle that covers the shortfall and another with the largest bundle. It then
 * registers itself as both widgets' shop interface. A completed purchase replaces this popup with
 * the reward popup, and the free-coins button hands control to the caller's onShowShop callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameEngineOutOfCoinsPopup : Menu, GameEngineShopItemInterface
{
	public Text labelTitle;
	public Text labelHeader;
	public Text labelDescription;
	public GameEngineRewardPopupNodeCurrency prefabRewardsNodeCurrency;

	public RectTransform panelJust;
	public RectTransform panelBest;

	public ShopItemPurchasableCurrency itemJust;
	public ShopItemPurchasableCurrency itemBest;

	/// <summary>
	/// Currency code passed to Show; "CA" selects the cash texts and the "Cash" store, and any
	/// other code the coin ones.
	/// </summary>
	public string currency;

	/// <summary>
	/// Callback from Show, run after the popup is popped when free coins are asked for.
	/// </summary>
	Action onShowShop;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// amount is the shortfall. The header shows it with group separators ("N0"), so 12500 reads as
	/// "12,500" under an English culture.
	/// </summary>
	public void Show(string _currency, int amount, Action _onShowShop)
	{
		onShowShop = _onShowShop;
		currency = _currency;

		// These locals hide the widget fields of the same names. The fields are reached through
		// this. at the end of the method.
		GameEngineStoreItem itemJust = null;
		GameEngineStoreItem itemBest = null;

		GameEngineStore store = null;


		if (currency == "CA") {
			labelTitle.text = "OUT OF CASH";
			labelHeader.text = "YOU NEED " + amount.ToString ("N0") + " MORE CASH";
			store = GameEngineSingleton<PlayerAccount>.Instance.GetStore ("Cash");
		} else {
			labelTitle.text = "OUT OF COINS";
			labelHeader.text = "YOU NEED " + amount.ToString ("N0") + " MORE COINS";
			store = GameEngineSingleton<PlayerAccount>.Instance.GetStore ("Coins");
		}


		// Works on a copy of the store's item list, so the store's own list is only read.
		List<GameEngineStoreItem> items = new List<GameEngineStoreItem>();


		foreach (GameEngineStoreItem _item in store.storeItems) 
		{
			items.Add (_item);
		}
			
		// Only visible, filter-enabled items with a node prefab, a real-money price and a positive
		// amount of this currency count.
		foreach (GameEngineStoreItem _item in items)
		{
			if (_item.itemDefinition.prefabNodeItem == null) {
				continue;
			}

			if (_item.itemDefinition.DisabledByFilterRules()) {
				continue;
			}

			if (_item.visible == false) {
				continue;
			}

			if (_item.IsPurchasableWithRealCurrency () == false) {
				continue;
			}
				
			if (_item.itemDefinition.bundledVirtualCurrencies.Count <= 0) {
				continue;
			}
			int _value = (int)_item.itemDefinition.bundledVirtualCurrencies[currency];
			if(_value <= 0) {
				continue;
			}
			// The first eligible item seeds both choices. itemJust keeps it when no bundle covers
			// the amount.
			if (itemJust == null) {
				itemJust = _item;
			}

			if (itemBest == null) {
				itemBest = _item;
			}

			if((int)_item.itemDefinition.bundledVirtualCurrencies[currency] > (int)itemBest.itemDefinition.bundledVirtualCurrencies[currency]) {
				itemBest = _item;
			}

			// itemJust becomes the smallest bundle that covers the amount. With amount 500 and
			// bundles 100, 1000, 600 and 5000 in that order, it goes 100, then 1000, then 600, and
			// stays 600. itemBest ends at 5000.
			if((int)_item.itemDefinition.bundledVirtualCurrencies[currency] >= amount) {
				int justValue = (int)itemJust.itemDefinition.bundledVirtualCurrencies[currency];
				if(justValue < amount || (int)_item.itemDefinition.bundledVirtualCurrencies[currency] < justValue) {
					itemJust = _item;
				}
			}
		}


		// When one bundle is both the cheapest cover and the largest, only the "just" panel is
		// shown.
		if (itemJust == itemBest) {
			panelBest.gameObject.SetActive (false);
			panelJust.gameObject.SetActive (true);
		} else {
			panelJust.gameObject.SetActive (true);
			panelBest.gameObject.SetActive (true);
		}

		this.itemJust.SetStoreItem (itemJust);
		this.itemBest.SetStoreItem (itemBest);

		this.itemJust.shopInterface = this;
		this.itemBest.shopInterface = this;
	}



	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		// Empties title and description as the menu opens; Show writes the title and header texts.
		labelTitle.text = string.Empty;
		labelDescription.text = string.Empty;
	
	}

	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
	}

	public override void OnMenuOpened()
	{
		base.OnMenuOpened();
	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}



	/// <summary>
	/// The popup is popped before the callback runs, so anything the callback pushes sits on the
	/// menu below.
	/// </summary>
	public void OnFreeCoinsClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		this.menuManager.PopMenu (false);
		if (onShowShop != null) {
			onShowShop ();
		}
	}


	public void OnBackClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		this.menuManager.PopMenu (false);
	}




	public void OnItemClicked(ShopItemPurchasable item)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
	}



	/// <summary>
	/// Swaps this popup for the reward popup. Its texts follow the bought item's category: "Coins"
	/// and "Cash" get balance texts, and anything else gets a generic text.
	/// </summary>
	public void ShopItemInterfaceOnItemPurchased (GameEngineShopItem item)
	{
		this.menuManager.PopMenu (false);
		this.menuManager.PushMenu (this.menuManager.menuRewardPopup, null, null, null, null);




		switch (item.storeItem.itemDefinition.itemCategory) {
		case "Coins":
			this.menuManager.menuRewardPopup.labelTitle.text = "BALANCE PIMPED!";
			this.menuManager.menuRewardPopup.labelDescription.text = "You should have enough coins now";
			break;
		case "Cash":
			this.menuManager.menuRewardPopup.labelTitle.text = "BALANCE PIMPED!";
			this.menuManager.menuRewardPopup.labelDescription.text = "You should have enough cash now";
			break;
		default:
			this.menuManager.menuRewardPopup.labelTitle.text = "YOU GOT IT";
			this.menuManager.menuRewardPopup.labelDescription.text = "Let's rock the next games!";
			break;

		}


		// Turns the reward popup's animation off before showing the bought item.
		this.menuManager.menuRewardPopup.enableAnimation = false;
		this.menuManager.menuRewardPopup.ShowPurchasedItem (item.storeItem.itemDefinition);
	}

	public void ShopItemInterfaceOnInsufficientFunds (GameEngineShopItem item, string currency, int amount)
	{
	}


	/// <summary>
	/// The popup itself hosts the shop item widgets it set up in Show.
	/// </summary>
	public Menu ShopItemInterfaceGetShopHostingMenu()
	{
		return this;
	}

}
