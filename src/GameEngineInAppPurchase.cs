/*
 * Registers the products listed in the build configuration with Unity IAP and buys them one at a
 * time. Awake starts initialisation, and OnInitialized stores the controller that every later call
 * needs. PurchaseProduct records the product id and callbacks of the purchase in progress.
 * ProcessPurchase queues the store's result in pendingProducts, and ProcessPendingPurchases passes
 * it to PlayerAccount for validation. A successful validation confirms the purchase with the
 * store, and Finish reports the result only if that product is the one in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP, for the products the build configuration lists. A paid
/// purchase stays pending with the store until the player account has validated it with the
/// server, so one made while offline is finished on a later login.
/// </summary>
public class GameEngineInAppPurchase : GameEngineSingleton<GameEngineInAppPurchase>, IStoreListener
{
	/// <summary>
	/// Null until OnInitialized runs; while null, GetProduct returns null and ShouldShowInApps is
	/// false.
	/// </summary>
	IStoreController controller;
	IExtensionProvider extensions;
	/// <summary>
	/// Purchases the store has reported but that are not yet confirmed with it; validatingProducts
	/// holds those awaiting a server answer, so a repeated ProcessPendingPurchases call does not
	/// send the same product twice.
	/// </summary>
	List<Product> pendingProducts = new List<Product>();
	List<Product> validatingProducts = new List<Product>();

	/// <summary>
	/// Only one purchase is tracked: a second PurchaseProduct replaces the first one's id and
	/// callbacks, so the first one's callbacks never run.
	/// </summary>
	string purchasingProductId;
	Action<GameEngineInAppPurchaseProductResult> onPurchased;
	Action<string> onPurchaseFailed;

	public void Awake()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (GameEngineInAppProductDefinition definition in ProductDefinitions())
		{
			builder.AddProduct(definition.identifier, definition.isConsumable ? ProductType.Consumable : ProductType.NonConsumable);
		}
		// Initialisation is asynchronous and ends in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	GameEngineInAppProductDefinition[] ProductDefinitions()
	{
		// A missing product list counts as empty, so the loops over it need no null check.
		return GameEngine.buildConfiguration.inAppProducts ?? new GameEngineInAppProductDefinition[0];
	}

	public bool ShouldShowInApps()
	{
		return GameEngine.buildConfiguration.inAppSupported && controller != null;
	}

	public GameEngineInAppProductDefinition GetProductDefinitionByIdentifier(string id)
	{
		foreach (GameEngineInAppProductDefinition definition in ProductDefinitions())
		{
			if (definition.identifier == id)
			{
				return definition;
			}
		}
		return null;
	}

	Product GetProduct(string id)
	{
		if (controller == null || id == null)
		{
			return null;
		}
		// Falls back to the store-specific id when no product has this id.
		return controller.products.WithID(id) ?? controller.products.WithStoreSpecificID(id);
	}

	public GameEngineInAppPurchaseProduct GetProductByIdentifier(string id)
	{
		Product product = GetProduct(id);
		if (product == null)
		{
			return null;
		}

		GameEngineInAppPurchaseProduct result = new GameEngineInAppPurchaseProduct();
		result.productIdentifier = product.definition.id;
		result.title = product.metadata.localizedTitle;
		result.price = product.metadata.localizedPrice.ToString();
		result.formattedPrice = product.metadata.localizedPriceString;
		result.isConsumable = product.definition.type == ProductType.Consumable;
		result.currencyCode = product.metadata.isoCurrencyCode;
		result.priceDecimal = product.metadata.localizedPrice;
		return result;
	}

	/// <summary>
	/// Buys the product; onPurchased comes once the server has validated and granted it, onFailed
	/// with the store's reason otherwise.
	/// </summary>
	public void PurchaseProduct(string productId, Action<GameEngineInAppPurchaseProductResult> onPurchased_, Action<string> onFailed_)
	{
		Product product = GetProduct(productId);
		if (product == null)
		{
			// Fails synchronously, with PurchasingUnavailable before initialisation and
			// ProductUnavailable for an unknown id.
			onFailed_(controller == null ? PurchaseFailureReason.PurchasingUnavailable.ToString() : PurchaseFailureReason.ProductUnavailable.ToString());
			return;
		}

		purchasingProductId = product.definition.id;
		onPurchased = onPurchased_;
		onPurchaseFailed = onFailed_;

		GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseRequest(product.definition.id);
		// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
		controller.InitiatePurchase(product);
	}

	public void RestorePurchases()
	{
		if (extensions == null)
		{
			return;
		}
		extensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result =>
		{
			// The restore result is only logged.
			Debug.Log("GameEngineInAppPurchase: restore finished " + result);
		});
	}

	/// <summary>
	/// Hands every paid, not yet validated purchase to the player account (only while logged in).
	/// </summary>
	public void ProcessPendingPurchases()
	{
		// Does nothing here, leaving the products in pendingProducts until a later call.
		if (controller == null || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			return;
		}

		// Loops over a copy, because a callback that runs synchronously removes items from
		// pendingProducts.
		foreach (Product product in pendingProducts.ToArray())
		{
			if (validatingProducts.Contains(product))
			{
				continue;
			}
			validatingProducts.Add(product);

			GameEngineInAppPurchaseProductResult purchase = new GameEngineInAppPurchaseProductResult(product);
			GameEngineSingleton<PlayerAccount>.Instance.ValidateInAppPurchase(purchase, () =>
			{
				validatingProducts.Remove(product);
				pendingProducts.Remove(product);
				// The store is told the purchase is done only after the server has accepted it.
				controller.ConfirmPendingPurchase(product);
				// Purchases left from an earlier session are confirmed without invoking any
				// callback.
				if (purchasingProductId == product.definition.id)
				{
					Finish(purchase, null);
				}
			}, reason =>
			{
				// On failure the product stays pending and unconfirmed, so the next call retries
				// it.
				validatingProducts.Remove(product);
				if (purchasingProductId == product.definition.id)
				{
					Finish(null, reason);
				}
			});
		}
	}

	void Finish(GameEngineInAppPurchaseProductResult purchase, string failure)
	{
		// The state is cleared before the callbacks run, so a callback that starts a new purchase
		// keeps its own state.
		Action<GameEngineInAppPurchaseProductResult> purchased = onPurchased;
		Action<string> failed = onPurchaseFailed;
		purchasingProductId = null;
		onPurchased = null;
		onPurchaseFailed = null;

		if (failure == null)
		{
			if (purchased != null)
			{
				purchased(purchase);
			}
		}
		else if (failed != null)
		{
			failed(failure);
		}
	}

	#region IStoreListener

	public void OnInitialized(IStoreController controller_, IExtensionProvider extensions_)
	{
		controller = controller_;
		extensions = extensions_;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("GameEngineInAppPurchase: initialisation failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseSuccess(new GameEngineInAppPurchaseProductResult(product), product.receipt);

		pendingProducts.Add(product);
		ProcessPendingPurchases();
		// Pending keeps the transaction open with the store until ConfirmPendingPurchase is
		// called.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		// Without a product, the purchase in progress is taken as the failed one.
		string productId = product != null ? product.definition.id : purchasingProductId;
		GameEngineSingleton<GameEngineAnalytics>.Instance.PurchaseFailed(productId, reason.ToString());

		if (productId == purchasingProductId)
		{
			Finish(null, reason.ToString());
		}
	}

	#endregion
}
