/*
 * Base store item that adds a player-rank gate to both purchase checks. Once the base price check
 * passes, an optional Rank entry in the custom store data must not exceed the player's current
 * rank.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab.ClientModels;

public class ItemDefinition : GameEngineRewardItem
{
    public int itemSortOrder;

    public override bool CanPurchaseItem(GameEngineStoreItemPrices prices = null)
    {
        bool canPrice = base.CanPurchaseItem(prices);
        if (canPrice == false)
            return false;
        //Check a custom rank requirement
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Rank"))
        {
            // The Rank value is stored as a string and parsed to an int; e.g. Rank "5" blocks a
            // player at rank 4 and allows rank 5 or higher.
            int condition = int.Parse((string) itemCustomStoreData["Rank"]);
            int current = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
            if (current < condition)
                return false;
        }
        return true;
    }

    public override bool CanPurchasableWithVirtualCurrency(GameEngineStoreItemPrices prices = null, List<string> virtualCurrencies = null)
    {
        bool canPrice = base.CanPurchasableWithVirtualCurrency(prices, virtualCurrencies);
        if (canPrice == false)
            return false;
        //Check a custom rank requirement
        if (itemCustomStoreData != null && itemCustomStoreData.ContainsKey("Rank"))
        {
            int condition = int.Parse((string)itemCustomStoreData["Rank"]);
            int current = GameEngineSingleton<PlayerAccount>.Instance.userProfile.rank;
            if (current < condition)
                return false;
        }
        return true;
    }
}
