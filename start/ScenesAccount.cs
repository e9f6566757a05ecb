// The account and social menus of the "Menu" scene: login, profile and profile popup, friends, leaderboard,
// message center, notification popup, challenge request and online challenges, the prefabs of their lists, and
// the buttons that open them (game modes and the header's message center).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the account and social menus: each menu goes through MakeMenu, so it gets its
    /// full-screen parts (rect, canvas group, menu animator) before its own component is added.
    /// List rows are made as parentless objects that the menus keep as prefabs. The buttons that
    /// open these menus are put on the game-mode menu and the header.
    /// </summary>
    static void BuildAccount(MenuManager manager)
    {
        manager.menuLoginZendator = MakeMenu<MenuLoginZendator>();
        manager.menuNotificationPopup = MakeMenu<MenuNotificationPopup>();
        manager.menuChallengeRequest = MakeMenu<MenuChallengeRequest>();

        // The popup is not stored on the manager; BindAccount reaches it later through
        // friends.menuProfilePopup.
        var popup = MakeMenu<MenuPlayerProfilePopup>();
        popup.panelProfile = MakePanelProfile(popup);

        var profile = MakeMenu<MenuPlayerProfile>();
        profile.panelProfile = MakePanelProfile(profile);
        manager.menuPlayerProfile = profile;

        var friends = MakeMenu<MenuFriends>();
        // MakeChild prepares the object for GameEngineScrollView, which adds a ScrollRect beside
        // it, so the next line's GetComponent finds one.
        friends.scrollView = MakeChild<GameEngineScrollView>(friends, "scrollView");
        friends.scrollRect = friends.scrollView.GetComponent<ScrollRect>();
        // A root object with no parent, kept only as the friends list's row prefab; its
        // view-profile child gets a Button from the focusable's preparation.
        friends.prefabFriendEntry = new GameObject("FriendEntry", typeof(RectTransform)).AddComponent<FriendEntry>();
        friends.prefabFriendEntry.buttonViewProfile = MakeChild<GameEngineFocusable>(friends.prefabFriendEntry, "buttonViewProfile").GetComponent<Button>();
        manager.menuFriends = friends;

        var leaderboard = MakeMenu<MenuLeaderboard>();
        leaderboard.scrollViewRankings = MakeChild<GameEngineScrollView>(leaderboard, "scrollViewRankings");
        leaderboard.panelLeaderboard = MakeChild<PanelLeaderboard>(leaderboard, "panelLeaderboard");
        leaderboard.panelLeaderboard.scrollRect = MakeChild<GameEngineScrollView>(leaderboard.panelLeaderboard, "scrollRect").GetComponent<ScrollRect>();
        // MakeFocusableButton returns the Button, so the focusable on the same object is fetched
        // from it.
        leaderboard.panelLeaderboard.prefabEntry = MakeFocusableButton("LeaderboardEntry").GetComponent<GameEngineFocusable>();
        MakeChild<Text>(leaderboard.panelLeaderboard.prefabEntry, "label");
        leaderboard.prefabRankingNode = MakeFocusableButton("RankingNode").gameObject.AddComponent<RankingNode>();
        manager.menuLeaderboard = leaderboard;

        var messageCenter = MakeMenu<MenuMessageCenter>();
        messageCenter.scrollView = MakeChild<GameEngineScrollView>(messageCenter, "scrollView");
        messageCenter.scrollRect = messageCenter.scrollView.GetComponent<ScrollRect>();
        messageCenter.prefabNewsEntry = MakeFocusableButton("NewsEntry").gameObject.AddComponent<NewsEntry>();
        manager.menuMessageCenter = messageCenter;

        var challenges = MakeMenu<MenuOnlineChallenges>();
        challenges.panelEventCollections = MakeChild<PanelEventCollections>(challenges, "panelEventCollections");
        // Made with its Image and Button directly rather than through preparation, so the later
        // Bind on this object reuses that Button.
        challenges.panelEventCollections.prefabEventCollectionButton = new GameObject("EventCollectionButton", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<EventCollectionButton>();
        challenges.panelEventCollections.prefabEventCollectionButton.labelLockedCurrency = MakeChild<GameEnginePlayerAccountCurrencyLabelRepresentation>(challenges.panelEventCollections.prefabEventCollectionButton, "labelLockedCurrency");
        challenges.panelEventCollectionInfo = MakeChild<PanelEventCollectionInfo>(challenges, "panelEventCollectionInfo");
        // The event-info panel is another parentless prefab; its own Button is on the object from
        // the start.
        var eventInfo = new GameObject("PanelEventInfo", typeof(RectTransform), typeof(Button)).AddComponent<PanelEventInfo>();
        eventInfo.scrollViewTable = MakeChild<GameEngineScrollView>(eventInfo, "scrollViewTable");
        eventInfo.scrollRectTable = eventInfo.scrollViewTable.GetComponent<ScrollRect>();
        eventInfo.prefabPrizeMoney = new GameObject("EventPrizeMoney", typeof(RectTransform)).AddComponent<EventPrizeMoney>();
        eventInfo.prefabPrizeMoney.labelPrize = MakeChild<GameEnginePlayerAccountCurrencyLabelRepresentation>(eventInfo.prefabPrizeMoney, "labelPrize");
        challenges.prefabEventInfo = eventInfo;

        // The game modes menu opens the online menus; they are locked while the player is offline.
        var gameMode = (MenuGameMode)manager.menuGameMode;
        profile.menuGameModeSelect = gameMode;
        // The last argument sets both lockIfOffline and disableIfLocked, so online challenges,
        // friends and leaderboard are locked and disabled while offline, and the profile button
        // stays usable.
        MakeMenuButton(gameMode, "buttonOnlineChallenges", challenges, true);
        MakeMenuButton(gameMode, "buttonProfile", profile, false);
        MakeMenuButton(gameMode, "buttonFriends", friends, true);
        MakeMenuButton(gameMode, "buttonLeaderboard", leaderboard, true);

        // The header's message center button.
        MenuHeader header = Object.FindObjectOfType<MenuHeader>();
        // The header keeps the button's rect transform, not the MenuButton.
        header.panelMessageCenter = MakeMenuButton(header, "panelMessageCenter", messageCenter, false).GetComponent<RectTransform>();
    }

    /// <summary>
    /// Makes a named child under the parent, keeping local layout (worldPositionStays false).
    /// Preparation may already have added T, for example a ScrollRect asked for on a scroll view's
    /// object, so an existing T is returned before a new one is added. With T as Button, which no
    /// preparation adds, a fresh Button is added.
    /// </summary>
    static T MakeChild<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        EngineHost.PrepareSceneObject(go, typeof(T));
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A prefab of a list row: a focusable button.</summary>
    static Button MakeFocusableButton(string name)
    {
        // Preparing for GameEngineFocusable adds the Button it fetches before the focusable itself
        // is added, so the returned GetComponent<Button> always finds one.
        var go = new GameObject(name, typeof(RectTransform));
        EngineHost.PrepareSceneObject(go, typeof(GameEngineFocusable));
        go.AddComponent<GameEngineFocusable>();
        return go.GetComponent<Button>();
    }

    static PanelProfile MakePanelProfile(Component menu)
    {
        // Both the profile menu and the popup get their own panel this way, each with a rank
        // status child and the shared country-flag asset.
        PanelProfile panel = MakeChild<PanelProfile>(menu, "panelProfile");
        panel.rankStatus = MakeChild<RankStatus>(panel, "rankStatus");
        panel.countryFlags = Resources.Load<CountryFlags>("CountryFlags");
        return panel;
    }

    static MenuButton MakeMenuButton(Component parent, string name, Menu menuToOpen, bool lockIfOffline)
    {
        MenuButton button = MakeChild<MenuButton>(parent, name);
        button.menuToOpen = menuToOpen;
        button.lockIfOffline = lockIfOffline;
        button.disableIfLocked = lockIfOffline;
        return button;
    }

    /// <summary>
    /// Reparents controls that already exist under a panel, keeping their local position, so hiding
    /// or showing the panel covers them too.
    /// </summary>
    static void MoveInto(Component panel, params Component[] controls)
    {
        foreach (Component control in controls)
        {
            control.transform.SetParent(panel.transform, false);
        }
    }

    /// <summary>
    /// Gives existing buttons a focusable; the focusable fetches the Button already on that object.
    /// </summary>
    static void Focusable(params Component[] controls)
    {
        foreach (Component control in controls)
        {
            control.gameObject.AddComponent<GameEngineFocusable>();
        }
    }

    static void BindAccount(MenuManager manager)
    {
        var login = manager.menuLoginZendator;
        // Each login-menu panel gathers its own inputs and status label, so switching panels shows
        // only that form.
        MoveInto(login.panelLogin, login.inputLoginUserName, login.inputLoginPassword, login.labelStatusLogin,
            login.panelLoginFacebook, login.panelLoginGooglePlay, login.panelLoginGameCenter);
        MoveInto(login.panelRegister, login.inputRegisterUserName, login.inputRegisterEMail, login.inputRegisterPassword, login.labelStatusRegister);
        MoveInto(login.panelForgotPassword, login.inputForgotPasswordEMail, login.labelStatusForgotPassword);
        // Bind comes before BackKey because BackKey copies the button's onClick calls as they
        // stand; with the order reversed, the back key would run nothing.
        Bind(MakeChild<Button>(login, "buttonBack"), login, "OnBackClicked");
        BackKey(Child<Button>(login, "buttonBack"));
        Bind(MakeChild<Button>(login.panelLogin, "buttonLogin"), login, "OnLogin");
        Bind(MakeChild<Button>(login.panelLogin, "buttonRegister"), login, "OnShowRegisterPanel");
        Bind(MakeChild<Button>(login.panelLogin, "buttonForgotPassword"), login, "OnShowForgotPasswordPaneFl");
        Bind(MakeChild<Button>(login.panelLogin, "buttonCancel"), login, "OnCancel");
        // Bind on a GameObject reuses a Button already on the panel or adds one, so each social
        // login panel acts as a button.
        Bind(login.panelLoginFacebook.gameObject, login, "OnLoginFacebook");
        Bind(login.panelLoginGooglePlay.gameObject, login, "OnLoginGooglePlay");
        Bind(login.panelLoginGameCenter.gameObject, login, "OnLoginGameCenter");
        Bind(MakeChild<Button>(login.panelRegister, "buttonRegister"), login, "OnRegister");
        Bind(MakeChild<Button>(login.panelRegister, "buttonLogin"), login, "OnShowLoginPanel");
        Bind(MakeChild<Button>(login.panelRegister, "buttonCancel"), login, "OnCancel");
        Bind(MakeChild<Button>(login.panelForgotPassword, "buttonSend"), login, "OnSend");
        Bind(MakeChild<Button>(login.panelForgotPassword, "buttonCancel"), login, "OnCancel");

        var profile = (MenuPlayerProfile)manager.menuPlayerProfile;
        profile.menuLoginZendator = login;
        Bind(MakeChild<Button>(profile, "buttonBack"), profile, "OnBackClicked");
        BackKey(Child<Button>(profile, "buttonBack"));
        Bind(MakeChild<Button>(profile, "buttonHome"), profile, "OnHomeClicked");
        Bind(profile.buttonLinkZendatorID, profile, "OnLinkZendatorID");
        Bind(profile.buttonUnlinkZendatorID, profile, "OnUnlinkZendatorID");
        Bind(profile.buttonLinkToFacebook, profile, "OnLinkToFacebook");
        // The inner panel of the profile panel is the clickable area; it calls OnShareClicked on
        // the PanelProfile, not on the menu.
        Bind(profile.panelProfile.panelProfile.gameObject, profile.panelProfile, "OnShareClicked");

        var friends = (MenuFriends)manager.menuFriends;
        // The popup made in BuildAccount is reached here through the friends menu's field, so that
        // field must already be set when this runs.
        var popup = friends.menuProfilePopup;
        Bind(MakeChild<Button>(popup, "buttonBack"), popup, "OnBackClicked");
        BackKey(Child<Button>(popup, "buttonBack"));
        Bind(popup.panelProfile.panelProfile.gameObject, popup.panelProfile, "OnShareClicked");

        friends.menuLogin = login;
        // The add and back buttons get focusables before they are bound.
        Focusable(friends.buttonBack, friends.buttonAdd);
        // The username input, message and close button go under the add-friend panel, which is
        // opened with OnAddNewFriend and closed with OnAddNewFriendClose.
        MoveInto(friends.panelAddFriend, friends.inputUsername, friends.labelMessage, friends.buttonBackAddFriendPanel);
        Bind(friends.buttonBack, friends, "OnBackClicked");
        BackKey(friends.buttonBack);
        Bind(friends.buttonAdd, friends, "OnAddNewFriend");
        Bind(MakeChild<Button>(friends.panelAddFriend, "buttonSearch"), friends, "OnAddNewFriendSearch");
        Bind(friends.buttonBackAddFriendPanel, friends, "OnAddNewFriendClose");
        Bind(friends.panelFacebook.gameObject, friends, "OnConnectFacebook");
        Bind(friends.panelFacebookInvite.gameObject, friends, "OnInviteFacebookFriends");

        var leaderboard = (MenuLeaderboard)manager.menuLeaderboard;
        Focusable(leaderboard.buttonBack);
        Bind(leaderboard.buttonBack, leaderboard, "OnBackClicked");
        BackKey(leaderboard.buttonBack);
        Bind(MakeChild<Button>(leaderboard, "buttonHome"), leaderboard, "OnHomeClicked");

        var messageCenter = manager.menuMessageCenter;
        Focusable(messageCenter.buttonBack);
        Bind(messageCenter.buttonBack, messageCenter, "OnBackClicked");
        BackKey(messageCenter.buttonBack);
        Bind(MakeChild<Button>(messageCenter, "buttonHome"), messageCenter, "OnHomeClicked");
        // The prefab already has a Button from MakeFocusableButton, so Bind reuses it and the row
        // calls its own OnClicked.
        Bind(messageCenter.prefabNewsEntry.gameObject, messageCenter.prefabNewsEntry, "OnClicked");

        var notification = manager.menuNotificationPopup;
        // The notification popup's back panel serves as both the click target and the back key,
        // which is made after the bind so it copies OnBackClicked.
        Bind(notification.panelBack.gameObject, notification, "OnBackClicked");
        BackKey(notification.panelBack);
        Bind(notification.panelAction.gameObject, notification, "OnActionClicked");

        // These FindObjectOfType lookups need the prepare-match and match-result menus to exist
        // already; if either is missing, the chained assignment below throws.
        var challenges = Object.FindObjectOfType<MenuOnlineChallenges>();
        // An event's match is prepared by the prepare-match menu, and its result leads back to the events.
        var prepare = Object.FindObjectOfType<MenuPrepareMatch>();
        challenges.menuPrepareMatch = prepare;
        // The chained assignment first sets the match result's link and then gives the same menu
        // to the prepare-match menu, so both lead back to the online challenges.
        prepare.menuOnlineChallenges = Object.FindObjectOfType<MenuMatchResult>().menuOnlineChallenges = challenges;
        Bind(MakeChild<Button>(challenges, "buttonBack"), challenges, "OnBackClicked");
        BackKey(Child<Button>(challenges, "buttonBack"));
        Bind(MakeChild<Button>(challenges.panelEventCollectionInfo, "buttonClose"), challenges, "OnEventCollectionInfoClose");
        EventCollectionButton collectionButton = challenges.panelEventCollections.prefabEventCollectionButton;
        // The binding is made on the collection-button prefab itself, and its info child gets a
        // separate handler, OnInfoClicked.
        Bind(collectionButton.gameObject, collectionButton, "OnClicked");
        Bind(MakeChild<Button>(collectionButton, "buttonInfo"), collectionButton, "OnInfoClicked");
    }
}
