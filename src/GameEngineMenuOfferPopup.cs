/*
 * Shows one offer in a popup and carries out its action. ShowOffer fills the image and button
 * label, putting the store price where the template has #PRICE#, copies panel layout and colors
 * from the offer, and starts a half-second countdown in UpdateTime that closes the popup on
 * expiry. OnActionClicked runs a chain of cloud script calls: for offers with an in-app item it
 * requests, buys and validates the purchase, and for link offers it checks completion and either
 * opens the link or redeems the offer. Each outcome closes the popup through the manager's
 * PopMenu, and success then pushes the reward popup; WriteOfferEvent logs the steps.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;
using PlayFab.EconomyModels;

public class GameEngineMenuOfferPopup : Menu
{
	public Text labelButton;
	public Text labelTime;
	public Image imageOffer;
	public RectTransform panelTime;
	public RectTransform panelButton;
	
	public GameEngineOfferItem offerItem;
	
	/// <summary>
	/// Set once the action button is pressed so the countdown cannot close the popup during a
	/// purchase; ShowOffer clears it.
	/// </summary>
	private bool purchaseInProgress = false;
	
	public Button buttonPrev, buttonNext;
	
	
	public void ShowOffer(GameEngineOfferItem offerItem_, bool requestedFromOfferButton)
	{
		// Stays null when the offer has no key item or the store has no product for it, and the
		// #PRICE# placeholder is then left in the label.
		string price = null;
		string buttonText = "GET";
		
		purchaseInProgress = false;
		
		offerItem = offerItem_;
		
		Dictionary<string, object> dict = new Dictionary<string, object>();
		GameEngineMenuManager.AddMenuLocationData(dict);
		dict.Add("RequestedFromOfferButton", requestedFromOfferButton);
		
		offerItem.OnOfferShow(dict);
		
		imageOffer.sprite = offerItem.spriteImage;

		if (requestedFromOfferButton)
		{
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:PopupFromButton:" + offerItem.itemID);
		} else {
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:PopupAutomatically:" + offerItem.itemID);
		}

		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:Popup:" + offerItem.itemID);


		if (!string.IsNullOrEmpty(offerItem._catalogItem.Container.KeyItemId))
		{
			GameEngineInAppPurchaseProduct product_ = GameEngineSingleton<GameEngineInAppPurchase>.Instance.GetProductByIdentifier(offerItem._catalogItem.Container.KeyItemId);
			if (product_ != null)
			{
				price = product_.formattedPrice;
			}
		}
		
		buttonText = offerItem.stringButtonTemplate;
		if (price != null)
		{
			buttonText = buttonText.Replace("#PRICE#", price);
		}
		
		labelButton.text = buttonText;
				
		// Placement and colors of the time and button panels are taken from the offer, not from
		// the popup itself.
		panelTime.anchorMin = offerItem.rectTime.anchorMin;
		panelTime.anchorMax = offerItem.rectTime.anchorMax;
		panelTime.pivot = offerItem.rectTime.pivot;			
		panelTime.anchoredPosition = offerItem.rectTime.position;
		panelTime.GetComponent<Image>().color = offerItem.rectTime.colorBackground;
		labelTime.color = offerItem.rectTime.colorText;
		
		panelButton.anchorMin = offerItem.rectButton.anchorMin;
		panelButton.anchorMax = offerItem.rectButton.anchorMax;
		panelButton.pivot = offerItem.rectButton.pivot;			
		panelButton.anchoredPosition = offerItem.rectButton.position;
		panelButton.GetComponent<Image>().color = offerItem.rectButton.colorBackground;
		labelButton.color = offerItem.rectButton.colorText;
		
		
		labelTime.gameObject.SetActive(true);
		// A timer left by the offer shown before is stopped first.
		CancelInvoke("UpdateTime");
		if (offerItem.Expires())
		{
			panelTime.gameObject.SetActive(true);
					
			// UpdateTime is also called directly so the label is filled within this call.
			InvokeRepeating("UpdateTime", 0f, 0.5f);	
			UpdateTime();
		}
		else
		{
			panelTime.gameObject.SetActive(false);
		}
		
		// Rebuilt now so panel sizes match the new text and anchors.
		LayoutRebuilder.ForceRebuildLayoutImmediate(panelButton);
		LayoutRebuilder.ForceRebuildLayoutImmediate(panelTime);
		
		int countOffers = GameEngineSingleton<PlayerAccount>.Instance.GetCountOffers();
		
		// Browsing buttons appear only when the player has more than one offer.
		buttonPrev.gameObject.SetActive(countOffers > 1);
		buttonNext.gameObject.SetActive(countOffers > 1);
	}
	
	
	public void UpdateTime()
	{
		if (offerItem.hideTimer)
		{
			labelTime.gameObject.SetActive(false);
		}
		else
		{
			labelTime.gameObject.SetActive(true);
		}
		
		string label_;
		// ExpireTimeLeft returns false on expiry. The popup closes then only when no purchase is
		// running; during a purchase the label keeps using the time template.
		if (!offerItem.ExpireTimeLeft(out label_) && !purchaseInProgress)
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click();
			
			menuManager.PopMenu();

			labelTime.text = "EXPIRED";
		}
		else
		{
			labelTime.text = offerItem.stringTimeTemplate.Replace("#TIME#", label_);
		}
	}
				
	public override void OnMenuOpen()
	{
		base.OnMenuOpen();
	}
	
	public override void OnMenuOpened()
	{		
		base.OnMenuOpened();
	}
	
	public override void UpdateAutoplay() 
	{
		base.UpdateAutoplay();
		
		// Integer Random.Range excludes 100, so values 0 to 4 out of 0 to 99 give a five percent
		// chance per call to dismiss the popup.
		if (Random.Range(0,100) < 5) 
		{
			OnBackClicked();
		}
	}
	
	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
	}
	
	public override void OnMenuClose()
	{
		// Stops the countdown so it does not keep running after the popup closes.
		CancelInvoke("UpdateTime");
		
		base.OnMenuClose();
	}
	
	public void OnBackClicked()
	{	
		// Reports the offer as ignored and pops with notifications, unlike the action paths, which
		// pop with ignoreNotify.
		offerItem.OnOfferIgnored();
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
				
		menuManager.PopMenu();
	}
	
	/// <summary>
	/// Both events read offerItem.unlockInAppItem, so it must be set. Example: analytics Purchased,
	/// offer A, in-app B gives Offer:Purchased:A_B, valued at B's purchase price. The player event
	/// gets ItemID, InApp, the extra entries as strings, then the location keys; a repeated key
	/// makes Dictionary.Add throw.
	/// </summary>
	public void WriteOfferEvent(string analytics, string playfabEvent, Dictionary<string, object> additionalEntries = null)
	{
		if (analytics != null)
		{
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:" + analytics + ":" + offerItem.itemID + "_" + offerItem.unlockInAppItem.itemID, (float)offerItem.unlockInAppItem.catalogPrices.purchasePrice);
		} 

		if (playfabEvent != null)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{ "ItemID", offerItem.itemID },
				{ "InApp", offerItem.unlockInAppItem.itemID }
			};

			if (additionalEntries != null)
			{
				foreach (string key_ in additionalEntries.Keys)
				{
					dictionary.Add(key_, additionalEntries[key_].ToString());
				}
			}

			GameEngineMenuManager.AddMenuLocationData(dictionary);

			GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent(playfabEvent, dictionary);	
		}
	}
	
	public void OnActionClicked()
	{
		// Set first so a countdown tick during the calls below cannot close the popup.
		purchaseInProgress = true;
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		// An offer no longer eligible just closes, without notifications.
		if (!offerItem.IsEgliable())
		{
			menuManager.PopMenu(true);
			return;
		}

		// In-app offers: PurchaseOffer cloud script, then the store purchase, then PurchasedOffer
		// to validate; each failing step logs its event and closes the popup.
		if (offerItem.unlockInAppItem != null)
		{
			ShowSpinner();
			WriteOfferEvent("PurchaseRequest", "player_offer_purchasing");

			GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(
				"PurchaseOffer", 
				new Dictionary<string, object> {
				{ "ItemId", offerItem.itemID },
				{ "InAppItem", offerItem.unlockInAppItem.itemID }
				}, 
				(purchaseRequestResult, purchaseRequestResultArguments) => 
				{
					GameEngineSingleton<PlayerAccount>.Instance.PurchaseItem(offerItem.unlockInAppItem, (GameEnginePurchaseItemResult result) =>
					{
						WriteOfferEvent("Purchased", "player_offer_validating");
						
						panelSpinner.labelText.text = "VALIDATING PURCHASE...";
						
						GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("PurchasedOffer", 
							new Dictionary<string, object> {
							{ "ItemId", offerItem.itemID }
							},
							(resultPurchasedOffer, resultArguments) => 
							{
								HideSpinner();
						
								// This popup is popped first, so the reward popup below is pushed
								// over the menu that was beneath it.
								menuManager.PopMenu(true);
								
								// A missing Result counts as success; a present one is parsed from
								// its string form.
								if (resultArguments.ContainsKey("Result") && !bool.Parse(resultArguments["Result"].ToString()))
								{	
									WriteOfferEvent("RedeemFailed", "player_offer_validate_failed");
								}
								else
								{
									WriteOfferEvent("Redeemed", "player_offer_validate_success");
								
									menuManager.PushMenu(menuManager.menuRewardPopup);
									menuManager.menuRewardPopup.labelTitle.text = "YOU GOT NEW STUFF!";
									menuManager.menuRewardPopup.ShowPurchasedItem(offerItem);
						
									GameEngineSingleton<PlayerAccount>.Instance.SpinUpdateConfigurations(() => {}, (GameEnginePlayerAccountErrorExecuteCloudScript error) => {});
								}
							
							},
							(GameEnginePlayerAccountErrorExecuteCloudScript error) => 
							{
								WriteOfferEvent("RedeemFailed", "player_offer_validate_failed");
							
								HideSpinner();
								menuManager.PopMenu(true);
							}
						);
					},
					(GameEnginePlayerAccountErrorPurchase error) => 
					{	
						// Extra entries are sent only when the error carries a message.
						Dictionary<string, object> dictionary = null;
						
						if (error != null && !string.IsNullOrEmpty(error.errorMessage))
						{
							string echo = error.errorMessage;
														
							dictionary = new Dictionary<string, object>{{"ErrorMessage", echo}};
							
							if (offerItem != null && offerItem.unlockInAppItem != null)
							{
								
								dictionary.Add("UnlockInAppItem", offerItem.unlockInAppItem);
								
							} else {
								dictionary.Add("UnlockInAppItem", "None");
							}
						}
						
						WriteOfferEvent("PurchaseFailed", "player_offer_purchasing_failed", dictionary);
							
						menuManager.PopMenu(true);
						HideSpinner();
					});
				},
				(GameEnginePlayerAccountErrorExecuteCloudScript errorRequest) => 
				{
					WriteOfferEvent("PurchaseRequestFailed", "player_offer_purchase_request_failed");
							
					HideSpinner();
					menuManager.PopMenu(true);
				}
			);
		}
		else if (!string.IsNullOrEmpty(offerItem.actionURL))
		{
			
			// Link offers: the server reports whether the offer was completed; if not, the
			// affiliate link opens and the popup closes, and if so, PerformOffer redeems it.
			ShowSpinner();

			Debug.Log("IsOfferCompleted");

			GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript(
				"IsOfferCompleted", 
				new Dictionary<string, object> {
				{ "ItemId", offerItem.itemID }
				}, 
				(resultCompleted, resultArgumentsCompleted) => 
				{
					bool isCompleted_ = false;
					
					if (resultArgumentsCompleted != null && resultArgumentsCompleted.ContainsKey("Completed"))
					{
						// Cast directly, so Completed must arrive as a boolean; a missing key
						// counts as not completed.
						isCompleted_ = (bool)resultArgumentsCompleted["Completed"];
					}
					
					if (!isCompleted_)
					{
						Debug.Log("IsOfferCompleted: false");

						Application.OpenURL(GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink(offerItem.actionURL));
		
						HideSpinner();
						menuManager.PopMenu(true);
					}
					else
					{
						Debug.Log("IsOfferCompleted: true");
						Debug.Log("PerformOffer");

						GameEngineSingleton<PlayerAccount>.Instance.ExecuteCloudScript("PerformOffer", 
							new Dictionary<string, object> {
							{ "ItemId", offerItem.itemID }
							},
							(result, resultArguments) => 
							{
								bool ret_ = true;
								
								// A missing Result counts as success here too.
								if (resultArguments != null && resultArguments.ContainsKey("Result"))
								{
									ret_ = (bool)resultArguments["Result"];
								}
								
								Debug.Log("PerformOffer: " + ret_);
								//sucess
								if (ret_)
								{
									GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:Redeemed:" + offerItem.itemID);
							
									HideSpinner();
						
									menuManager.PopMenu(true);
				
									// Unlike the in-app path, the reward popup title is not set
									// here, so it keeps whatever text it had.
									menuManager.PushMenu(menuManager.menuRewardPopup);
							
									menuManager.menuRewardPopup.ShowPurchasedItem(offerItem);
						
									GameEngineSingleton<PlayerAccount>.Instance.SpinUpdateConfigurations(() => {}, (GameEnginePlayerAccountErrorExecuteCloudScript error) => {});

								}
								else
								{
									HideSpinner();
						
									menuManager.PopMenu(true);
									GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:RedeemFailed:" + offerItem.itemID);
								}
								
							},
							(GameEnginePlayerAccountErrorExecuteCloudScript error) => 
							{
								GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Offer:RedeemFailed:" + offerItem.itemID);					
								
								Debug.Log("PerformOffer: error");
								HideSpinner();
								menuManager.PopMenu(true);
							}
						);
					}
				},
				(GameEnginePlayerAccountErrorExecuteCloudScript error) => 
				{
					Debug.Log("IsOfferCompleted: error");
					HideSpinner();
					menuManager.PopMenu(true);

				}
			);
				
		}
		else
		{
			// Offers with neither an in-app item nor a link just close.
			menuManager.PopMenu(true);
		}
	}
	
	//go though all offers of the player
	public void OnNextOfferClicked()
	{		
		// Null means there is nothing to browse to. Getting the same offer back, as with a single
		// offer, plays the click but redraws nothing. A new offer is shown as requested from the
		// button, so analytics counts it as a button popup.
		GameEngineOfferItem offerItem_ = GameEngineSingleton<PlayerAccount>.Instance.GetNextOffer(offerItem);
		if (offerItem_ == null)
		{
			return;
		}
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
				
		if (offerItem_ != offerItem)
		{
			ShowOffer(offerItem_, true);
		}
	}
	
	public void OnPrevOfferClicked()
	{		
		// Same as OnNextOfferClicked, stepping the other way through the player's offers.
		GameEngineOfferItem offerItem_ = GameEngineSingleton<PlayerAccount>.Instance.GetPrevOffer(offerItem);
		if (offerItem_ == null)
		{
			return;
		}
		
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
				
		if (offerItem_ != offerItem)
		{
			ShowOffer(offerItem_, true);
		}
	}
}
