using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team editor: shows the selected team of a division on tabs. Callers select the team before they
/// show the menu and pick the tab after, since opening starts on the team tab. The player renames a
/// player and picks the team's dress; the edits are kept in storage and put back on the teams when
/// the menu scene loads.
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
    public InputField inputPlayerName;
    public ChangeDress changeDress;
    public Text labelDress;

    [HideInInspector]
    public DivisionDefinition selectedDivision;
    [HideInInspector]
    public TeamDefinition selectedTeam;
    [HideInInspector]
    public int selectedPlayer;

    public override void Awake()
    {
        base.Awake();

        LoadEdits();
    }

    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        // Opened without a selection, it edits the team of the next match, else the first team.
        if (selectedTeam == null)
        {
            Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1 ?? GameEngineSingleton<GameProfile>.Instance.seasonDefinitions[0].teams[0]);
        }
        UpdateTeam();
        ShowTab(Tab.Team);
    }

    static string PlayerNameKey(TeamDefinition team, int index)
    {
        return "TeamEditor_PlayerName_" + team.uniqueID + "_" + index;
    }

    static string DressKey(TeamDefinition team)
    {
        return "TeamEditor_Dress_" + team.uniqueID;
    }

    /// <summary>
    /// Puts the stored player names and dresses back on the teams of the divisions.
    /// </summary>
    void LoadEdits()
    {
        GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach (TeamDefinition team in division.teams)
            {
                for (int i = 0; i < team.players.Length; i++)
                {
                    string name = plist.getString(PlayerNameKey(team, i));
                    if (!string.IsNullOrEmpty(name))
                    {
                        team.players[i].playerName = name;
                    }
                }
                string dress = plist.getString(DressKey(team));
                foreach (Material material in team.materialDresses)
                {
                    if (material.name == dress)
                    {
                        team.selectedMaterialTeam1 = material;
                    }
                }
            }
        }
    }

    public void SelectDivisionAndTeam(DivisionDefinition division, TeamDefinition team)
    {
        selectedDivision = division;
        selectedTeam = team;
        selectedPlayer = 0;
        UpdateTeam();
    }

    /// <summary>
    /// Keeps the selected division when it holds the team, else takes the first season division
    /// that lists it.
    /// </summary>
    public void Select(TeamDefinition team)
    {
        selectedTeam = team;
        selectedPlayer = 0;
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

        if (selectedTeam != null)
        {
            inputPlayerName.text = selectedTeam.players[selectedPlayer].playerName;
            changeDress.teamDefinition = selectedTeam;
            changeDress.SetSelectedDress(selectedTeam.selectedMaterialTeam1);
            labelDress.text = changeDress.selectedDress.name.ToUpper();
        }
    }

    public void OnPrevPlayerClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        selectedPlayer = (selectedPlayer + selectedTeam.players.Length - 1) % selectedTeam.players.Length;
        UpdateTeam();
    }

    public void OnNextPlayerClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        selectedPlayer = (selectedPlayer + 1) % selectedTeam.players.Length;
        UpdateTeam();
    }

    /// <summary>
    /// Renames the selected player; an empty name gives the player the default name back.
    /// </summary>
    public void OnPlayerNameChanged(string name)
    {
        selectedTeam.players[selectedPlayer].playerName = name;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(PlayerNameKey(selectedTeam, selectedPlayer), name);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        UpdateTeam();
    }

    public void OnPrevDressClicked()
    {
        changeDress.PrevDress();
        SaveDress();
    }

    public void OnNextDressClicked()
    {
        changeDress.NextDress();
        SaveDress();
    }

    // The chosen dress is the one the team wears in its next match.
    void SaveDress()
    {
        selectedTeam.selectedMaterialTeam1 = changeDress.selectedDress;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(DressKey(selectedTeam), changeDress.selectedDress.name);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        UpdateTeam();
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
