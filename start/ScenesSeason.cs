// The season part of the Menu scene: the division picker, the team picker and the season menu with
// its pages (next game, round table, knockout tree, finished, reset), and what their scene file binds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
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
        select.panelSeasonSelectSeason = Part<PanelSeasonSelectSeason>(select, "panelSeasonSelectSeason");
        select.panelSeasonSelectSeason.scrollView = SnapScrollView(select.panelSeasonSelectSeason, "scrollView");
        select.panelSeasonSelectSeason.prefabNode = Resources.Load<GameObject>("PanelSeasonSelectSeasonNode").GetComponent<PanelSeasonSelectSeasonNode>();
        // No node is selected until the list is built.
        select.selectedDivision = select.panelSeasonSelectSeason.prefabNode;
        select.panelSeasonStart = Part<PanelSeasonStart>(select, "panelSeasonStart");
        select.panelSeasonNextRound = Part<PanelSeasonInfoNextGame>(select, "panelSeasonNextRound");
        select.panelSeasonComplete = Part<PanelSeasonInfoComplete>(select, "panelSeasonComplete");
        select.panelSeasonInfos = new[] { Rect(select.panelSeasonStart), Rect(select.panelSeasonNextRound), Rect(select.panelSeasonComplete) };
        select.panelPriceInfo = Part<PanelPriceInfo>(select, "panelPriceInfo");

        teamSelect.menuSeason = season;
        teamSelect.panelDivisionInfo = Part<PanelSeasonInfo>(teamSelect, "panelDivisionInfo");
        teamSelect.panelSeasonPrizeInfo = Part<PanelSeasonPrizeInfo>(teamSelect, "panelSeasonPrizeInfo");
        teamSelect.panelSeasonSelectTeam = Part<PanelSeasonSelectTeam>(teamSelect, "panelSeasonSelectTeam");
        teamSelect.panelSeasonSelectTeam.scrollView = SnapScrollView(teamSelect.panelSeasonSelectTeam, "scrollView");
        teamSelect.panelSeasonSelectTeam.prefabNode = Resources.Load<GameObject>("PanelSeasonSelectTeamNode").GetComponent<PanelSeasonSelectTeamNode>();
        teamSelect.selectedTeam = teamSelect.panelSeasonSelectTeam.prefabNode;
        teamSelect.panelPriceInfo = Part<PanelPriceInfo>(teamSelect, "panelPriceInfo");
        teamSelect.panelOptions = Part<PanelOptions>(teamSelect, "panelOptions");

        season.menuSeasonTeamSelect = teamSelect;
        season.menuSeasonSelect = select;
        season.panelDivisionInfo = Part<PanelSeasonInfo>(season, "panelDivisionInfo");
        season.panelPriceInfoSeason = Part<PanelPriceInfo>(season, "panelPriceInfoSeason");
        season.panelPriceInfoGame = Part<PanelPriceInfo>(season, "panelPriceInfoGame");
        // The pages lie side by side in the snap scroll view's content.
        season.scrollViewPanelSeasonInfos = SnapScrollView(season, "scrollViewPanelSeasonInfos");
        Transform pages = season.scrollViewPanelSeasonInfos.GetComponent<ScrollRect>().content = Part<RectTransform>(season.scrollViewPanelSeasonInfos, "content");
        season.panelSeasonInfoNextGame = Part<PanelSeasonInfoNextGame>(pages, "panelSeasonInfoNextGame");
        season.panelSeasonInfoRoundTable = Part<RectTransform>(pages, "panelSeasonInfoRoundTable");
        season.scrollViewRoundTable = Part<GameEngineScrollView>(season.panelSeasonInfoRoundTable, "scrollViewRoundTable");
        season.panelRoundTableContent = season.scrollViewRoundTable.GetComponent<ScrollRect>().content = Part<RectTransform>(season.scrollViewRoundTable, "panelRoundTableContent");
        season.prefabRoundTableEntry = Resources.Load<GameObject>("PanelRoundTableEntry").GetComponent<PanelRoundTableEntry>();
        season.panelSeasonInfoKnockout = Part<RectTransform>(pages, "panelSeasonInfoKnockout");
        // The tree's ties, found by name: seven columns of 4, 2, 1, 1, 1, 2 and 4.
        int[] ties = { 4, 2, 1, 1, 1, 2, 4 };
        for (int level = 0; level < ties.Length; level++)
        {
            for (int index = 0; index < ties[level]; index++)
            {
                PanelKnockoutNode node = Part<PanelKnockoutNode>(season.panelSeasonInfoKnockout, "PanelKnockoutNode_" + level + "." + index);
                node.gameObject.AddComponent<Image>();
                node.logoTeamLeft = Part<GameEngineSpriteResource>(node, "logoTeamLeft").GetComponent<Image>();
                node.logoTeamRight = Part<GameEngineSpriteResource>(node, "logoTeamRight").GetComponent<Image>();
            }
        }
        // The tree's lines, from each tie to the one its winner goes on to, towards the final in the middle.
        for (int level = 0; level < ties.Length; level++)
        {
            int next = level < 3 ? level + 1 : level - 1;
            for (int index = 0; index < ties[level] && level != 3; index++)
            {
                var line = Part<GameEngineUILineConnection>(season.panelSeasonInfoKnockout, "Line_" + level + "." + index);
                line.from = (RectTransform)season.panelSeasonInfoKnockout.Find("PanelKnockoutNode_" + level + "." + index);
                line.to = (RectTransform)season.panelSeasonInfoKnockout.Find("PanelKnockoutNode_" + next + "." + index * ties[next] / ties[level]);
            }
        }
        season.panelSeasonInfoComplete = Part<PanelSeasonInfoComplete>(pages, "panelSeasonInfoComplete");
        season.panelSeasonInfoReset = Part<RectTransform>(pages, "panelSeasonInfoReset");
        season.labelButtonReset = Part<Text>(Part<Button>(season.panelSeasonInfoReset, "buttonReset"), "labelButtonReset");
        season.labelButtonReset.text = "RESET SEASON";
        season.panelSeasonInfos = new[] { Rect(season.panelSeasonInfoNextGame), season.panelSeasonInfoRoundTable, season.panelSeasonInfoKnockout, Rect(season.panelSeasonInfoComplete), season.panelSeasonInfoReset };

        foreach (Menu menu in new Menu[] { select, teamSelect, season })
        {
            Part<Button>(menu, "buttonHome");
        }
        Part<Button>(teamSelect, "buttonBack");
        Part<Button>(teamSelect, "buttonTeamManager");
        Part<Button>(season, "buttonTeamManager");
    }

    static void BindSeason(MenuManager manager)
    {
        var main = (MenuMain)manager.menuMain;
        MenuSeasonSelect select = Object.FindObjectOfType<MenuSeasonSelect>();
        MenuSeasonTeamSelect teamSelect = Object.FindObjectOfType<MenuSeasonTeamSelect>();
        MenuSeason season = Object.FindObjectOfType<MenuSeason>();
        // The way back leads to the game modes; the match is prepared by the prepare-match menu where
        // the scene has one.
        Menu prepareMatch = Object.FindObjectsOfType<Menu>().FirstOrDefault(m => m.name == "MenuPrepareMatch");
        select.menuGameModeSelect = teamSelect.menuGameModeSelect = season.menuGameModeSelect = main.menuGameMode;
        if (prepareMatch != null)
        {
            select.menuGameSettings = teamSelect.menuGameSettings = season.menuGameSettings = prepareMatch;
        }
        // After a season match the title menu passes on to the season.
        main.backToMenus = main.backToMenus.Concat(new Menu[] { season }).ToArray();
        Object.FindObjectOfType<MenuMatchResult>().menuSeason = season;

        Bind(select.buttonNext, select, "OnNextClicked");
        Bind(select.buttonPrev, select, "OnBackClicked");
        Bind(Child<Button>(select, "buttonHome"), select, "OnHomeClicked");
        Bind(select.panelSeasonStart.buttonVideo, select, "OnVideoClicked");
        // The node prefabs are loaded once a run, so their buttons are bound once.
        PanelSeasonSelectSeasonNode divisionNode = select.panelSeasonSelectSeason.prefabNode;
        if (divisionNode.GetComponent<Button>().onClick.GetPersistentEventCount() == 0)
        {
            Bind(divisionNode.GetComponent<Button>(), divisionNode, "OnClicked");
        }

        Bind(teamSelect.buttonNext, teamSelect, "OnNextClicked");
        Bind(Child<Button>(teamSelect, "buttonBack"), teamSelect, "OnBackClicked");
        Bind(Child<Button>(teamSelect, "buttonHome"), teamSelect, "OnHomeClicked");
        Bind(Child<Button>(teamSelect, "buttonTeamManager"), teamSelect, "OnTeamManagerClicked");
        PanelSeasonSelectTeamNode teamNode = teamSelect.panelSeasonSelectTeam.prefabNode;
        if (teamNode.GetComponent<Button>().onClick.GetPersistentEventCount() == 0)
        {
            Bind(teamNode.GetComponent<Button>(), teamNode, "OnClicked");
        }

        Bind(season.buttonNext, season, "OnNextClicked");
        Bind(season.buttonPrev, season, "OnBackClicked");
        Bind(Child<Button>(season, "buttonHome"), season, "OnHomeClicked");
        Bind(Child<Button>(season, "buttonTeamManager"), season, "OnTeamManagerClicked");
        Bind(Child<Button>(season.panelSeasonInfoReset, "buttonReset"), season, "OnRestartSeasonClicked");
    }

    /// <summary>A snap scroll view with its page dots (one dot that the indicators copy for each page).</summary>
    static GameEngineSnapScrollView SnapScrollView(Component parent, string name)
    {
        GameEngineSnapScrollView view = Part<GameEngineSnapScrollView>(parent, name);
        view.scrollIndicators = Part<GameEngineScrollIndicators>(view, "scrollIndicators");
        view.scrollIndicators.content = view.scrollIndicators.transform;
        Part<Image>(view.scrollIndicators, "dot");
        return view;
    }

    /// <summary>A part of a menu or panel: a child object with the component, readied as the scene loader readies it.</summary>
    static T Part<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        EngineHost.PrepareSceneObject(go, typeof(T));
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        return parent.transform.Find(name).GetComponent<T>();
    }

    static RectTransform Rect(Component component)
    {
        return component.GetComponent<RectTransform>();
    }
}
