using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's profile (Resources prefab "GameProfile"): the definition lists, the match settings
/// and what the menus selected for the next match, and the results of the last one.
/// </summary>
public class GameProfile : GameEngineGameProfile<GameProfile>
{
    [Header("Definitions")]
    public List<GameEngineItemDefinition> inappDefinitions;
    public List<GameEngineItemDefinition> rewardDefinitions;
    public List<GameModeDefinition> gameModeDefinitions;
    public List<TrophyDefinition> trophyDefinitions;
    public List<DivisionDefinition> seasonDefinitions;
    public List<CharacterDefinition> characterDefinitions;
    public List<ItemDefinition> characterPackDefinitions;
    public RankDefinition rankDefinition;

    [Header("Game Settings")]
    public int gameSettingMatchTime;
    public int gameSettingDifficultyLevel;
    public int selectedNumberOfPlayers;
    public bool homeMatch;
    public bool demo;
    public int players;
    // The team of each player on the device: the first plays Team1, the second (two players) Team2.
    public Game.Team[] playersTeam = { Game.Team.Team1, Game.Team.Team2 };

    // Selected in the menus for the next match
    [NonSerialized]
    public GameModeDefinition selectedGameModeDefinition;
    [NonSerialized]
    public DivisionDefinition selectedDivisionDefinition;
    [NonSerialized]
    public EventConfiguration selectedEventConfiguration;
    [NonSerialized]
    public TeamDefinition selectedTeam1;
    [NonSerialized]
    public TeamDefinition selectedTeam2;
    // Name of the menu to open when the match returns to the menu scene
    [NonSerialized]
    public string returnToMenuAfterGame = string.Empty;
    [NonSerialized]
    public bool startedLevelScene;

    [NonSerialized]
    public MatchResults matchResults = new MatchResults();

    /// <summary>
    /// Finds a division by its season id (the id the save keys use).
    /// </summary>
    public DivisionDefinition GetDivisionByID(string id)
    {
        foreach (DivisionDefinition division in seasonDefinitions)
        {
            if (division.seasonID == id)
                return division;
        }
        return null;
    }

    public List<DivisionDefinition> GetLeagueDefinitions()
    {
        return seasonDefinitions.FindAll(division => division.isLeague);
    }

    public List<DivisionDefinition> GetSeasonDefinitions()
    {
        return seasonDefinitions.FindAll(division => division.isSeason);
    }

    public List<DivisionDefinition> GetWorldCupDefinitions()
    {
        return seasonDefinitions.FindAll(division => division.isWorldcup);
    }

    public List<DivisionDefinition> GetQuickGameDefinitions()
    {
        return seasonDefinitions.FindAll(division => division.isQuickGameEligible);
    }

    static readonly string[] kDifficultyNames = { "Easy", "Medium", "Hard" };

    public string GetSelectedDifficultyStringRepresentation()
    {
        return kDifficultyNames[Mathf.Clamp(gameSettingDifficultyLevel, 0, kDifficultyNames.Length - 1)];
    }

    /// <summary>
    /// XP of a won match: 20 against an equal team on the normal level, more the stronger the
    /// opponent is than the own team; the level multiplies it (easy 1/2, normal 1, hard 3/2). A
    /// difficulty of -1 takes the profile's level.
    /// </summary>
    public int GetXP(GameModeDefinition gameMode, EventConfiguration eventConfiguration, DivisionDefinition division, TeamDefinition team1, TeamDefinition team2, int difficulty = -1)
    {
        if (difficulty < 0)
        {
            difficulty = gameSettingDifficultyLevel;
        }
        float strength = (team1 != null && team2 != null) ? team2.GetOverallSkill() / team1.GetOverallSkill() : 1f;
        return Mathf.RoundToInt(10f * (difficulty + 1) * strength);
    }

    /// <summary>
    /// Whether the player owns an in-app package of the "NoAds" category.
    /// </summary>
    public bool HasNoAdsPackage()
    {
        return inappDefinitions.Exists(item => item.itemCategory == "NoAds" && item.unlockedOrOfflineCacheUnlocked);
    }

    /// <summary>
    /// Whether the last match ended the selected division; with won, also whether the player won it.
    /// </summary>
    public bool IsDivisionEnd(bool won)
    {
        SeasonManager seasons = GameEngineSingleton<SeasonManager>.Instance;
        return seasons.isSeasonFinished(selectedDivisionDefinition) && (!won || seasons.DidWinSeason(selectedDivisionDefinition));
    }

    public void SendGameAnalytics(string result)
    {
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Game:" + selectedGameModeDefinition.gameMode + ":" + result);
    }

    public void SendDivisionAnalytics(DivisionDefinition division, string result)
    {
        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Division:" + division.seasonID + ":" + result);
    }
}
