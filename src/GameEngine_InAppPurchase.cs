/*
 * Defines plain data holders for in-app purchases: a product summary with display and decimal
 * price, a serializable editor definition per product, and a purchase result wrapper. Each result
 * constructor looks up its product definition through the GameEngineInAppPurchase singleton by
 * product id, so that singleton must exist before any result is built.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

#region Result Classes

/// Contains a subset of relevant UnityEngine.Purchasing.Product Data. Adds price decimal for Analytics
public class GameEngineInAppPurchaseProduct
{
    public string productIdentifier;
    public string title;
    public string price;
    public string formattedPrice;
    public bool isConsumable = false;
    public string currencyCode;
    public decimal priceDecimal;
}

// Editor definition of Products.
[System.Serializable]
public class GameEngineInAppProductDefinition
{
    public string identifier;
    public string productTypeTag;
    public bool isConsumable = false;
    public bool disablesAds = false;
}

// Container including the InAppProduct and Outcome of Purchase
public class GameEngineInAppPurchaseProductResult
{
    public Product product;
    public string productId;
    public GameEngineInAppProductDefinition productDefinition;
    public string error;

    public GameEngineInAppPurchaseProductResult(Product _product)
    {
        product = _product;
        // The store-specific id, not the generic product id, is the key for the definition lookup,
        // and a null product throws here.
        productId = product.definition.storeSpecificId;
        productDefinition = GameEngineInAppPurchase.Instance.GetProductDefinitionByIdentifier (productId);
    }

    public GameEngineInAppPurchaseProductResult(string _productId)
    {
        // Used when only an id is known, so product stays null and callers must check it before
        // use.
        product = null;
        productId = _productId;
        productDefinition = GameEngineInAppPurchase.Instance.GetProductDefinitionByIdentifier (productId);
    }

    public GameEngineInAppPurchaseProductResult(Product _product, string errorReason)
    {
        product = _product;
        productId = product.definition.storeSpecificId;
        productDefinition = GameEngineInAppPurchase.Instance.GetProductDefinitionByIdentifier (productId);
        error = errorReason;
    }
}

#endregion
