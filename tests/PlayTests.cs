/*
 * Covers Play after the tutorial: choosing a game mode and quick-game teams, preparing the match,
 * paying an event fee, and the result screen with its payout. AfterTheTutorial sets up the state
 * these tests share by accounting for the tutorial reward directly, reloading Menu and closing the
 * offer popup. EndMatch writes a result into the profile and reloads Menu so that the match result
 * menu pays it out. BackendCoins reads the balance from the backend rather than the local account,
 * so payouts are checked where they are stored.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>PLAY after the tutorial: the game modes, the quick game, preparing the match, and the match result
/// with its payout, driven through the Menu scene and the host's commands.</summary>
public class PlayTests
{
    // A player logged in on a new device, after the tutorial (its reward accounted as the tutorial's end does),
    // back at the title menu, the offer that the reward brought closed.
    static void AfterTheTutorial()
    {
        // Boots and accepts the privacy policy, then accounts for the tutorial reward without
        // playing the match.
        TestHost.Boot("Menu");
        EngineHost.Wait(3);
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialPlayed, null);
        // Reloading Menu makes the title menu show Play, and it opens the offer that the reward
        // brought.
        SceneManager.LoadScene("Menu");
        EngineHost.Wait(3);
        Commands.Run("MenuOfferPopup.OnBackClicked");
        EngineHost.Wait(1);
    }

    internal static void ToQuickGame()
    {
        AfterTheTutorial();
        // Opens Play, then the quick game mode, so MenuQuickGame is on screen.
        Commands.Run("MenuMain.OnPlayClicked");
        EngineHost.Wait(1);
        Commands.Run("MenuButton.OnClicked buttonQuickGame");
        EngineHost.Wait(1);
    }

    // The match ends with this score and the game returns to the Menu scene, as MenuSummary's MENU does.
    static void EndMatch(int home, int away)
    {
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        // A fresh MatchResults replaces whatever the stadium left.
        profile.matchResults = new MatchResults();
        profile.matchResults.score[1] = home;
        profile.matchResults.score[2] = away;
        // Possession is set to 1 against 2.
        profile.matchResults.ballPossession[1] = 1;
        profile.matchResults.ballPossession[2] = 2;
        // Stick 9 scores all the home goals, and its definitions come from the selected home
        // team's player 9.
        PlayerResult scorer = profile.matchResults.playerResult[9];
        scorer.score = home;
        scorer.playerDefinition = profile.selectedTeam1.players[9];
        scorer.characterDefinition = scorer.playerDefinition.characterDefinition;
        // Set so that reloading Menu opens MenuMatchResult, which pays out the result.
        profile.returnToMenuAfterGame = "MenuMatchResult";
        SceneManager.LoadScene("Menu");
        EngineHost.Wait(5);
    }

    internal static int BackendCoins()
    {
        int coins = -1;
        // The success callback stores the "CN" balance, and an error leaves -1. The two frames let
        // the callback run before the value is returned.
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => coins = r.VirtualCurrency["CN"], e => { });
        EngineHost.RunFrames(2);
        return coins;
    }

    static int XP()
    {
        return GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp;
    }

    [Fact]
    public void PlayShowsTheModesAndQuickGameListsLeaguesAndTeamsThatPickingChanges()
    {
        AfterTheTutorial();
        Commands.Run("MenuMain.OnPlayClicked");
        EngineHost.Wait(1);
        Assert.Contains("[MenuGameMode]", ScreenText.Describe());
        Assert.Contains("buttonQuickGame: [button]", ScreenText.Describe());

        Commands.Run("MenuButton.OnClicked buttonQuickGame");
        EngineHost.Wait(1);
        // Choosing the quick game sets the profile's game mode.
        Assert.Equal(GameMode.QuickGame, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode);
        string first = ScreenText.Describe();
        Assert.Contains("[MenuQuickGame]", first);
        Assert.Contains("LabelName: \"FIRST LEAGUE\"", first);
        Assert.Contains("LabelName: \"SPRING CUP\"", first);
        // Home takes the league's first team by name, away the next one; equal teams on normal pay 100.
        Assert.Contains("LabelName: \"HARBOR CITY\"\n  PanelSelected", first.Replace("\r", ""));
        Assert.Contains("labelPrice: \"100\"", first);
        Assert.Contains("labelXP: \"+20XP\"", first);

        // A stronger opponent (Riverton Rovers, 210 against 190) pays more.
        Commands.Run("PanelTeamLeagueSelectTeamNode.OnClicked panelTeamLeagueSelectLeagueAway T01");
        string picked = ScreenText.Describe();
        Assert.Contains("labelPrice: \"110\"", picked);
        Assert.Contains("labelXP: \"+22XP\"", picked);
        Assert.Contains("LabelName: \"RIVERTON ROVERS\"\n  PanelSelected", picked.Replace("\r", ""));

        Commands.Run("PanelTeamLeagueSelectLeagueNode.OnClicked panelTeamLeagueSelectLeagueHome DivisionSpringCup");
        string league = ScreenText.Describe();
        Assert.Contains("LabelName: \"LAKESIDE ATHLETIC\"", league);
        // The chosen home division is kept in the plist by its name.
        Assert.Equal("SPRING CUP", GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision"));
    }

    [Fact]
    public void NextPreparesTheMatchWithItsPrizeAndStartLoadsTheStadium()
    {
        ToQuickGame();
        Commands.Run("MenuQuickGame.OnNextClicked");
        // The prepare-match menu is checked half a second in, before it moves on by itself.
        EngineHost.Wait(0.5f);
        string prepare = ScreenText.Describe();
        Assert.Contains("[MenuPrepareMatch]", prepare);
        Assert.Contains("labelName: \"HARBOR CITY\"", prepare);
        Assert.Contains("labelName: \"OAKFIELD UNITED\"", prepare);
        Assert.Contains("labelPrice: \"100\"", prepare);

        EngineHost.Wait(2);
        // With no further command, the stadium loads, and the profile is set to return to the
        // match result menu.
        Assert.Equal("Level_Stadium1", SceneManager.GetActiveScene().name);
        Assert.Equal("MenuMatchResult", GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame);
    }

    [Fact]
    public void AfterAWinTheResultShowsTheMatchAndPaysThePrizeIntoHeaderAndAccount()
    {
        ToQuickGame();
        Commands.Run("MenuQuickGame.OnNextClicked");
        EngineHost.Wait(3);
        int coins = BackendCoins();

        // The match in the stadium, won as the debug menu's "Sim Win" does: the score, and the clock at its end.
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        profile.matchResults.score[1] = 2;
        profile.matchResults.score[2] = 1;
        // Running out the clock ends the match with the score set just before.
        TestHost.RunOutTheClock();
        EngineHost.Wait(3);
        Assert.Contains("labelWinner: \"HARBOR CITY WINS\"", ScreenText.Describe());
        Commands.Run("MenuSummary.OnBackToMenuClicked");
        EngineHost.Wait(5);

        string result = ScreenText.Describe();
        Assert.Contains("[MenuMatchResult]", result);
        Assert.Contains("labelResult: \"YOU WON THE MATCH\"", result);
        Assert.Contains("labelScore: \"2:1\"", result);
        Assert.Contains("labelPrice: \"100\"", result);
        Assert.Contains("buttonNext: [button]", result);
        // The backend balance and the header label, formatted with N0, both rise by the prize.
        Assert.Equal(coins + 100, BackendCoins());
        Assert.Equal((coins + 100).ToString("N0"), Object.FindObjectOfType<MenuHeader>().labelCoins.text);

        Commands.Run("MenuMatchResult.OnNextClicked");
        EngineHost.Wait(1);
        Assert.Contains("[MenuQuickGame]", ScreenText.Describe());
    }

    [Fact]
    public void PrizeIsPaidForAWinOnlyAndXPForAWinOrHalfForADrawBothScaledByTheLevel()
    {
        ToQuickGame();
        Commands.Run("MenuQuickGame.OnNextClicked");
        EngineHost.Wait(3);
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;

        // Equal teams: on normal a win pays 100 coins and 20 XP.
        var cases = new List<(int home, int away, int level, int coins, int xp)>
        {
            (2, 1, 1, 100, 20), (1, 1, 1, 0, 10), (0, 1, 1, 0, 0), (3, 0, 0, 50, 10), (1, 0, 2, 150, 30),
        };
        foreach (var c in cases)
        {
            profile.gameSettingDifficultyLevel = c.level;
            // Both balances are read before each match, so each case checks only its own payout.
            int coins = BackendCoins(), xp = XP();
            EndMatch(c.home, c.away);
            Assert.Equal(coins + c.coins, BackendCoins());
            Assert.Equal(xp + c.xp, XP());
        }
    }

    [Fact]
    public void AnEventFeeThePlayerCannotPayLeavesPrepareMatchWithoutTheMatchAndAPayableOneIsTaken()
    {
        AfterTheTutorial();
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        MenuManager manager = Object.FindObjectOfType<MenuManager>();
        // The prepare-match menu is reached through the title menu's back-to-menu chain and the
        // casts shown.
        var result = (MenuMatchResult)((MenuMain)manager.menuMain).backToMenus[0];
        var prepare = (MenuPrepareMatch)((MenuQuickGame)result.menuQuickGame).menuGameSettings;
        // Team01 and Team02 are loaded from Resources as the match's two teams.
        profile.selectedTeam1 = Resources.Load<TeamDefinition>("Teams/Team01");
        profile.selectedTeam2 = Resources.Load<TeamDefinition>("Teams/Team02");
        int coins = BackendCoins();

        // An online challenge picks its event and opens the prepare-match menu.
        profile.selectedEventConfiguration = new EventConfiguration { Fee = coins + 1, Prize = 5000 };
        manager.ShowMenu(prepare);
        EngineHost.Wait(4);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("[MenuPrepareMatch]", ScreenText.Describe());
        Assert.Equal(coins, BackendCoins());

        profile.selectedEventConfiguration = new EventConfiguration { Fee = 300, Prize = 900 };
        manager.ShowMenu(prepare);
        // The fee and the prize count up while the fee leaves the header; then the stadium loads.
        string last = null;
        // Runs up to 600 frames while Menu is active, keeping the last screen before the stadium
        // loaded, which shows the amounts at their final values.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().name == "Menu"; i++)
        {
            last = ScreenText.Describe();
            EngineHost.RunFrames(1);
        }
        Assert.Equal("Level_Stadium1", SceneManager.GetActiveScene().name);
        Assert.Contains("labelPrice: \"300\"", last);
        Assert.Contains("labelPrice: \"900\"", last);
        // The payable fee of 300 is taken from the backend balance.
        Assert.Equal(coins - 300, BackendCoins());
    }

    [Fact]
    public void AGameModesPromotionCountsDownToItsUtcEndOnADeviceOutsideUtc()
    {
        string zone = System.Environment.GetEnvironmentVariable("TZ");
        // TZ is set to a non-UTC zone, and ClearCachedData makes TimeZoneInfo read the zone again.
        // The finally block restores both, even when the test fails.
        System.Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        System.TimeZoneInfo.ClearCachedData();
        try
        {
            TestHost.Boot();
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode = new Dictionary<string, PlayerAccountTitleDataGameMode>
            {
                { "QuickGame", new PlayerAccountTitleDataGameMode { promotionText = "ENDS IN #TIME#", promotionTime = System.DateTime.UtcNow.AddHours(2).ToString("yyyy-MM-ddTHH:mm:ssZ") } }
            };
            GameModeBadge badge = new GameObject("badge").AddComponent<GameModeBadge>();
            badge.id = "QuickGame";
            badge.labelText = badge.gameObject.AddComponent<Text>();
            badge.Configure();
            // A countdown starting at 01:59 shows the time is read as UTC; read as Tokyo local
            // time, it would be off by that zone's offset.
            Assert.StartsWith("ENDS IN 01:59:", badge.labelText.text);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("TZ", zone);
            System.TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void TheOnlineMatchsHigherScoreWins()
    {
        TestHost.Boot();
        // The first score is the player's. A higher one wins for any reason, including a shootout.
        Assert.True(new MultiplayerResult(MultiplayerResult.Reason.Simulate, null, null, 2, 1).win);
        Assert.False(new MultiplayerResult(MultiplayerResult.Reason.Simulate, null, null, 1, 2).win);
        Assert.True(new MultiplayerResult(MultiplayerResult.Reason.ShootOut, null, null, 5, 4).win);
    }
}
