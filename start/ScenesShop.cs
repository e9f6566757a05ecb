// The Menu scene's shop and the menus around it: the game-mode menu's buttons to the shop, the team editor and
// the hall of fame; the shop with its category panels, the out-of-coins, reward and offer popups; the options and
// the more-games menus (opened by the title menu's buttons).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates the shop, its three popups, and the options, team editor, hall of fame and
    /// more-games menus. Each is registered on the manager or the title menu, and the game-mode
    /// menu gets buttons to the shop, team editor and hall of fame. BindShop reads these menus back
    /// through the same fields.
    /// </summary>
    static void BuildShop(MenuManager manager)
    {
        var gameMode = (MenuGameMode)manager.menuGameMode;

        var shop = MakeMenu<MenuShop>();
        shop.location = "Shop";
        // The shop is stored as manager.menuItems, and BindShop takes it from there rather than
        // from a scene search.
        manager.menuItems = shop;
        shop.menuMain = manager.menuMain;
        shop.menuGameModeSelect = gameMode;
        shop.prefabCategoryItem = Resources.Load<GameEngineShopCategoryPanel>("Shop/CategoryPanel");
        shop.showPanelItems = MakeChild<GameEngineShopPanel>(shop, "panelItems");
        // One object carries the ScrollRect, the plain scroll view and the snap scroll view
        // together; unlike in MakeSnapScrollView, no content child is made for it here.
        GameObject scroll = MakeChild<RectTransform>(shop.showPanelItems, "scrollItems").gameObject;
        shop.showPanelItems.scrollRect = scroll.AddComponent<ScrollRect>();
        shop.showPanelItems.scrollView = scroll.AddComponent<GameEngineScrollView>();
        shop.showPanelItems.snapScrollView = scroll.AddComponent<GameEngineSnapScrollView>();
        shop.showPanelItems.snapScrollView.scrollIndicators = ShopIndicators(shop.showPanelItems);
        // Each pair is a category name and its on-screen title, and all three categories use the
        // same category panel prefab.
        foreach (string[] category in new[] { new[] { "Character", "PLAYERS" }, new[] { "Coins", "COINS" }, new[] { "Cash", "CASH" } })
        {
            shop.showPanelItems.categoriesList.Add(new GameEngineShopPanelCategory
            {
                categoryName = category[0],
                categoryTitle = category[1],
                prefabCategoryPanel = shop.prefabCategoryItem,
            });
        }
        // One category node a store of the server content.
        shop.shopCategoryOverview = MakeChild<ShopCategoryOverview>(shop, "shopCategoryOverview");
        // The store IDs and category strings are passed to ShopCategory as written; the characters
        // node's string holds two names separated by a comma, the others one each.
        shop.shopCategoryOverview.shopCategoryNodes = new[]
        {
            ShopCategory(shop, "CategoryCharacters", "Characters", "CharacterPack,Character", "PLAYERS", "NEW PLAYERS FOR YOUR TEAM"),
            ShopCategory(shop, "CategoryCoins", "Coins", "Coins", "COINS", "GET MORE COINS"),
            ShopCategory(shop, "CategoryCash", "Cash", "Cash", "CASH", "GET MORE CASH"),
        };

        var outOfCoins = MakeMenu<MenuOutOfCoinsPopup>();
        // All three popups set dontShowNewsFeed.
        outOfCoins.dontShowNewsFeed = true;
        // The out-of-coins popup is kept only in the shop's menuOutOfCoinsPopup field, which is
        // also where BindShop finds it.
        shop.menuOutOfCoinsPopup = outOfCoins;
        outOfCoins.prefabRewardsNodeCurrency = Resources.Load<GameEngineRewardPopupNodeCurrency>("Shop/RewardNodeCurrency");
        outOfCoins.panelJust = MakeChild<RectTransform>(outOfCoins, "panelJust");
        outOfCoins.panelBest = MakeChild<RectTransform>(outOfCoins, "panelBest");
        var currencyNode = Resources.Load<ShopItemPurchasableCurrency>("Shop/NodeCurrency");
        // Two copies of the same currency node go into the two panels. Passing false keeps the
        // prefab's local layout under the new parent instead of its world position, and a missing
        // asset makes Instantiate throw ArgumentException.
        outOfCoins.itemJust = Object.Instantiate(currencyNode, outOfCoins.panelJust, false);
        outOfCoins.itemBest = Object.Instantiate(currencyNode, outOfCoins.panelBest, false);

        var reward = MakeMenu<MenuRewardPopup>();
        reward.dontShowNewsFeed = true;
        manager.menuRewardPopup = reward;
        reward.prefabRewardButton = Resources.Load<RewardButton>("Shop/RewardButton");
        // The reward popup and the out-of-coins popup load the same RewardNodeCurrency prefab.
        reward.prefabNodeCurrency = Resources.Load<GameEngineRewardPopupNodeCurrency>("Shop/RewardNodeCurrency");

        // The offer popup places its time and button panels and tints them, so both carry an image.
        var offer = MakeMenu<MenuOfferPopup>();
        offer.dontShowNewsFeed = true;
        manager.menuOfferPopup = offer;
        offer.panelTime = MakeChild<RectTransform>(offer, "panelTime");
        offer.panelTime.gameObject.AddComponent<Image>();
        offer.labelTime = MakeChild<Text>(offer.panelTime, "labelTime");
        offer.panelButton = MakeChild<RectTransform>(offer, "panelButton");
        offer.panelButton.gameObject.AddComponent<Image>();
        offer.labelButton = MakeChild<Text>(offer.panelButton, "labelButton");

        var options = MakeMenu<MenuOptions>();
        options.location = "Options";
        manager.menuOptions = options;
        // The options menu's menuGameMode is the title menu, not the game-mode menu the shop uses.
        options.menuGameMode = manager.menuMain;
        // Settings buttons are white when inactive and yellow when active.
        options.colorInactiveSettingsButton = Color.white;
        options.colorActiveSettingsButton = Color.yellow;

        var teamEditor = MakeMenu<MenuTeamEditor>();
        teamEditor.location = "TeamEditor";
        manager.menuTeamEditor = teamEditor;
        teamEditor.changeDress = MakeChild<ChangeDress>(teamEditor, "changeDress");
        // The dress picker's page dots are built the same way as the shop's.
        teamEditor.changeDress.scrollIndicators = ShopIndicators(teamEditor.changeDress);
        // CHANGE PLAYERS: the team's card, a card a player, a button a character owned.
        teamEditor.prefabTeamNode = Resources.Load<TeamNode>("TeamNode");
        teamEditor.prefabPlayerNode = Resources.Load<PlayerNodeSmall>("PlayerNodeSmall");
        teamEditor.prefabCharacterNode = Resources.Load<Button>("CharacterNode");
        // panelPlayerNodes and panelCharacters both sit inside the change-players tab, so
        // deactivating the tab hides both.
        teamEditor.panelTabChangePlayers = MakeChild<RectTransform>(teamEditor, "panelTabChangePlayers");
        teamEditor.panelPlayerNodes = MakeChild<RectTransform>(teamEditor.panelTabChangePlayers, "panelPlayerNodes");
        teamEditor.panelCharacters = MakeChild<RectTransform>(teamEditor.panelTabChangePlayers, "panelCharacters");

        var hallOfFame = MakeMenu<MenuHallOfFame>();
        hallOfFame.location = "HallOfFame";
        manager.menuHallOfFame = hallOfFame;

        // Each entry pairs a button name with the menu it opens; the cast to Menu gives the three
        // anonymous objects one type, so they fit in one array.
        foreach (var opens in new[] { new { name = "buttonShop", menu = (Menu)shop }, new { name = "buttonTeamEditor", menu = (Menu)teamEditor }, new { name = "buttonHallOfFame", menu = (Menu)hallOfFame } })
        {
            GameObject button = MakeChild<RectTransform>(gameMode, opens.name).gameObject;
            button.AddComponent<Button>();
            button.AddComponent<CanvasGroup>();
            // Unlike MakeGameModeButton, this gives the buttons no GameModeDefinition, and each
            // one also carries a CanvasGroup.
            button.AddComponent<MenuButton>().menuToOpen = opens.menu;
        }

        // More games: the first entry of the list is the template of every game's entry.
        var moreGames = MakeMenu<GameEngineMoreGamesMenu>();
        moreGames.location = "MoreGames";
        ((MenuMain)manager.menuMain).menuMoreGames = moreGames;
        moreGames.prefabGameEngineMoreGames = Resources.Load<GameEngineMoreGames>("GameEngineMoreGames");
        GameObject gamesScroll = MakeChild<RectTransform>(moreGames, "scrollRect").gameObject;
        moreGames.scrollRect = gamesScroll.AddComponent<ScrollRect>();
        gamesScroll.AddComponent<GameEngineSnapScrollView>().scrollIndicators = ShopIndicators(moreGames);
        // The chained assignment makes the scroll content and entriesList the same transform. The
        // entry made next is its first child, which BindShop reads with GetChild(0).
        moreGames.scrollRect.content = moreGames.entriesList = MakeChild<RectTransform>(moreGames.scrollRect, "content");
        var entry = MakeChild<GameEngineMoreGamesEntry>(moreGames.entriesList, "entry");
        entry.labelDescription = MakeChild<Text>(entry, "labelDescription");
        entry.imagePreview = MakeChild<Image>(entry, "imagePreview");
        entry.imageGet = MakeChild<Image>(entry, "imageGet");
        entry.imagePlayVideo = MakeChild<Image>(entry, "imagePlayVideo");
    }

    /// <summary>
    /// Binds the handlers of the menus BuildShop made, reading them back from the manager and the
    /// title menu. Several buttons, such as home, back and close, are created here with MakeChild
    /// at bind time and bound at once.
    /// </summary>
    static void BindShop(MenuManager manager)
    {
        var main = (MenuMain)manager.menuMain;
        // The title menu shows the offers and rewards the account holds once the player is ready.
        main.notificationsAllowed |= GameEnginePlayerAccountNotification.NotificationType.Offer | GameEnginePlayerAccountNotification.NotificationType.Reward;


        MenuShop shop = manager.menuItems;
        Bind(shop.buttonBack, shop, "OnBackClicked");
        BackKey(shop.buttonBack);
        Bind(MakeChild<RectTransform>(shop, "buttonHome").gameObject, shop, "OnHomeClicked");

        MenuOutOfCoinsPopup outOfCoins = shop.menuOutOfCoinsPopup;
        Bind(MakeChild<RectTransform>(outOfCoins, "buttonFreeCoins").gameObject, outOfCoins, "OnFreeCoinsClicked");
        Bind(MakeChild<RectTransform>(outOfCoins, "buttonBack").gameObject, outOfCoins, "OnBackClicked");
        BackKey(Child<Button>(outOfCoins, "buttonBack"));

        MenuRewardPopup reward = manager.menuRewardPopup;
        // labelTitle and buttonDefault are not set in BuildShop and must be assigned before this
        // runs.
        reward.labelTitle.text = "YOU GOT IT";
        Bind(reward.buttonDefault, reward, "OnDefaultClicked");
        BackKey(reward.buttonDefault);

        MenuOfferPopup offer = manager.menuOfferPopup;
        // The offer's action is bound on the panelButton object itself, which BuildShop gave an
        // Image and a label.
        Bind(offer.panelButton.gameObject, offer, "OnActionClicked");
        Bind(offer.buttonPrev, offer, "OnPrevOfferClicked");
        Bind(offer.buttonNext, offer, "OnNextOfferClicked");
        Bind(MakeChild<RectTransform>(offer, "buttonClose").gameObject, offer, "OnBackClicked");
        BackKey(Child<Button>(offer, "buttonClose"));

        var options = (MenuOptions)manager.menuOptions;
        // The string is the handler's argument: quality levels 0, 1 and 2 for the low, medium and
        // high images.
        Bind(options.imageQualityLow.gameObject, options, "OnQualityChanged", "0");
        Bind(options.imageQualityMedium.gameObject, options, "OnQualityChanged", "1");
        Bind(options.imageQualityHigh.gameObject, options, "OnQualityChanged", "2");
        // OnAudioChanged gets "false" from the sound-on image and "true" from the sound-off image,
        // so swapping the strings swaps what each image does.
        Bind(options.imageSoundOn.gameObject, options, "OnAudioChanged", "false");
        Bind(options.imageSoundOff.gameObject, options, "OnAudioChanged", "true");
        Bind(options.panelRestorePurchases.gameObject, options, "OnRestorePurchases");
        Bind(MakeChild<RectTransform>(options, "buttonResetProgress").gameObject, options, "ResetGameProgress");
        Bind(MakeChild<RectTransform>(options, "buttonBack").gameObject, options, "OnBackClicked");
        BackKey(Child<Button>(options, "buttonBack"));
        Bind(MakeChild<RectTransform>(options, "buttonHome").gameObject, options, "OnHomeClicked");

        MenuTeamEditor teamEditor = manager.menuTeamEditor;
        Bind(MakeChild<RectTransform>(teamEditor, "buttonTabTeam").gameObject, teamEditor, "OnTabTeamClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonTabChangePlayers").gameObject, teamEditor, "OnTabChangePlayersClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonPrevPlayer").gameObject, teamEditor, "OnPrevPlayerClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonNextPlayer").gameObject, teamEditor, "OnNextPlayerClicked");
        // onEndEdit fires when the player finishes editing the field, so each name field calls its
        // handler once per edit rather than on every keystroke.
        teamEditor.inputPlayerName.onEndEdit.AddPersistentListener(teamEditor, "OnPlayerNameChanged");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonPrevDress").gameObject, teamEditor, "OnPrevDressClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonNextDress").gameObject, teamEditor, "OnNextDressClicked");
        // The revoke button sits inside the change-players tab, beside the player and character
        // panels.
        Bind(MakeChild<RectTransform>(teamEditor.panelTabChangePlayers, "buttonRevoke").gameObject, teamEditor, "OnRevokeClicked");
        teamEditor.inputTeamName.onEndEdit.AddPersistentListener(teamEditor, "OnTeamNameChanged");
        teamEditor.inputTeamShortName.onEndEdit.AddPersistentListener(teamEditor, "OnTeamShortNameChanged");
        teamEditor.inputDivisionName.onEndEdit.AddPersistentListener(teamEditor, "OnDivisionNameChanged");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonTeamLogo").gameObject, teamEditor, "OnTeamLogoClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonDivisionLogo").gameObject, teamEditor, "OnDivisionLogoClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonBall").gameObject, teamEditor, "OnBallClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonReset").gameObject, teamEditor, "OnResetClicked");
        Bind(MakeChild<RectTransform>(teamEditor, "buttonBack").gameObject, teamEditor, "OnBackClicked");
        BackKey(Child<Button>(teamEditor, "buttonBack"));

        MenuHallOfFame hallOfFame = manager.menuHallOfFame;
        // The trophy entry's object is deactivated here, and the empty-list label gets its text.
        hallOfFame.prefabTrophyEntry.gameObject.SetActive(false);
        hallOfFame.labelNoTrophies.text = "NO TROPHY WON YET";
        Bind(MakeChild<RectTransform>(hallOfFame, "buttonBack").gameObject, hallOfFame, "OnBackClicked");
        BackKey(Child<Button>(hallOfFame, "buttonBack"));

        GameEngineMoreGamesMenu moreGames = main.menuMoreGames;
        // The template entry must stay the first child of entriesList, and GetChild(0) throws if
        // the list has no children.
        GameEngineMoreGamesEntry entry = moreGames.entriesList.GetChild(0).GetComponent<GameEngineMoreGamesEntry>();
        Bind(entry.gameObject, entry, "OnClick");
        Bind(entry.imagePlayVideo.gameObject, entry, "OnPlayVideoClicked");
        Bind(MakeChild<RectTransform>(moreGames, "buttonClose").gameObject, moreGames, "OnCloseClicked");
        BackKey(Child<Button>(moreGames, "buttonClose"));
        // The newsfeed's prefab is loaded once a run, so its close button gets its key once.
        Button feedClose = Resources.Load<GameEngineNewsfeedMenu>("GameEngineNewsfeedMenu").buttonCloseButtonLeftLandscape;
        // A GameEngineKeyHandler already on the button is taken as the mark that BackKey ran on it
        // earlier in this run.
        if (feedClose.GetComponent<GameEngineKeyHandler>() == null)
        {
            BackKey(feedClose);
        }
        Bind(MakeChild<RectTransform>(moreGames, "buttonTrailers").gameObject, moreGames, "OnTrailersClicked");
        Bind(MakeChild<RectTransform>(moreGames, "buttonFacebook").gameObject, moreGames, "OnFacebookClicked");
    }

    /// <summary>
    /// Makes one overview node with its own Button, pointing at the shared items panel; the name
    /// label shows the same header text that the node stores.
    /// </summary>
    static ShopCategoryNode ShopCategory(MenuShop shop, string name, string storeID, string categories, string header, string headerSmall)
    {
        var node = MakeChild<ShopCategoryNode>(shop.shopCategoryOverview, name);
        node.gameObject.AddComponent<Button>();
        node.shopPanel = shop.showPanelItems;
        node.storeID = storeID;
        node.categories = categories;
        node.headerText = header;
        node.headerTextSmall = headerSmall;
        MakeChild<Text>(node, "labelName").text = header;
        return node;
    }

    /// <summary>Page dots: the first dot is the template of the others.</summary>
    static GameEngineScrollIndicators ShopIndicators(Component parent)
    {
        // Builds the same dot layout that MakeSnapScrollView makes for its indicators: the
        // indicators object is its own content and holds one "indicator" image.
        var indicators = MakeChild<GameEngineScrollIndicators>(parent, "scrollIndicators");
        indicators.content = indicators.transform;
        MakeChild<Image>(indicators, "indicator");
        return indicators;
    }
}
