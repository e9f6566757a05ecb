// The Menu scene's play menus: the game modes, the quick game, the prepare-match menu and the match result.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates the quick game, prepare-match and match result menus, then links them to each other
    /// and to the existing game-mode and title menus. BindPlay later finds children by the names
    /// given here, so renaming one side alone makes that lookup return null.
    /// </summary>
    static void BuildPlay(MenuManager manager)
    {
        // The cast throws InvalidCastException if manager.menuGameMode is not a MenuGameMode; the
        // season and shop parts cast it the same way.
        var gameMode = (MenuGameMode)manager.menuGameMode;
        var quickGame = MakeMenu<MenuQuickGame>();
        var prepare = MakeMenu<MenuPrepareMatch>();
        var result = MakeMenu<MenuMatchResult>();
        MakeChild<Button>(gameMode, "buttonBack");
        // Resources.Load returns null when no GameModeDefinition sits at that path, and the button
        // is then left with no definition.
        MakeGameModeButton(gameMode, "buttonQuickGame", quickGame, "GameModes/GameModeQuickGame");

        // From the quick game, going back leads to the game-mode menu and going on leads to the
        // prepare-match menu.
        quickGame.menuGameModeSelect = gameMode;
        quickGame.menuGameSettings = prepare;
        // Home and away each get their own league and team picker, built the same way and told
        // apart on screen only by the title text.
        quickGame.panelTeamLeagueSelectLeagueHome = MakeTeamLeagueSelect(quickGame, "panelTeamLeagueSelectLeagueHome", "HOME");
        quickGame.panelTeamLeagueSelectLeagueAway = MakeTeamLeagueSelect(quickGame, "panelTeamLeagueSelectLeagueAway", "AWAY");
        quickGame.panelPriceInfo = MakePriceInfo(quickGame, "panelPriceInfo");
        MakeChild<Button>(quickGame, "buttonHome");

        prepare.teamLeft = MakeChild<PanelTeamLeagueSelectTeamNode>(prepare, "teamLeft");
        prepare.teamRight = MakeChild<PanelTeamLeagueSelectTeamNode>(prepare, "teamRight");
        prepare.panelPriceInfo = MakePriceInfo(prepare, "panelPriceInfo");
        prepare.panelFeePrizeInfo = MakeChild<PanelFeePrizeInfo>(prepare, "panelFeePrizeInfo");
        // The fee and prize panels sit inside panelFeePrizeInfo, and each gets its own coin mover
        // and price label from MakePriceInfo.
        prepare.panelFeePrizeInfo.panelFeeInfo = MakePriceInfo(prepare.panelFeePrizeInfo, "panelFeeInfo");
        prepare.panelFeePrizeInfo.panelPrizeInfo = MakePriceInfo(prepare.panelFeePrizeInfo, "panelPrizeInfo");
        MakeChild<Button>(prepare, "buttonHome");

        result.menuQuickGame = quickGame;
        // The fields keep the Image on the same object as the sprite-resource component, not that
        // component itself; GetComponent gives null if that object has no Image.
        result.imageTeamLogoLeft = MakeChild<GameEngineSpriteResource>(result, "imageTeamLogoLeft").GetComponent<Image>();
        result.imageTeamLogoRight = MakeChild<GameEngineSpriteResource>(result, "imageTeamLogoRight").GetComponent<Image>();
        // All seven rows are named "resultStat", so a lookup by name cannot tell them apart. They
        // are reached only through these fields, and only their title text differs.
        result.resultStatGoals = MakeResultsStat(result, "GOALS");
        result.resultStatPossession = MakeResultsStat(result, "POSSESSION");
        result.resultStatShots = MakeResultsStat(result, "SHOTS ON GOAL");
        result.resultStatPasses = MakeResultsStat(result, "PASSES");
        result.resultStatPassesCompleted = MakeResultsStat(result, "PASSES COMPLETED");
        result.resultStatCorners = MakeResultsStat(result, "CORNERS");
        result.resultStatPenalties = MakeResultsStat(result, "PENALTIES");
        result.panelPriceInfo = MakePriceInfo(result, "panelPriceInfo");
        // Only the prefab is loaded here; nothing is instantiated from it in this method.
        result.prefabTopPlayer = Resources.Load<PanelResultsTopPlayer>("PanelResultsTopPlayer");
        result.scrollView = MakeSnapScrollView(result, "scrollView");
        // The cast holds because MakeSnapScrollView sets the scroll rect's content to a
        // RectTransform child.
        result.panelContent = (RectTransform)result.scrollView.GetComponent<ScrollRect>().content;
        MakeChild<Button>(result, "buttonBack");
        MakeChild<Button>(result, "buttonHome");
        // This handler gets its listener to OnSubmitClicked in BindPlay, which finds it through
        // the name "keySubmit".
        GameEngineKeyHandler submit = MakeChild<GameEngineKeyHandler>(result, "keySubmit");
        submit.actionIDs = new[] { Defs.GameEngineInputActionID.UISubmit };
        submit.onlyIfSelected = false;

        // The match returns to the result menu by its name.
        var main = (MenuMain)manager.menuMain;
        // The null check covers the first append, starting from an empty array. Concat and ToArray
        // build a new array, so entries keep the order in which the parts append them. BindSeason
        // appends the season menu to this array and expects it to exist already.
        main.backToMenus = (main.backToMenus ?? new Menu[0]).Concat(new Menu[] { result }).ToArray();
    }

    /// <summary>A button of the game-mode menu: it sets its game mode and opens its menu. The other modes' parts
    /// of the scene add theirs to manager.menuGameMode with it, after BuildPlay.</summary>
    static MenuButton MakeGameModeButton(MenuGameMode gameMode, string name, Menu menuToOpen, string gameModeDefinition)
    {
        MenuButton button = MakeChild<MenuButton>(gameMode, name);
        button.menuToOpen = menuToOpen;
        // A wrong path leaves gameModeDefinition null, since Resources.Load returns null for a
        // missing asset.
        button.gameModeDefinition = Resources.Load<GameModeDefinition>(gameModeDefinition);
        return button;
    }

    static GameEngineSnapScrollView MakeSnapScrollView(Component parent, string name)
    {
        // Builds a snap scroll view whose ScrollRect content is a child named "content", plus a
        // page-dot row. The result view and every picker share this layout.
        GameEngineSnapScrollView scrollView = MakeChild<GameEngineSnapScrollView>(parent, name);
        scrollView.GetComponent<ScrollRect>().content = MakeChild<RectTransform>(scrollView, "content");
        // A page dot, copied for each page.
        scrollView.scrollIndicators = MakeChild<GameEngineScrollIndicators>(scrollView, "scrollIndicators");
        // The indicators' content is their own transform, which is the parent of the indicator
        // image made next.
        scrollView.scrollIndicators.content = scrollView.scrollIndicators.transform;
        MakeChild<Image>(scrollView.scrollIndicators, "indicator");
        return scrollView;
    }

    /// <summary>One side of the quick game: the league picker and the team picker.</summary>
    static PanelTeamLeagueSelect MakeTeamLeagueSelect(Component parent, string name, string title)
    {
        // The picker holds a league list in a snap scroll view and a team list; neither list has
        // entries here, only the loaded node prefabs.
        PanelTeamLeagueSelect select = MakeChild<PanelTeamLeagueSelect>(parent, name);
        MakeChild<Text>(select, "title").text = title;
        select.panelLeagueSelect = MakeChild<PanelLeagueSelect>(select, "panelLeagueSelect");
        select.panelLeagueSelect.scrollView = MakeSnapScrollView(select.panelLeagueSelect, "scrollView");
        select.panelLeagueSelect.prefabLeagueNode = Resources.Load<PanelTeamLeagueSelectLeagueNode>("PanelTeamLeagueSelectLeagueNode");
        select.panelTeamSelect = MakeChild<PanelTeamSelect>(select, "panelTeamSelect");
        select.panelTeamSelect.prefabTeamNode = Resources.Load<PanelTeamLeagueSelectTeamNode>("PanelTeamLeagueSelectTeamNode");
        return select;
    }

    static PanelPriceInfo MakePriceInfo(Component parent, string name)
    {
        // Every price panel made here gets a coin mover with the Coin prefab and a price label.
        // The season menus make their PanelPriceInfo with MakeChild alone, without these parts.
        PanelPriceInfo price = MakeChild<PanelPriceInfo>(parent, name);
        price.coinMover = MakeChild<CoinMover>(price, "coinMover");
        price.coinMover.prefabCoin = Resources.Load<Coin>("Coin");
        price.labelPrice = MakeChild<Text>(price, "labelPrice");
        // The prepare-match menu fades the price in.
        price.labelPrice.gameObject.AddComponent<CanvasGroup>();
        return price;
    }

    /// <summary>A row of the match statistics, under its title.</summary>
    static PanelResultsStat MakeResultsStat(Component parent, string title)
    {
        // Every row gets the same object name; only its title child differs.
        PanelResultsStat stat = MakeChild<PanelResultsStat>(parent, "resultStat");
        MakeChild<Text>(stat, "title").text = title;
        return stat;
    }

    /// <summary>
    /// Binds the play menus' buttons to handler methods named by string, so each name must match a
    /// method on the given target. FindObjectOfType finds only active objects and returns null
    /// otherwise, after which the field reads throw NullReferenceException. Fields such as
    /// buttonNext, buttonPrev and buttonTeamManager are not set by BuildPlay and must be assigned
    /// before this runs.
    /// </summary>
    static void BindPlay(MenuManager manager)
    {
        var gameMode = (MenuGameMode)manager.menuGameMode;
        // The game-mode menu comes from the manager, while the other three menus are looked up by
        // type in the loaded scene.
        Bind(gameMode.transform.Find("buttonBack").gameObject, gameMode, "OnBackClicked");
        BackKey(Child<Button>(gameMode, "buttonBack"));

        var quickGame = Object.FindObjectOfType<MenuQuickGame>();
        Bind(quickGame.buttonNext, quickGame, "OnNextClicked");
        Bind(quickGame.buttonPrev, quickGame, "OnPrevClicked");
        BackKey(quickGame.buttonPrev);
        Bind(quickGame.buttonTeamManager, quickGame, "OnTeamManagerClicked");
        Bind(quickGame.button2Players, quickGame, "On2PlayerButtonClicked");
        Bind(quickGame.transform.Find("buttonHome").gameObject, quickGame, "OnHomeClicked");

        var prepare = Object.FindObjectOfType<MenuPrepareMatch>();
        Bind(prepare.buttonPrev, prepare, "OnBackClicked");
        BackKey(prepare.buttonPrev);
        Bind(prepare.transform.Find("buttonHome").gameObject, prepare, "OnHomeClicked");

        var result = Object.FindObjectOfType<MenuMatchResult>();
        Bind(result.buttonNext, result, "OnNextClicked");
        Bind(result.buttonTeamManager, result, "OnTeamManagerClicked");
        Bind(result.transform.Find("buttonBack").gameObject, result, "OnBackClicked");
        BackKey(Child<Button>(result, "buttonBack"));
        Bind(result.transform.Find("buttonHome").gameObject, result, "OnHomeClicked");
        // The result menu's submit key handler calls OnSubmitClicked through its onKeyDown event.
        result.transform.Find("keySubmit").GetComponent<GameEngineKeyHandler>().onKeyDown.AddPersistentListener(result, "OnSubmitClicked");
    }
}
