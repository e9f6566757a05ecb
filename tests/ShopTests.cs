/*
 * Tests the shop, offers, options, team editor, hall of fame, more games, newsfeed and app config
 * by driving the Menu scene with commands and reading the screen text. AfterTutorial makes a new
 * player, grants the tutorial reward and restarts with the same game data; AtTitle also closes the
 * offer this brings, and Restart quits the host and boots again from the data string, so any state
 * the assertions read after Restart has survived a restart. Run sends commands with a half-second
 * wait after each, and Balance reads a virtual currency from the player account. The web tests set
 * WWW_ROOT to a fresh temporary folder holding plist files and clear it again in finally.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop, its popups, the offers, the options, the team editor, the hall of fame, more games and the
/// newsfeed, driven through the Menu scene and the host's commands by a player who has played the tutorial.</summary>
public class ShopTests
{
    /// <summary>A new player accepts the policy and plays the tutorial (accounted as the tutorial's end does),
    /// then starts the game again: the title menu shows its buttons and the offer the tutorial reward brought.</summary>
    static string AfterTutorial()
    {
        string data = TestHost.Boot("Menu");
        EngineHost.Wait(3);
        // Closes the new player's first dialog with its right button, the policy acceptance
        // described above.
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(1);
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialPlayed, null);
        EngineHost.Wait(1);
        // The restart is what makes the offer popup that the tutorial reward brought show on the
        // title menu.
        Restart(data);
        return data;
    }

    /// <summary>After the tutorial, at the title menu with the offer closed.</summary>
    internal static string AtTitle()
    {
        string data = AfterTutorial();
        Commands.Run("MenuOfferPopup.OnBackClicked");
        EngineHost.Wait(1);
        return data;
    }

    internal static void Restart(string data)
    {
        // The running host is quit first, so the boot starts from the data string and not from
        // anything still in memory.
        EngineHost.Quit();
        TestHost.Boot("Menu", data);
        EngineHost.Wait(3);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            // Half a second lets each command's menu or popup open before the next command targets
            // it.
            EngineHost.Wait(0.5f);
        }
    }

    static int Balance(string currency)
    {
        // The tests use "CN" for coins and "CA" for cash, as the out-of-coins and out-of-cash
        // popups show.
        return GameEngineSingleton<PlayerAccount>.Instance.GetVirtualCurrencyBalance(currency);
    }

    [Fact]
    public void ShopShowsPricesAndABuyWithCoinsIsPaidOnTheBackendAndStaysOwned()
    {
        string data = AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked");

        string shop = ScreenText.Describe();
        Assert.Contains("labelHeader: \"PLAYERS\"", shop);
        Assert.Contains("labelName: \"STRIKER\"", shop);
        Assert.Contains("labelValue: \"500\"", shop);
        // The striker costs 500 and the playmaker 750 coins; the free video test shows a starting
        // balance of 1000 coins.
        Assert.Contains("labelValue: \"750\"", shop);
        Assert.Contains("CategoryCoins: [button]", shop);

        Run("Character_Striker.OnPurchaseClicked");
        string reward = ScreenText.Describe();
        Assert.Contains("labelTitle: \"YOU GOT IT\"", reward);
        // The label is followed directly by the popup's default button in the description, one
        // indented line below.
        Assert.Contains("labelName: \"STRIKER\"\n  buttonDefault", reward);
        // 1000 coins less the striker's 500 leaves 500.
        Assert.Equal(500, Balance("CN"));

        Restart(data);
        Run("MenuOfferPopup.OnBackClicked", "MenuMain.OnPlayClicked", "buttonShop.OnClicked");
        Assert.Equal(500, Balance("CN"));
        // After the restart the balance is unchanged and the striker counts as owned once.
        Assert.Contains("labelHint: \"OWNED 1\"", ScreenText.Describe());
    }

    /// <summary>Shop nodes whose optional parts are left out: a purchase button without its price still shows, and a
    /// node without an owned button counts down the time left of an item that runs out (the starter offer).</summary>
    [Fact]
    public void NodesWithoutAPriceOrAnOwnedButtonShowTheirItem()
    {
        AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked");
        var striker = GameObject.Find("Character_Striker").GetComponent<GameEngineShopItemPurchasable>();
        // With the price label removed, SetStoreItem must still show the purchase button.
        striker.buttonPurchase.price = null;
        striker.SetStoreItem(striker.storeItem);
        Assert.True(striker.buttonPurchase.gameObject.activeSelf);

        var playmaker = GameObject.Find("Character_Playmaker").GetComponent<GameEngineShopItemPurchasable>();
        playmaker.buttonOwn = null;
        GameEngineItemDefinition offer = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID("OfferStarter");
        var prices = new System.Collections.Generic.Dictionary<string, uint>();
        // The store item is rebuilt from the playmaker's store and a backend item whose only price
        // list is empty, paired with the OfferStarter definition.
        playmaker.SetStoreItem(new GameEngineStoreItem(playmaker.storeItem.store, new PlayFab.ClientModels.StoreItem { ItemId = "OfferStarter", VirtualCurrencyPrices = prices }, offer));
        EngineHost.Wait(1);
        // After a second the hint counts down the offer's remaining time, starting with 23:59.
        Assert.StartsWith("EXPIRES IN\n23:59:", playmaker.buttonConsumable.labelHint.text);
    }

    [Fact]
    public void TooFewCoinsOpensTheOutOfCoinsPopupWhichLeadsToTheCoins()
    {
        AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "Character_Playmaker.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked",
            "Character_Striker.OnPurchaseClicked");

        string popup = ScreenText.Describe();
        Assert.Contains("labelTitle: \"OUT OF COINS\"", popup);
        // The playmaker's 750 leaves 1000 - 750 = 250 coins, so the 500-coin striker is short by
        // 250.
        Assert.Contains("labelHeader: \"YOU NEED 250 MORE COINS\"", popup);
        Assert.Equal(250, Balance("CN"));
        // The refused purchase creates no striker instance.
        Assert.Empty(GameEngineSingleton<Items>.Instance.GetItemDefinitionByID("CharacterStriker").instances);

        // The free-coins button closes the popup and opens the coins category of the shop.
        Run("MenuOutOfCoinsPopup.OnFreeCoinsClicked");
        string coins = ScreenText.Describe();
        Assert.DoesNotContain("[MenuOutOfCoinsPopup]", coins);
        Assert.Contains("labelHeaderSmall: \"INSUFFICIENT COINS\"", coins);
        Assert.Contains("labelName: \"1000 COINS\"", coins);
    }

    [Fact]
    public void AnInAppItemAnswersUnpaidAndGrantsNothing()
    {
        AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "CategoryCash.ShowCategoryFromNode");
        Assert.Contains("labelName: \"20 CASH\"", ScreenText.Describe());

        // The in-app item is not marked paid, unlike CashPack1 below, so no reward popup opens and
        // the shop stays.
        Run("ShopItemPurchasableCurrency.OnPurchaseClicked");
        string screen = ScreenText.Describe();
        Assert.DoesNotContain("[MenuRewardPopup]", screen);
        Assert.Contains("[MenuShop]", screen);
        // The starting 10 cash are untouched.
        Assert.Equal(10, Balance("CA"));
    }

    [Fact]
    public void AFreeVideoGrantsItsCoinsAndShowsTheRewardPopup()
    {
        AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "CategoryCoins.ShowCategoryFromNode");
        Assert.Contains("labelName: \"FREE COINS\"", ScreenText.Describe());

        Run("GameEngineShopItemOffer.OnButtonClicked");
        string reward = ScreenText.Describe();
        Assert.Contains("labelTitle: \"BALANCE PIMPED!\"", reward);
        Assert.Contains("labelAmount: \"100\"", reward);
        // The video adds 100 to the starting 1000 coins.
        Assert.Equal(1100, Balance("CN"));
    }

    /// <summary>Price, currency, owned count and a refused buy, as the backend keeps them.</summary>
    [Fact]
    public void PurchasesPayInTheItemsCurrencyCountWhatIsOwnedAndRefuseWithoutFunds()
    {
        AtTitle();
        // One coin pack takes 5 of the 10 cash and adds 1000 coins, from 1000 to 2000.
        Run("MenuMain.OnPlayClicked", "buttonShop.OnClicked", "CategoryCoins.ShowCategoryFromNode", "ShopItemPurchasableCurrency.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked");
        Assert.Equal(5, Balance("CA"));
        Assert.Equal(2000, Balance("CN"));

        Run("CategoryCharacters.ShowCategoryFromNode", "Character_Striker.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked",
            "Character_Striker.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked");
        // Two strikers at 500 each take the 2000 coins down to 1000, and two are owned.
        Assert.Equal(1000, Balance("CN"));
        Assert.Contains("labelHint: \"OWNED 2\"", ScreenText.Describe());

        // A second pack spends the last 5 cash for another 1000 coins; the third attempt, with no
        // cash, opens the out-of-cash popup.
        Run("CategoryCoins.ShowCategoryFromNode", "ShopItemPurchasableCurrency.OnPurchaseClicked", "MenuRewardPopup.OnDefaultClicked",
            "ShopItemPurchasableCurrency.OnPurchaseClicked");
        Assert.Contains("labelTitle: \"OUT OF CASH\"", ScreenText.Describe());
        Assert.Equal(0, Balance("CA"));
        // The refused buy changes neither balance.
        Assert.Equal(2000, Balance("CN"));
    }

    [Fact]
    public void TheOfferTheTutorialRewardBroughtShowsAndIsTakenWhenPaid()
    {
        AfterTutorial();
        string offer = ScreenText.Describe();
        Assert.Contains("[MenuOfferPopup]", offer);
        Assert.Contains("labelTime: \"ENDS IN 23:59:", offer);
        Assert.Contains("labelButton: \"GET IT FOR", offer);

        // Marks the CashPack1 product as paid, so the offer's purchase completes and grants its
        // contents.
        UnityPurchasing.SetPaid("CashPack1");
        Run("MenuOfferPopup.OnActionClicked");
        string taken = ScreenText.Describe();
        Assert.DoesNotContain("[MenuOfferPopup]", taken);
        Assert.Contains("labelTitle: \"YOU GOT NEW STUFF!\"", taken);
    }

    [Fact]
    public void OptionsSetTheQualityAndTheSoundWhichIsKeptAfterARestart()
    {
        string data = AtTitle();
        // Quality 0 is the low setting, and its button takes the active colour while the high
        // button turns inactive.
        Run("MenuMain.OnSettingsClicked", "MenuOptions.OnQualityChanged 0");
        var options = (MenuOptions)GameEngineMenuManager.menuManager.menuOptions;
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(options.colorActiveSettingsButton, options.imageQualityLow.color);
        Assert.Equal(options.colorInactiveSettingsButton, options.imageQualityHigh.color);

        // Quality 2 is the high setting; turning audio on here mutes, setting the listener volume
        // to 0 and the sound-off button active.
        Run("MenuOptions.OnQualityChanged 2", "MenuOptions.OnAudioChanged true");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(options.colorActiveSettingsButton, options.imageQualityHigh.color);
        Assert.Equal(options.colorActiveSettingsButton, options.imageSoundOff.color);
        Assert.Equal(0f, AudioListener.volume);

        Run("MenuOptions.OnBackClicked");
        Assert.Contains("[MenuMain]", ScreenText.Describe());
        Assert.DoesNotContain("[MenuOptions]", ScreenText.Describe());

        // Quality level and mute are both back after the restart.
        Restart(data);
        Assert.True(GameEngineSingleton<GameEngineAudio>.Instance.muteAllAudio);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void TheTeamEditorRenamesAPlayerAndChangesTheDressForGood()
    {
        string data = AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonTeamEditor.OnClicked");
        string editor = ScreenText.Describe();
        Assert.Contains("labelTeamName: \"RIVERTON ROVERS\"", editor);
        Assert.Contains("labelDress: \"TEAM01_HOME\"", editor);

        // The second player is renamed and the dress moves from the home to the away dress.
        Run("MenuTeamEditor.OnNextPlayerClicked", "MenuTeamEditor.inputPlayerName = Ace", "MenuTeamEditor.OnNextDressClicked");
        editor = ScreenText.Describe();
        // The roster shows the second player by number and new name.
        Assert.Contains("2 Ace", editor);
        Assert.Contains("labelDress: \"TEAM01_AWAY\"", editor);

        Restart(data);
        TeamDefinition team = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId("T01");
        Assert.Equal("Ace", team.players[1].playerName);
        // The label shows the dress name in capitals; the stored material keeps its own case.
        Assert.Equal("Team01_Away", team.selectedMaterialTeam1.name);

        // The next match's team: a quick game at home with Riverton Rovers.
        Commands.Run("MenuOfferPopup.OnBackClicked");
        // A quick game at home with T01 loads the stadium, where the renamed player appears in
        // stick[1].
        Run("MenuMain.OnPlayClicked", "MenuButton.OnClicked buttonQuickGame",
            "PanelTeamLeagueSelectTeamNode.OnClicked panelTeamLeagueSelectLeagueHome T01", "MenuQuickGame.OnNextClicked");
        EngineHost.Wait(4);
        Assert.Equal("Ace", UnityEngine.Object.FindObjectOfType<Game>().stick[1].playerName);
    }

    [Fact]
    public void TheHallOfFameListsTheTrophiesOfTheData()
    {
        AtTitle();
        Run("MenuMain.OnPlayClicked", "buttonHallOfFame.OnClicked");
        string hall = ScreenText.Describe();
        Assert.Contains("FIRST LEAGUE CHAMPION\nWIN THE FIRST LEAGUE\nNOT WON YET", hall);
        Assert.Contains("SPRING CUP WINNER\nWIN THE SPRING CUP\nNOT WON YET", hall);
        // Neither of the data's two trophies is won yet.
        Assert.Contains("labelCount: \"0 / 2\"", hall);

        Run("MenuHallOfFame.OnBackClicked");
        // Back leads to the game mode menu, from which the hall of fame was opened.
        Assert.Contains("[MenuGameMode]", ScreenText.Describe());
    }

    [Fact]
    public void MoreGamesShowsTheGamesOfTheData()
    {
        AtTitle();
        Run("MenuMain.OnMoreGamesClicked");
        string games = ScreenText.Describe();
        Assert.Contains("labelDescription: \"GOAL RUSH\"", games);
        Assert.Contains("labelDescription: \"POCKET KEEPER\"", games);

        Run("GameEngineMoreGamesMenu.OnCloseClicked");
        Assert.DoesNotContain("[GameEngineMoreGamesMenu]", ScreenText.Describe());
    }

    /// <summary>The app config and the patch come from WWW_ROOT: the newsfeed shows its feed, a newer version in the
    /// patch asks for the update at the next start. Without WWW_ROOT neither shows (the other tests).</summary>
    [Fact]
    public void WithTheWebTheNewsfeedShowsAndThePatchAsksForTheNewVersion()
    {
        // A new folder per run, named with a GUID, keeps runs from reading each other's files.
        string web = Path.Combine(Path.GetTempPath(), "football-web-" + Guid.NewGuid().ToString("N"));
        string bucket = Path.Combine(web, "example-football.s3.amazonaws.com");
        Directory.CreateDirectory(bucket);
        Directory.CreateDirectory(Path.Combine(web, "news.example.com"));
        File.WriteAllText(Path.Combine(bucket, "appconfig_v1.android.plist"), Plist(
            "<key>Newsfeed</key><dict><key>Enabled</key><true/><key>ShowLocations</key><string>All</string><key>CloseButtonPosition</key><string>Left</string>" +
            "<key>Feeds</key><array><dict><key>Enabled</key><true/><key>Name</key><string>Cup</string>" +
            "<key>Link</key><string>https://news.example.com/cup</string><key>ImageLocalFileNameLandscape</key><string>cup.png</string>" +
            "<key>ImageURLLandscape</key><string>https://news.example.com/cup.png</string></dict></array></dict>"));
        // A real 4x4 PNG, encoded by the engine, so the feed image can load.
        File.WriteAllBytes(Path.Combine(web, "news.example.com", "cup.png"), new Texture2D(4, 4).EncodeToPNG());
        Environment.SetEnvironmentVariable("WWW_ROOT", web);
        try
        {
            string data = AtTitle();
            Run("MenuMain.OnPlayClicked");
            string feed = ScreenText.Describe();
            Assert.Contains("[GameEngineNewsfeedMenu]", feed);
            Assert.Contains("newsFeedImage: [button]", feed);

            EngineHost.Wait(3);
            Commands.Run("GameEngineNewsfeedMenu.OnCloseClicked");
            EngineHost.Wait(1);
            Assert.DoesNotContain("[GameEngineNewsfeedMenu]", ScreenText.Describe());

            // The patch is written only after the first start, so the update prompt appears at the
            // next boot, with 9.0.0 as the latest Android version.
            File.WriteAllText(Path.Combine(bucket, "patch_v1.plist"), Plist(
                "<key>Global</key><dict><key>LatestVersion_Android</key><string>9.0.0</string></dict>"));
            Restart(data);
            Assert.Contains("labelHeader: \"NEW VERSION AVAILABLE\"", ScreenText.Describe());
        }
        finally
        {
            // Clearing WWW_ROOT in finally keeps the other tests without web content even if this
            // one fails.
            Environment.SetEnvironmentVariable("WWW_ROOT", null);
        }
    }

    /// <summary>An app config that arrives before anything listens for it is taken, and the download is over.</summary>
    [Fact]
    public void TheAppConfigIsTakenWhenNothingListensForIt()
    {
        string web = Path.Combine(Path.GetTempPath(), "football-web-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(web, "example-football.s3.amazonaws.com"));
        // An app config with an empty dictionary is enough for the download to complete.
        File.WriteAllText(Path.Combine(web, "example-football.s3.amazonaws.com", "appconfig_v1.android.plist"), Plist(""));
        Environment.SetEnvironmentVariable("WWW_ROOT", web);
        try
        {
            TestHost.Boot();
            GameEngineAppConfig config = GameEngineSingleton<GameEngineAppConfig>.Instance;
            EngineHost.Wait(1);
            // After a second the download counts as done and no longer in progress, without any
            // listener having asked for it.
            Assert.True(config.hasDownloaded);
            Assert.False(config.isDownloading);
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_ROOT", null);
        }
    }

    static string Plist(string dict)
    {
        // Wraps the given key and value entries in the root dictionary of a plist document.
        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>" + dict + "</dict></plist>";
    }
}
