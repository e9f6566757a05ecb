/*
 * Defines per-currency display settings and a label component that renders prices. Each
 * virtual-currency overload ends in the string-and-amount version, which asks the PlayerAccount
 * singleton for the currency's configuration to choose an icon and then writes the amount. The
 * in-app variant shows a store-formatted price instead and hides the icon. Also declares empty
 * result types and a purchase error carrying an insufficient-funds flag.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Runtime.Serialization.Json;
using System.Reflection.Emit;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.UI;

#region Results

[System.Serializable]
public class GameEnginePlayerAccountCurrencyConfiguration
{
  public string name;
  public string shortName;
  public Sprite sprite;
  public Sprite spriteStack;
}

public class GameEnginePlayerAccountCurrencyLabelRepresentation :  MonoBehaviour
{
  public Text labelValue;
  public Image imageCurrency;
	public bool showStack;

	public void SetVirtualCurrency(string currencyCode, int amount)
	{
    if(imageCurrency != null)
		{
      GameEnginePlayerAccountCurrencyConfiguration configuration = GameEngineSingleton<PlayerAccount>.Instance.GetCurrencyConfiguration(currencyCode);

      // With no configuration the icon is hidden, but the amount below is still written.
      if(configuration == null)
		  {
				imageCurrency.gameObject.SetActive(false);
      }
      else
		  {
				imageCurrency.gameObject.SetActive(true);
				// The stack sprite is used only when showStack is set and one is assigned;
				// otherwise the single sprite is shown.
				if(this.showStack && configuration.spriteStack)
				{
					imageCurrency.sprite = configuration.spriteStack;
				}
				else
				{
					imageCurrency.sprite = configuration.sprite;
				}
        
      }
		}

    // N0 adds group separators and drops decimals, so 12500 shows as 12,500 under a culture using
    // commas.
    this.labelValue.text = amount.ToString("N0");
	}

  public void SetVirtualCurrency(GameEngineStoreItemPrices virtualPrices)
  {
    SetVirtualCurrency(virtualPrices.purchaseCurrencyID, virtualPrices.purchasePrice);
  }

  public void SetVirtualCurrency(Dictionary<string, uint> bundledCurrencies)
  {
    // Goes through the configured currencies in order and passes each one found in the dictionary
    // to the single overload, so with several matches the label keeps the last one.
    foreach(GameEnginePlayerAccountCurrencyConfiguration currencyConfiguration in GameEngineSingleton<PlayerAccount>.Instance.currencyConfiguration)
    {
      if(bundledCurrencies.ContainsKey(currencyConfiguration.shortName))
      {
        SetVirtualCurrency(currencyConfiguration.shortName, (int)bundledCurrencies[currencyConfiguration.shortName]);
      }
    }
  }

  public void SetRealCurrencyForInApp(string inAppProduct)
	{
    // This text stays when the product lookup returns null.
    labelValue.text = "BUY NOW";
    GameEngineInAppPurchaseProduct product = GameEngineSingleton<GameEngineInAppPurchase>.Instance.GetProductByIdentifier(inAppProduct);

    if(product != null)
		{
      labelValue.text = product.formattedPrice;
    }

    imageCurrency.gameObject.SetActive(false);
	}
}

public class GameEnginePlayerAccountGrantItemResult
{
  
}

public class GameEnginePurchaseItemResult
{

}

public class GameEnginePlayerAccountErrorPurchase : GameEnginePlayerAccountError
{
  public bool insufficientFunds;
}

#endregion
