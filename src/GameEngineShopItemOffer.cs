/*
 * Configures one shop offer tile whose reward comes from an action such as watching a video,
 * following a social page, rating the app, using an offerwall, linking Facebook or collecting a
 * timed recharge, rather than from a paid purchase. SetStoreItem decides visibility and which
 * single purpose button to show from the item's type, the build configuration and the device.
 * Clicks reach OnButtonClicked, which dispatches to the handler for whichever button is active.
 * Most handlers show a spinner and ask PlayerAccount to grant the item, and OnGranted or
 * OnGrantError then hide the spinner, with only success reported to the shop interface.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;

public class GameEngineShopItemOffer : GameEngineShopItem
{
	
	[Header("Purchase Button")]
	public GameEngineShopItemPurchasableButton buttonVideo;
	public GameEngineShopItemPurchasableButton buttonLikeFacebook;
	public GameEngineShopItemPurchasableButton buttonTwitter;
	public GameEngineShopItemPurchasableButton buttonRate;
	public GameEngineShopItemPurchasableButton buttonOfferwall;
	public GameEngineShopItemPurchasableButton buttonLinkFacebook;
	public GameEngineShopItemPurchasableButton buttonGrantable;
	/// <summary>
	/// Every entry is hidden at the start of SetStoreItem, and the named button fields above are
	/// then shown one at a time by item type.
	/// </summary>
	public GameEngineShopItemPurchasableButton[] buttons;
	
	/// <summary>
	/// Shows the bundled virtual currency reward; it is hidden when the item bundles none.
	/// </summary>
	public GameEnginePlayerAccountCurrencyLabelRepresentation price;

	#region Interface Functions

	/// <summary>
	/// Visibility is set by successive SetActive calls, so a later check overrides an earlier one.
	/// For example, an item that fails IsAvailable is hidden, but a RechargeGrantable item is
	/// forced visible again afterwards.
	/// </summary>
	public override void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		base.SetStoreItem(storeItem_);
		
		if(!storeItem.itemDefinition.configurationReceived)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.gameObject.SetActive(true);
		}
		
		switch(storeItem.itemDefinition.itemType)
		{
			case GameEngineItemDefinition.ItemType.FacebookLike:
			case GameEngineItemDefinition.ItemType.TwitterLike:
				if(!GameEngine.buildConfiguration.isWebBrowserSupported) {
					this.gameObject.SetActive(false);
				}
				break;
			case GameEngineItemDefinition.ItemType.VideoWatch:
			case GameEngineItemDefinition.ItemType.RateApp:
				// Video and rating offers are hidden on Android TV devices.
				if(GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) {
					this.gameObject.SetActive(false);
				}
				
				break;
		}
		
		foreach(var button in buttons)
		{
			button.gameObject.SetActive(false);
		}
		
		if(!storeItem.itemDefinition.IsAvailable())
		{
			this.gameObject.SetActive(false);
		}

		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.OfferWall) {
			if(GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) {
				this.gameObject.SetActive(false);
			} else {
				buttonOfferwall.gameObject.SetActive(true);
			}
		}

		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.VideoWatch)
		{
			buttonVideo.gameObject.SetActive(true);
		}
		
		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.FacebookLike)
		{
			buttonLikeFacebook.gameObject.SetActive(true);
		}
		
		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.FacebookAccount)
		{
			if(!GameEngine.buildConfiguration.isFacebookSDKSupported) {
				this.gameObject.SetActive(false);
			} else {
				if(PlayerAccount.Instance.IsUserLoggedIn() && PlayerAccount.Instance.userProfile.IsFacebookAccount()){ 
					buttonLinkFacebook.labelHint.text = "GET";
				} else { 
					buttonLinkFacebook.labelHint.text = "LOGIN";
				}

				buttonLinkFacebook.gameObject.SetActive(true);
			}
		}
		
		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.TwitterLike)
		{
			buttonTwitter.gameObject.SetActive(true);
		}

		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.RateApp)
		{
			buttonRate.gameObject.SetActive(true);
		}

		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.RechargeGrantable)
		{
			this.gameObject.SetActive(true);
			buttonGrantable.gameObject.SetActive(true);
			UpdateRechargeGrantable();

			// The countdown label is refreshed every half second from the item's
			// availableInSeconds.
			InvokeRepeating("UpdateRechargeTime", 0.5f, 0.5f);
		}

		if(storeItem.itemDefinition.bundledVirtualCurrencies == null || storeItem.itemDefinition.bundledVirtualCurrencies.Count == 0)
		{
			price.gameObject.SetActive(false);
		}
		else
		{
			price.gameObject.SetActive(true);
			price.SetVirtualCurrency(storeItem.itemDefinition.bundledVirtualCurrencies);
		}
		
		// Runs after SetVirtualCurrency, so the offerwall always shows the fixed upper bound text
		// instead of the bundled amount; "N0" formats 100000 with the current culture's group
		// separators, such as 100,000.
		if(storeItem.itemDefinition.itemType == GameEngineItemDefinition.ItemType.OfferWall)
		{
			price.labelValue.text = "up to " + 100000.ToString("N0");
		}

		// Runs last so focus reflects the final visibility of the tile and its buttons.
		UpdateFocusable();
	}
	
	/// <summary>
	/// Success callback for GrantItem: hides the spinner and reports the item as obtained to the
	/// shop interface.
	/// </summary>
	public void OnGranted(GameEnginePlayerAccountGrantItemResult result)
	{
		shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
		ShowPurchase();
	}
	
	/// <summary>
	/// On failure the spinner is hidden but nothing is reported to the shop interface.
	/// </summary>
	public void OnGrantError(GameEnginePlayerAccountError error)
	{
		shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
	}

	#endregion
	#region Recharge Grantable

	/// <summary>
	/// Maps availableInSeconds to the label: -1 means not available, 0 means ready to collect, and
	/// any other value is a countdown. For example, 3725 seconds gives 1 hour, 2 minutes and 5
	/// seconds, shown as "NEXT IN\n01:02:05".
	/// </summary>
	public virtual void UpdateRechargeGrantable()
	{
		int time = storeItem.itemDefinition.availableInSeconds;

		if(time == -1)
		{
			buttonGrantable.labelHint.text = "NOT AVAILABLE";
		} else if(time == 0) {
			buttonGrantable.labelHint.text = "COLLECT";
		} else {
			var t = TimeSpan.FromSeconds(time);
			buttonGrantable.labelHint.text = "NEXT IN\n" + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
		}
	}

	/// <summary>
	/// Target of the InvokeRepeating call in SetStoreItem, which looks it up by this method name.
	/// </summary>
	public virtual void UpdateRechargeTime()
	{
		UpdateRechargeGrantable();
	}

	/// <summary>
	/// Only acts when the recharge is ready (availableInSeconds is 0), so clicks during the
	/// countdown just play the click sound.
	/// </summary>
	public virtual void OnGrantableItem()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		if(storeItem.itemDefinition.availableInSeconds == 0)
		{
			shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowPurchasingSpinner(null);

			// Both the success and the error callback refresh all items, so the countdown and
			// availability come from the updated item state.
			PlayerAccount.Instance.PurchaseItem(storeItem, (GameEnginePurchaseItemResult result) =>
			{
				GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
				UpdateAllItems();
				shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
				ShowPurchase();
				
			}, (GameEnginePlayerAccountErrorPurchase error) =>
		   {
				shopInterface.ShopItemInterfaceGetShopHostingMenu().HideSpinner();
				UpdateAllItems();
		   });
		}
	}
	
	#endregion
	#region Purchase Button
	
	public virtual void OnWatchVideo()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		// OnVideoWatched is passed as the reward callback, so the grant request is made only from
		// that callback.
		GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(OnVideoWatched);
	}
	
	public virtual void OnVideoWatched()
	{
		GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);

		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
		
		PlayerAccount.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
	}
	
	public virtual void OnOfferwall(){
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<GameEngineAds>.Instance.ShowOfferwall(OnOfferwallComplete);
		// Calls WillHideOfferwall on the ads singleton by name, three seconds after the offerwall
		// is shown.
		GameEngineSingleton<GameEngineAds>.Instance.Invoke("WillHideOfferwall", 3f);
	}

	/// <summary>
	/// Forwards the offerwall's reported currency and amount to the "OfferwallCompleted" cloud
	/// script. Both result callbacks are empty, so this class does not react to the script's
	/// outcome.
	/// </summary>
	public virtual void OnOfferwallComplete(string currencyID, string currencyName, int amount)
	{
		Debug.Log("OnOfferwallComplete " + currencyID + "," + currencyName + "," + amount);
		PlayerAccount.Instance.ExecuteCloudScript("OfferwallCompleted", new Dictionary<string, object>(){
			{"CurrencyName", currencyName},
			{"CurrencyID", currencyID},
			{"Amount", amount},
		}, (GameEnginePlayerAccountExecuteCloudScriptResult result, Dictionary<string, object> resultArguments) => {

		}, (GameEnginePlayerAccountErrorExecuteCloudScript error) => {

		});
	}

	/// <summary>
	/// The grant is requested before the external page is opened, so granting does not depend on
	/// what the player does on that page.
	/// </summary>
	public virtual void OnFacebookLike()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
		
		PlayerAccount.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
		
		Application.OpenURL("https://www.facebook.com/Zendator");
		Invoke("UpdateAllItems", 3f); //Wait  3 seconds, so when we back to application, we return updated information
	}
	
	public virtual void OnTwitterLike()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
		
		PlayerAccount.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
		
		Application.OpenURL("https://www.twitter.com/zendator");
		Invoke("UpdateAllItems", 3f); //Wait  3 seconds, so when we back to application, we return updated information
	}

	public virtual void OnRateApp()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
		shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
		
		PlayerAccount.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
		
		GameEngine.Instance.AskToRateApp(true);
		Invoke("UpdateAllItems", 3f); //Wait  3 seconds, so when we back to application, we return updated information
	}
	
	/// <summary>
	/// With a logged-in Facebook account the reward is granted straight away. Otherwise the login
	/// menu is pushed, with one callback starting Facebook login on it and the last refreshing all
	/// items.
	/// </summary>
	public void OnFacebookLink()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		if(PlayerAccount.Instance.IsUserLoggedIn() && PlayerAccount.Instance.userProfile.IsFacebookAccount()) {
			GameEngineSingleton<GameEngineAnalytics>.Instance.AddVirtualCurrency(storeItem.itemDefinition);
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			shopInterface.ShopItemInterfaceGetShopHostingMenu().ShowSpinner();
			PlayerAccount.Instance.GrantItem(storeItem.itemDefinition, OnGranted, OnGrantError);
			UpdateAllItems();
		} else {
			GameEngineMenuManager.menuManager.PushMenu(GameEngineMenuManager.menuManager.menuLoginZendator, null, () => {
				GameEngineMenuManager.menuManager.menuLoginZendator.OnLoginFacebook();
			}, null, () => {
				UpdateAllItems();
			});
		}
	}

	/// <summary>
	/// Dispatches in a fixed priority order, checking the buttons' activeSelf. The recharge button
	/// is handled only when its countdown has reached zero.
	/// </summary>
	public void OnButtonClicked()
	{
		if(buttonVideo.gameObject.activeSelf)
		{
			OnWatchVideo();
		} else if(buttonOfferwall.gameObject.activeSelf) {
			OnOfferwall();
		} else if(buttonLikeFacebook.gameObject.activeSelf) {
			OnFacebookLike();
		} else if(buttonTwitter.gameObject.activeSelf) {
			OnTwitterLike();
		} else if(buttonRate.gameObject.activeSelf) {
			OnRateApp();
		} else if(buttonLinkFacebook.gameObject.activeSelf) {
			OnFacebookLink();
		} else if(buttonGrantable.gameObject.activeSelf && storeItem.itemDefinition.availableInSeconds == 0) {
			OnGrantableItem();
		}
	}
	
	/// <summary>
	/// Notifies the hosting shop interface that this item was obtained.
	/// </summary>
	public void ShowPurchase()
	{
		shopInterface.ShopItemInterfaceOnItemPurchased(this);
	}

	#endregion
}
