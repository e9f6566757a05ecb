using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team editor: shows the selected team of a division on tabs. Callers select the team before they
/// show the menu and pick the tab after, since opening starts on the team tab.
/// </summary>
public class MenuTeamEditor : Menu
{
    public enum Tab
    {
        Team,
        ChangePlayers
    }

    public Text labelDivisionName;
    public Text labelTeamName;
    public RectTransform panelTabTeam;
    public RectTransform panelTabChangePlayers;
    public Text labelPlayers;

    [HideInInspector]
    public DivisionDefinition selectedDivision;
    [HideInInspector]
    public TeamDefinition selectedTeam;
    [HideInInspector]
    public Tab selectedTab;

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        UpdateTeam();
        ShowTab(Tab.Team);
    }

    public void SelectDivisionAndTeam(DivisionDefinition division, TeamDefinition team)
    {
        selectedDivision = division;
        selectedTeam = team;
        UpdateTeam();
    }

    /// <summary>
    /// Keeps the selected division when it holds the team, else takes the first season division
    /// that lists it.
    /// </summary>
    public void Select(TeamDefinition team)
    {
        selectedTeam = team;
        if (selectedDivision == null || selectedDivision.teams == null || !selectedDivision.teams.Contains(team))
        {
            selectedDivision = null;
            foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
            {
                if (division.teams != null && division.teams.Contains(team))
                {
                    selectedDivision = division;
                    break;
                }
            }
        }
        UpdateTeam();
    }

    public void ShowTab(Tab tab)
    {
        selectedTab = tab;
        panelTabTeam.gameObject.SetActive(tab == Tab.Team);
        panelTabChangePlayers.gameObject.SetActive(tab == Tab.ChangePlayers);
    }

    public void UpdateTeam()
    {
        labelDivisionName.text = selectedDivision != null ? selectedDivision.seasonName.ToUpper() : string.Empty;
        labelTeamName.text = selectedTeam != null ? selectedTeam.nameTeam.ToUpper() : string.Empty;

        // One line a player: shirt number and name.
        StringBuilder players = new StringBuilder();
        if (selectedTeam != null && selectedTeam.players != null)
        {
            foreach (PlayerDefinition player in selectedTeam.players)
            {
                if (player != null)
                {
                    players.AppendLine(player.no + " " + player.playerName);
                }
            }
        }
        labelPlayers.text = players.ToString();
    }

    public void OnTabTeamClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowTab(Tab.Team);
    }

    public void OnTabChangePlayersClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowTab(Tab.ChangePlayers);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }
}
