using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize money of a match, or a fee. SetPrice works it out; Pay and PayOut count it while
/// the coins fly between the panel and the header's coins.
/// </summary>
public class PanelPriceInfo : MonoBehaviour
{
    public Text labelPrice;
    public Text labelText;
    public CoinMover coinMover;
    [HideInInspector]
    public int price;

    bool busy;

    /// <summary>
    /// An event pays its own prize. A match pays 100 coins for a win over an equal team on the
    /// normal level, more the stronger the opponent is than the own team; the level multiplies it
    /// (easy 1/2, normal 1, hard 3/2). Without an opponent it is the prize of the whole division,
    /// its trophy's coins times the same factor. A difficulty of -1 takes the profile's level.
    /// </summary>
    public void SetPrice(GameModeDefinition gameMode, EventConfiguration eventConfiguration, DivisionDefinition division, TeamDefinition team1, TeamDefinition team2, int difficulty = -1)
    {
        if (eventConfiguration != null)
        {
            SetPrice(eventConfiguration.Prize);
            return;
        }

        if (difficulty < 0)
        {
            difficulty = GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel;
        }

        if (team2 == null)
        {
            SetPrice((division != null) ? division.maxWinCoinsTrophy * (difficulty + 1) / 2 : 0);
            return;
        }

        float strength = (team1 != null) ? team2.GetOverallSkill() / team1.GetOverallSkill() : 1f;
        SetPrice(Mathf.RoundToInt(5f * (difficulty + 1) * strength) * 10);
    }

    public void SetPrice(int price_)
    {
        price = price_;
        labelPrice.text = price.ToString("N0");
    }

    public bool IsBusy()
    {
        return busy;
    }

    /// <summary>
    /// Counts the label up to amount after the delay, within the time given. With fromHeader the
    /// amount leaves the header's coins as they count; with flyCoins coins fly from the header to
    /// the label.
    /// </summary>
    public void Pay(int amount, MenuHeader header, Action onFinished, bool fromHeader, bool flyCoins, float duration, float delay)
    {
        price = amount;
        StartCoroutine(Count(0, amount, header, fromHeader ? -amount : 0, flyCoins ? header.labelCoins.transform : null, labelPrice.transform, duration, delay, onFinished));
    }

    /// <summary>
    /// The prize goes into the header: the label counts down to 0 as the header's coins count up
    /// by the price, and the coins fly from the label to the header.
    /// </summary>
    public void PayOut(MenuHeader header, Action onFinished, float duration, float delay)
    {
        StartCoroutine(Count(price, 0, header, price, labelPrice.transform, header.labelCoins.transform, duration, delay, onFinished));
    }

    IEnumerator Count(int labelFrom, int labelTo, MenuHeader header, int headerChange, Transform flyFrom, Transform flyTo, float duration, float delay, Action onFinished)
    {
        busy = true;
        // The header counts from the balance it shows now, before the server books the change.
        int headerFrom = GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN");
        labelPrice.text = labelFrom.ToString("N0");

        for (float waited = 0; waited < delay; waited += Time.unscaledDeltaTime)
        {
            yield return null;
        }

        if (flyFrom != null)
        {
            coinMover.Move(flyFrom.position, flyTo.position, duration);
        }

        float elapsed = 0;
        while (elapsed < duration)
        {
            elapsed += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            labelPrice.text = Mathf.RoundToInt(Mathf.Lerp(labelFrom, labelTo, t)).ToString("N0");
            if (headerChange != 0)
            {
                header.labelCoins.text = Mathf.RoundToInt(headerFrom + headerChange * t).ToString("N0");
            }
            yield return null;
        }

        busy = false;
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
