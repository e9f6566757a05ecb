/*
 * Lets the player pick a team for the division stored in the profile and then starts that season.
 * OnMenuOpening sets difficulty 1 and connects the options panel, then BuildTeams restores the
 * team last chosen for this mode and division from the plist. SelectTeam and UpdateOptions both
 * refresh the price and XP for the current team and difficulty. OnNextClicked writes the team, the
 * running flag and the difficulty to SeasonManager, saves them, and opens the season menu, where
 * MenuSeasonSelect will then treat the division as running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;



public class MenuSeasonTeamSelect : Menu
{
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public Menu menuSeason;

    public Text labelHeader;
    public PanelSeasonInfo panelDivisionInfo;
    public PanelSeasonPrizeInfo panelSeasonPrizeInfo;
    public PanelSeasonSelectTeam panelSeasonSelectTeam;
    public PanelSeasonSelectTeamNode selectedTeam;
    public Button buttonNext;
    public PanelPriceInfo panelPriceInfo;
    public PanelOptions panelOptions;
    public Text labelXP;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // Each change in the options panel calls UpdateOptions, so the price and XP follow the
        // chosen difficulty.
        panelOptions.onOptionsChanged = UpdateOptions;

        panelOptions.panelMatchTime.gameObject.SetActive(false);

        panelDivisionInfo.SetDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        // Difficulty is reset to 1 before BuildTeams, so the first SelectTeam prices the team at
        // level 1.
        GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = 1;

        BuildTeams();
        VerifySelection();
        panelOptions.UpdateOptions();
    }

    void BuildTeams()
    {
        // Teams are listed in name order.
        List<TeamDefinition> teamDefinitions = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.TeamsSortedName;

        panelSeasonSelectTeam.SetTeams(teamDefinitions);
        panelSeasonSelectTeam.onTeamSelected = OnTeamSelected;

        // The key adds the seasonID to the per-mode division key. Mode "League" and seasonID "S1"
        // give "League_DivisionS1_Team", so each division keeps its own saved team.
        TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(String.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division" +
                                                                          GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_Team"));
        selectedTeam = panelSeasonSelectTeam.GetTeamNode(teamDefinition);
        // If the saved team is missing or not in this division, the first team node is used, so
        // selectedTeam is set before SelectTeam reads its teamDefinition.
        if (selectedTeam == null)
        {
            selectedTeam = panelSeasonSelectTeam.GetFirstTeamNode();
        }

        SelectTeam(selectedTeam);
        panelSeasonSelectTeam.scrollView.EnsureFirstVisible(selectedTeam.transform, false);
    }

    public void OnTeamSelected(PanelSeasonSelectTeamNode teamNode)
    {
        if (selectedTeam == teamNode)
        {
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(String.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division" +
                                                         GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonID + "_Team",
                                                         teamNode.teamDefinition.uniqueID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectTeam(teamNode);
    }


    /// <summary>
    /// Unlike UpdateOptions, this reads selectedTeam.teamDefinition directly and needs a non-null
    /// node.
    /// </summary>
    public void SelectTeam(PanelSeasonSelectTeamNode team)
    {
        selectedTeam = team;
        panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    public void UpdateOptions()
    {
        // Also runs from the options callback, which can come before a team is chosen, so a null
        // team is passed as null.
        panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, (selectedTeam == null) ? null : selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, (selectedTeam == null) ? null : selectedTeam.teamDefinition, null, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel) + "XP";
    }

    void VerifySelection()
    {
        if (selectedTeam == null)
        {
            buttonNext.interactable = false;
        }
        else
        {
            buttonNext.interactable = true;
        }
    }

    /// <summary>
    /// The order matters. The team, the running flag and the difficulty are set on the division
    /// before SaveDivision saves them, and only then is the start analytics event sent.
    /// </summary>
    public void OnNextClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        GameEngineSingleton<SeasonManager>.Instance.SetSeasonTeam(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, selectedTeam.teamDefinition);
        GameEngineSingleton<SeasonManager>.Instance.SetSeasonRunning(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, true);
        GameEngineSingleton<SeasonManager>.Instance.SetSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        GameEngineSingleton<SeasonManager>.Instance.SaveDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Start");
        // The profile team is set so the season menu has the team without asking SeasonManager
        // again.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeam.teamDefinition;

        menuManager.ShowMenu(menuSeason);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Back goes to the previous menu, where the other buttons open a fixed menu.
        menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnTeamManagerClicked()
    {

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // The team is chosen before the editor opens, and the tab is set after ShowMenu.
        menuManager.menuTeamEditor.Select(selectedTeam.teamDefinition);
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }
}
