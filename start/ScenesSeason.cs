// The season part of the Menu scene: the division picker, the team picker and the season menu with
// its pages (next game, round table, knockout tree, finished, reset), and what their scene file binds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates the division picker, the team picker and the season menu, and links them together.
    /// It also adds three game-mode buttons that all open the same division picker; only the loaded
    /// GameModeDefinition tells the league, the season and the world cup apart.
    /// </summary>
    static void BuildSeason(MenuManager manager)
    {
        MenuSeasonSelect select = MakeMenu<MenuSeasonSelect>();
        MenuSeasonTeamSelect teamSelect = MakeMenu<MenuSeasonTeamSelect>();
        MenuSeason season = MakeMenu<MenuSeason>();
        // The game-mode menu's buttons to the league, the season and the world cup.
        var gameMode = (MenuGameMode)manager.menuGameMode;
        MakeGameModeButton(gameMode, "buttonLeague", select, "GameModes/GameModeLeague");
        MakeGameModeButton(gameMode, "buttonSeason", select, "GameModes/GameModeSeason");
        MakeGameModeButton(gameMode, "buttonWorldcup", select, "GameModes/GameModeWorldcup");

        select.menuSeasonTeamSelect = teamSelect;
        select.menuSeason = season;
        // The division list lives in a snap scroll view inside its panel, with its node prefab
        // loaded from Resources.
        select.panelSeasonSelectSeason = MakeChild<PanelSeasonSelectSeason>(select, "panelSeasonSelectSeason");
        select.panelSeasonSelectSeason.scrollView = MakeSnapScrollView(select.panelSeasonSelectSeason, "scrollView");
        // The asset is loaded as a GameObject and the node component is taken from it; a missing
        // asset makes Load return null and GetComponent throw NullReferenceException.
        select.panelSeasonSelectSeason.prefabNode = Resources.Load<GameObject>("PanelSeasonSelectSeasonNode").GetComponent<PanelSeasonSelectSeasonNode>();
        // No node is selected until the list is built.
        select.selectedDivision = select.panelSeasonSelectSeason.prefabNode;
        // The three info panels are kept as typed fields and also, through Rect, as RectTransforms
        // in panelSeasonInfos, in the order start, next round, complete.
        select.panelSeasonStart = MakeChild<PanelSeasonStart>(select, "panelSeasonStart");
        select.panelSeasonNextRound = MakeChild<PanelSeasonInfoNextGame>(select, "panelSeasonNextRound");
        select.panelSeasonComplete = MakeChild<PanelSeasonInfoComplete>(select, "panelSeasonComplete");
        select.panelSeasonInfos = new[] { Rect(select.panelSeasonStart), Rect(select.panelSeasonNextRound), Rect(select.panelSeasonComplete) };
        // Unlike the play menus' price panels, these are made with MakeChild alone, without the
        // coin mover and label that MakePriceInfo adds.
        select.panelPriceInfo = MakeChild<PanelPriceInfo>(select, "panelPriceInfo");

        teamSelect.menuSeason = season;
        teamSelect.panelDivisionInfo = MakeChild<PanelSeasonInfo>(teamSelect, "panelDivisionInfo");
        teamSelect.panelSeasonPrizeInfo = MakeChild<PanelSeasonPrizeInfo>(teamSelect, "panelSeasonPrizeInfo");
        teamSelect.panelSeasonSelectTeam = MakeChild<PanelSeasonSelectTeam>(teamSelect, "panelSeasonSelectTeam");
        teamSelect.panelSeasonSelectTeam.scrollView = MakeSnapScrollView(teamSelect.panelSeasonSelectTeam, "scrollView");
        teamSelect.panelSeasonSelectTeam.prefabNode = Resources.Load<GameObject>("PanelSeasonSelectTeamNode").GetComponent<PanelSeasonSelectTeamNode>();
        // The team selection starts out as the loaded prefab node, as the division picker's
        // selection does.
        teamSelect.selectedTeam = teamSelect.panelSeasonSelectTeam.prefabNode;
        teamSelect.panelPriceInfo = MakeChild<PanelPriceInfo>(teamSelect, "panelPriceInfo");
        // The options panel gets its difficulty button later in BindSeason, which creates and
        // binds it in one step.
        teamSelect.panelOptions = MakeChild<PanelOptions>(teamSelect, "panelOptions");

        season.menuSeasonTeamSelect = teamSelect;
        season.menuSeasonSelect = select;
        // The season menu has two price panels: one for the season and one for the single game.
        season.panelDivisionInfo = MakeChild<PanelSeasonInfo>(season, "panelDivisionInfo");
        season.panelPriceInfoSeason = MakeChild<PanelPriceInfo>(season, "panelPriceInfoSeason");
        season.panelPriceInfoGame = MakeChild<PanelPriceInfo>(season, "panelPriceInfoGame");
        // The pages lie side by side in the snap scroll view's content.
        season.scrollViewPanelSeasonInfos = MakeSnapScrollView(season, "scrollViewPanelSeasonInfos");
        // Every page is made a child of this content transform, so the creation order below is
        // their order in the view.
        Transform pages = season.scrollViewPanelSeasonInfos.GetComponent<ScrollRect>().content;
        season.panelSeasonInfoNextGame = MakeChild<PanelSeasonInfoNextGame>(pages, "panelSeasonInfoNextGame");
        season.panelSeasonInfoRoundTable = MakeChild<RectTransform>(pages, "panelSeasonInfoRoundTable");
        season.scrollViewRoundTable = MakeChild<GameEngineScrollView>(season.panelSeasonInfoRoundTable, "scrollViewRoundTable");
        // The chained assignment makes panelRoundTableContent and the round-table scroll rect's
        // content the same RectTransform.
        season.panelRoundTableContent = season.scrollViewRoundTable.GetComponent<ScrollRect>().content = MakeChild<RectTransform>(season.scrollViewRoundTable, "panelRoundTableContent");
        season.prefabRoundTableEntry = Resources.Load<GameObject>("PanelRoundTableEntry").GetComponent<PanelRoundTableEntry>();
        season.panelSeasonInfoKnockout = MakeChild<RectTransform>(pages, "panelSeasonInfoKnockout");
        // The tree's ties, found by name: seven columns of 4, 2, 1, 1, 1, 2 and 4.
        int[] ties = { 4, 2, 1, 1, 1, 2, 4 };
        // Builds fifteen nodes named PanelKnockoutNode_level.index; for example,
        // PanelKnockoutNode_5.1 is the second tie of level 5. The line loop below finds them by
        // these exact names, so it must run after this loop.
        for (int level = 0; level < ties.Length; level++)
        {
            for (int index = 0; index < ties[level]; index++)
            {
                PanelKnockoutNode node = MakeChild<PanelKnockoutNode>(season.panelSeasonInfoKnockout, "PanelKnockoutNode_" + level + "." + index);
                node.gameObject.AddComponent<Image>();
                node.logoTeamLeft = MakeChild<GameEngineSpriteResource>(node, "logoTeamLeft").GetComponent<Image>();
                node.logoTeamRight = MakeChild<GameEngineSpriteResource>(node, "logoTeamRight").GetComponent<Image>();
            }
        }
        // The tree's lines, from each tie to the one its winner goes on to, towards the final in the middle.
        for (int level = 0; level < ties.Length; level++)
        {
            // Levels 0 to 2 link to the next level and levels 4 to 6 to the previous one, so both
            // halves lead to level 3.
            int next = level < 3 ? level + 1 : level - 1;
            // The level != 3 test ends the loop at once for level 3, so fourteen lines are made in
            // all.
            for (int index = 0; index < ties[level] && level != 3; index++)
            {
                var line = MakeChild<GameEngineUILineConnection>(season.panelSeasonInfoKnockout, "Line_" + level + "." + index);
                line.from = (RectTransform)season.panelSeasonInfoKnockout.Find("PanelKnockoutNode_" + level + "." + index);
                // Integer division maps each tie to the tie it links to. At level 0, ties 2 and 3
                // give 2*2/4 = 1 and 3*2/4 = 1, so both link to PanelKnockoutNode_1.1. At level 4,
                // tie 0 gives 0*1/1 = 0 and links to PanelKnockoutNode_3.0. A name that Find
                // cannot match leaves that end null.
                line.to = (RectTransform)season.panelSeasonInfoKnockout.Find("PanelKnockoutNode_" + next + "." + index * ties[next] / ties[level]);
            }
        }
        season.panelSeasonInfoComplete = MakeChild<PanelSeasonInfoComplete>(pages, "panelSeasonInfoComplete");
        season.panelSeasonInfoReset = MakeChild<RectTransform>(pages, "panelSeasonInfoReset");
        // The label is made inside a button named buttonReset, which BindSeason finds under
        // panelSeasonInfoReset by that name.
        season.labelButtonReset = MakeChild<Text>(MakeChild<Button>(season.panelSeasonInfoReset, "buttonReset"), "labelButtonReset");
        season.labelButtonReset.text = "RESET SEASON";
        // Five pages in view order; the plain RectTransform pages go in directly, the typed ones
        // through Rect.
        season.panelSeasonInfos = new[] { Rect(season.panelSeasonInfoNextGame), season.panelSeasonInfoRoundTable, season.panelSeasonInfoKnockout, Rect(season.panelSeasonInfoComplete), season.panelSeasonInfoReset };

        // Every season menu gets a buttonHome. Only the team picker gets a buttonBack; the
        // division picker and the season menu go back through buttonPrev, bound in BindSeason.
        foreach (Menu menu in new Menu[] { select, teamSelect, season })
        {
            MakeChild<Button>(menu, "buttonHome");
        }
        MakeChild<Button>(teamSelect, "buttonBack");
        MakeChild<Button>(teamSelect, "buttonTeamManager");
        MakeChild<Button>(season, "buttonTeamManager");
    }

    /// <summary>
    /// Links the season menus to the game-mode, prepare-match and result menus, which belong to the
    /// play part of the scene, and binds their buttons. It expects main.backToMenus to be set
    /// already, since Concat throws ArgumentNullException on a null array.
    /// </summary>
    static void BindSeason(MenuManager manager)
    {
        var main = (MenuMain)manager.menuMain;
        MenuSeasonSelect select = Object.FindObjectOfType<MenuSeasonSelect>();
        MenuSeasonTeamSelect teamSelect = Object.FindObjectOfType<MenuSeasonTeamSelect>();
        MenuSeason season = Object.FindObjectOfType<MenuSeason>();
        // The way back leads to the game modes; the match is prepared by the prepare-match menu.
        Menu prepareMatch = Object.FindObjectOfType<MenuPrepareMatch>();
        // The chained assignments give all three menus the same game-mode menu and the same
        // prepare-match menu. FindObjectOfType returns null if no active MenuPrepareMatch is in
        // the scene.
        select.menuGameModeSelect = teamSelect.menuGameModeSelect = season.menuGameModeSelect = main.menuGameMode;
        select.menuGameSettings = teamSelect.menuGameSettings = season.menuGameSettings = prepareMatch;
        // After a season match the title menu passes on to the season.
        main.backToMenus = main.backToMenus.Concat(new Menu[] { season }).ToArray();
        // Besides the quick game menu set in BuildPlay, the result menu now also gets the season
        // menu.
        Object.FindObjectOfType<MenuMatchResult>().menuSeason = season;

        Bind(select.buttonNext, select, "OnNextClicked");
        Bind(select.buttonPrev, select, "OnBackClicked");
        BackKey(select.buttonPrev);
        Bind(Child<Button>(select, "buttonHome"), select, "OnHomeClicked");
        Bind(select.panelSeasonStart.buttonVideo, select, "OnVideoClicked");
        // The node prefabs are loaded once a run, so their buttons are bound once.
        PanelSeasonSelectSeasonNode divisionNode = select.panelSeasonSelectSeason.prefabNode;
        // A count of zero means the prefab's button has no persistent listener yet in this run.
        if (divisionNode.GetComponent<Button>().onClick.GetPersistentEventCount() == 0)
        {
            Bind(divisionNode.GetComponent<Button>(), divisionNode, "OnClicked");
        }

        Bind(teamSelect.buttonNext, teamSelect, "OnNextClicked");
        Bind(Child<Button>(teamSelect, "buttonBack"), teamSelect, "OnBackClicked");
        BackKey(Child<Button>(teamSelect, "buttonBack"));
        Bind(Child<Button>(teamSelect, "buttonHome"), teamSelect, "OnHomeClicked");
        Bind(Child<Button>(teamSelect, "buttonTeamManager"), teamSelect, "OnTeamManagerClicked");
        // buttonDifficulty is created here rather than in BuildSeason, and is bound to the options
        // panel itself rather than to the menu.
        Bind(MakeChild<Button>(teamSelect.panelOptions, "buttonDifficulty"), teamSelect.panelOptions, "OnDifficultyClicked");
        PanelSeasonSelectTeamNode teamNode = teamSelect.panelSeasonSelectTeam.prefabNode;
        if (teamNode.GetComponent<Button>().onClick.GetPersistentEventCount() == 0)
        {
            Bind(teamNode.GetComponent<Button>(), teamNode, "OnClicked");
        }

        Bind(season.buttonNext, season, "OnNextClicked");
        Bind(season.buttonPrev, season, "OnBackClicked");
        BackKey(season.buttonPrev);
        Bind(Child<Button>(season, "buttonHome"), season, "OnHomeClicked");
        Bind(Child<Button>(season, "buttonTeamManager"), season, "OnTeamManagerClicked");
        // The reset button is a child of the reset page, not of the season menu, so it is found
        // under panelSeasonInfoReset.
        Bind(Child<Button>(season.panelSeasonInfoReset, "buttonReset"), season, "OnRestartSeasonClicked");
    }

    /// <summary>A part of a scene object, found by its name.</summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        // Transform.Find matches a direct child's name or a slash-separated path. It returns null
        // when nothing matches, and the GetComponent call then throws NullReferenceException.
        return parent.transform.Find(name).GetComponent<T>();
    }

    static RectTransform Rect(Component component)
    {
        // Returns null for a component whose object has no RectTransform; it lets typed panels go
        // into RectTransform arrays.
        return component.GetComponent<RectTransform>();
    }
}
