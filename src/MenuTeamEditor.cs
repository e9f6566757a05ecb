using System.IO;
using System.Text;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team editor: shows the selected team of a division on tabs. Callers select the team before they
/// show the menu and pick the tab after, since opening starts on the team tab. The player renames a
/// player and picks the team's dress; the edits are kept in storage and put back on the teams when
/// the menu scene loads. On CHANGE PLAYERS a picked player gets a picked character the player owns
/// (deployed), or loses his (revoked: the character's use is consumed); deployments come back once
/// the inventory holds their instances. The team's name, short name and logo and the league's name,
/// logo and ball are customized too (pictures from the gallery) until RESET gives the data's back.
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
    public RectTransform panelTeamNode;
    public TeamNode prefabTeamNode;
    public RectTransform panelPlayerNodes;
    public PlayerNodeSmall prefabPlayerNode;
    public RectTransform panelCharacters;
    public Button prefabCharacterNode;
    public InputField inputTeamName;
    public InputField inputTeamShortName;
    public InputField inputDivisionName;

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
        LoadDeployments();
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated += LoadDeployments;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += LoadDivisionNames;
    }

    void OnDestroy()
    {
        GameEnginePlayerAccount<PlayerAccount>.onInventoryUpdated -= LoadDeployments;
        GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= LoadDivisionNames;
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

    static string TeamNameKey(TeamDefinition team)
    {
        return "TeamEditor_TeamName_" + team.uniqueID;
    }

    static string ShortNameKey(TeamDefinition team)
    {
        return "TeamEditor_ShortName_" + team.uniqueID;
    }

    static string DeployKey(TeamDefinition team, int index)
    {
        return "TeamEditor_Deployed_" + team.uniqueID + "_" + index;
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
                team.nameTeam = plist.getString(TeamNameKey(team));
                team.nameShort = plist.getString(ShortNameKey(team));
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

    /// <summary>
    /// Deploys the stored characters again on the players that have none yet; an instance the
    /// inventory does not hold (yet) deploys nothing.
    /// </summary>
    void LoadDeployments()
    {
        GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach (TeamDefinition team in division.teams)
            {
                for (int i = 0; i < team.players.Length; i++)
                {
                    string instanceID = plist.getString(DeployKey(team, i));
                    if (!string.IsNullOrEmpty(instanceID) && !team.players[i].IsPurchased())
                    {
                        team.players[i].Assign(instanceID);
                    }
                }
            }
        }
        if (IsOpen && selectedTeam != null)
        {
            UpdateTeam();
        }
    }

    /// <summary>
    /// The league names the player gave, from the player data that SeasonManager keeps them in.
    /// </summary>
    void LoadDivisionNames()
    {
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            string json;
            if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.userData.TryGetValue("DivisionConfiguration_" + division.seasonID, out json))
            {
                division.seasonName = JsonWrapper.DeserializeObject<DivisionConfiguration>(json).Name;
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
            inputTeamName.text = selectedTeam.nameTeam;
            inputTeamShortName.text = selectedTeam.nameShort;
            inputDivisionName.text = selectedDivision != null ? selectedDivision.seasonName : string.Empty;
            changeDress.teamDefinition = selectedTeam;
            changeDress.SetSelectedDress(selectedTeam.selectedMaterialTeam1);
            labelDress.text = changeDress.selectedDress.name.ToUpper();
            UpdatePlayers();
        }
    }

    // The team's card with its stats, a card a player (the picked one stands out) and a button
    // a character the player owns with the count still to deploy.
    void UpdatePlayers()
    {
        GameEngineMisc.DestroyChildGameObjects(panelTeamNode, true);
        Instantiate(prefabTeamNode.gameObject, panelTeamNode).GetComponent<TeamNode>().teamDefinition = selectedTeam;

        GameEngineMisc.DestroyChildGameObjects(panelPlayerNodes, true);
        foreach (PlayerDefinition player in selectedTeam.players)
        {
            PlayerNodeSmall node = Instantiate(prefabPlayerNode.gameObject, panelPlayerNodes).GetComponent<PlayerNodeSmall>();
            node.name = "Player" + player.no;
            node.SetPlayer(player);
            node.selected = player.index == selectedPlayer;
            node.onPlayerNodeClicked = OnPlayerNodeClicked;
            node.GetComponent<Button>().onClick.AddListener(node.OnClicked);
        }

        GameEngineMisc.DestroyChildGameObjects(panelCharacters, true);
        foreach (CharacterDefinition character in GameEngineSingleton<Items>.Instance.characterItems)
        {
            if (character.RemainingUses() > 0)
            {
                Button node = Instantiate(prefabCharacterNode.gameObject, panelCharacters).GetComponent<Button>();
                node.name = character.itemID;
                node.GetComponentInChildren<Text>(true).text = character.itemName.ToUpper() + ": " + character.deployableCount + " TO DEPLOY";
                node.onClick.AddListener(() => OnCharacterClicked(character));
            }
        }
    }

    void OnPlayerNodeClicked(PlayerNodeSmall node)
    {
        selectedPlayer = node.playerDefinition.index;
        UpdateTeam();
    }

    /// <summary>
    /// Deploys the character on the picked player, if he has none and one is left to deploy.
    /// </summary>
    public void OnCharacterClicked(CharacterDefinition character)
    {
        PlayerDefinition player = selectedTeam.players[selectedPlayer];
        if (player.IsPurchased() || character.deployableCount == 0)
        {
            return;
        }
        player.Assign(character.GetConsumableItemInstance().instanceId);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(DeployKey(selectedTeam, selectedPlayer), player.instanceID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        UpdateTeam();
        panelPlayerNodes.Find("Player" + player.no).GetComponent<PlayerNodeSmall>().Deployed();
    }

    /// <summary>
    /// Takes the picked player's character off; that uses the character up.
    /// </summary>
    public void OnRevokeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(DeployKey(selectedTeam, selectedPlayer), string.Empty);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        selectedTeam.players[selectedPlayer].Revoke();
        UpdateTeam();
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

    public void OnTeamNameChanged(string name)
    {
        selectedTeam.nameTeam = name;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(TeamNameKey(selectedTeam), selectedTeam.nameTeamEdited_);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        UpdateTeam();
    }

    public void OnTeamShortNameChanged(string name)
    {
        selectedTeam.nameShort = name;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(ShortNameKey(selectedTeam), selectedTeam.nameShortEdited_);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        UpdateTeam();
    }

    public void OnDivisionNameChanged(string name)
    {
        selectedDivision.seasonName = name;
        GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(selectedDivision);
        UpdateTeam();
    }

    // A picture from the gallery is copied into the game's folder, where RESET may delete it.
    void PickPicture(string name, System.Action<string> load)
    {
        PictureGallery.PickImage(path =>
        {
            if (path == null)
            {
                return;
            }
            string copy = Application.persistentDataPath + "/" + name + Path.GetExtension(path);
            File.Copy(path, copy, true);
            load(copy);
            GameEngineSingleton<GameEngineStorage>.Instance.Save();
            UpdateTeam();
        });
    }

    public void OnTeamLogoClicked()
    {
        PickPicture("TeamLogo_" + selectedTeam.no, selectedTeam.LoadCustomLogo);
    }

    public void OnDivisionLogoClicked()
    {
        PickPicture("DivisionLogo_" + selectedDivision.seasonID, selectedDivision.LoadCustomLogo);
    }

    public void OnBallClicked()
    {
        PickPicture("DivisionBall_" + selectedDivision.seasonID, selectedDivision.LoadCustomBall);
    }

    /// <summary>
    /// Gives the team and its league the data's names and pictures back.
    /// </summary>
    public void OnResetClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
        selectedTeam.ResetCustomize();
        selectedTeam.SetPlayerNameDefaults();
        plist.setString(TeamNameKey(selectedTeam), string.Empty);
        plist.setString(ShortNameKey(selectedTeam), string.Empty);
        for (int i = 0; i < selectedTeam.players.Length; i++)
        {
            plist.setString(PlayerNameKey(selectedTeam, i), string.Empty);
        }
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        if (selectedDivision != null)
        {
            selectedDivision.ResetCustomize();
            GameEngineSingleton<SeasonManager>.Instance.SaveDivisionConfiguration(selectedDivision);
        }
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
