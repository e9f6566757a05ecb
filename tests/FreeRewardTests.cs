/*
 * Checks the shop's free coin rewards for liking, following, rating and a recharging gift, by
 * driving the coins category with command strings and reading the "CN" balance and the screen
 * text. InCoins either opens the category from a fresh title menu or restarts the engine on a
 * saved data directory and opens it again. Passing that directory back lets a test check what
 * survives a restart. Run issues commands one at a time with a wait after each. The gift test also
 * edits the local backend's state file between the two boots.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop's free coins besides the video: like, follow, rate and the gift that recharges.</summary>
public class FreeRewardTests
{
    /// <summary>
    /// With no data, starts from ShopTests.AtTitle; with a data directory, quits and reboots the
    /// Menu scene on it and closes the offer popup that test expects on that boot. Both paths then
    /// go Play, shop, coins category, and the directory is returned for a later restart.
    /// </summary>
    static string InCoins(string data = null)
    {
        if (data == null)
        {
            data = ShopTests.AtTitle();
        }
        else
        {
            // The engine is quit first so that Boot starts over on the same saved data.
            EngineHost.Quit();
            TestHost.Boot("Menu", data);
            EngineHost.Wait(3);
            Run("MenuOfferPopup.OnBackClicked");
        }
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "CategoryCoins.ShowCategoryFromNode");
        return data;
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Each command is followed by a wait so the UI can react before the next command runs.
            Commands.Run(command);
            EngineHost.Wait(1);
        }
    }

    static int Coins()
    {
        return GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance("CN");
    }

    [Fact]
    public void LikeAndFollowGrantTheirCoinsOnceAndAreGoneAfterARestart()
    {
        string data = InCoins();
        Assert.Contains("labelName: \"LIKE US\"", ScreenText.Describe());
        Run("click buttonLikeFacebook", "MenuRewardPopup.OnDefaultClicked", "click buttonTwitter", "MenuRewardPopup.OnDefaultClicked");
        // The rate test reaches 1300 after a 300 grant, so the balance starts at 1000. 1400 here
        // means like and follow together grant 400.
        Assert.Equal(1400, Coins());

        // After a restart on the same data both offers are gone and the balance is unchanged, so
        // the claims are kept in the saved state.
        InCoins(data);
        string coins = ScreenText.Describe();
        Assert.DoesNotContain("LIKE US", coins);
        Assert.DoesNotContain("FOLLOW US", coins);
        Assert.Equal(1400, Coins());
    }

    [Fact]
    public void RateAsksForTheRatingAndGrantsItsCoins()
    {
        InCoins();
        Run("click buttonRate");
        // No popup is dismissed here; the 300 amount is read straight off the screen.
        Assert.Contains("labelAmount: \"300\"", ScreenText.Describe());
        Assert.Equal(1300, Coins());
        // Rating records the AskedToRateApp flag in the plist storage.
        Assert.True(GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("AskedToRateApp", false));
    }

    [Fact]
    public void TheGiftGrantsItsCoinsThenWaitsUntilItsCurrencyHasRecharged()
    {
        string data = InCoins();
        // The second click comes while the gift is recharging. 1100 (1000 plus 100) shows it
        // granted nothing more.
        Run("click buttonGrantable", "MenuRewardPopup.OnDefaultClicked", "click buttonGrantable");
        Assert.Equal(1100, Coins());
        // The hint counts down from just under a day, so the recharge starts at the first claim.
        Assert.Contains("labelHint: \"NEXT IN\n23:59:", ScreenText.Describe());

        // A day later, as the backend counts its currency's recharge.
        string file = Path.Combine(data, "playfab", "state.json");
        JObject state = JObject.Parse(File.ReadAllText(file));
        foreach (JProperty player in state["Players"])
        {
            // Every player's "GF" recharge start is moved one day back, so the countdown has run
            // out when the file is read again.
            player.Value["RechargeFrom"]["GF"] = DateTime.UtcNow.AddDays(-1);
        }
        File.WriteAllText(file, state.ToString());

        // Restarting makes the game read the edited state file.
        InCoins(data);
        Assert.Contains("labelHint: \"COLLECT\"", ScreenText.Describe());
        Run("click buttonGrantable");
        // 1200 is the second 100 from the recharged gift.
        Assert.Equal(1200, Coins());
    }
}
