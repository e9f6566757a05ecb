using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward popup entry for an amount of a virtual currency, e.g. 500 coins.
/// </summary>
public class GameEngineRewardPopupNodeCurrency : GameEngineRewardPopupNode
{
    public Text labelAmount;

    [HideInInspector]
    public string currency;
    [HideInInspector]
    public int amount;

    public virtual void SetCurrency(string currency_, int amount_)
    {
        currency = currency_;
        amount = amount_;

        labelAmount.text = amount.ToString("N0");

        // The currency's icon and name come from the account's currency configuration; an unknown
        // code keeps the node's own.
        GameEnginePlayerAccountCurrencyConfiguration configuration = GameEngineSingleton<PlayerAccount>.Instance.GetCurrencyConfiguration(currency);
        if (configuration != null)
        {
            if (imageItem != null)
            {
                imageItem.sprite = configuration.spriteStack ? configuration.spriteStack : configuration.sprite;
            }
            if (labelName != null && !string.IsNullOrEmpty(configuration.name))
            {
                labelName.text = configuration.name.ToUpper();
            }
        }
    }
}
