/*
 * Plays the season modes as a player would, through commands to the Menu scene, with fixed waits
 * so each menu can open before the next command. StartAfterTutorial puts a fresh player at the
 * title menu, StartSeason picks a mode, division and team, and EndMatch plays one season match
 * with a set score and returns to the season menu; tests call them in that order. Season and
 * Manager reach the season menu and the season singleton, and Row reads one team's stored
 * statistics from the manager's storage. The later tests set stored points or rounds directly and
 * call sortSeason, simuRound and loadSeasonKO on the manager to check ranking, seeding and
 * simulation without the menus.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>League, cup and world cup seasons, from the game-mode menu's buttons through the season menus of the
/// Menu scene; a season match is played in the stadium.</summary>
public class SeasonTests
{
    static MenuSeason Season
    {
        // Takes the first MenuSeason among the main menu's backToMenus; First throws if there is
        // none.
        get { return ((MenuMain)GameEngineMenuManager.menuManager.menuMain).backToMenus.OfType<MenuSeason>().First(); }
    }

    static SeasonManager Manager
    {
        get { return GameEngineSingleton<SeasonManager>.Instance; }
    }

    /// <summary>A player after the tutorial, at the title menu.</summary>
    internal static string StartAfterTutorial()
    {
        // The returned string is the game data, which TestHost.Boot can take again to restart the
        // same player, as TheSeasonSurvivesARestartWithTheSameGameData does.
        string data = TestHost.Boot("Menu");
        EngineHost.Wait(3);
        // Closes the first dialog of a new player with its right button, as
        // ShopTests.AfterTutorial also does.
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(1);
        // As the tutorial's end: its reward, back to the title menu, and the offer the reward brought closed.
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialPlayed, null);
        // Reloading the Menu scene after the reward brings the title menu back with that reward's
        // offer popup, which the next command closes.
        SceneManager.LoadScene("Menu");
        EngineHost.Wait(3);
        Commands.Run("MenuOfferPopup.OnBackClicked");
        EngineHost.Wait(1);
        return data;
    }

    /// <summary>PLAY, and the game mode's button, which opens its division picker.</summary>
    static void OpenMode(GameMode mode)
    {
        Commands.Run("MenuMain.OnPlayClicked");
        EngineHost.Wait(1);
        // The enum name completes the node name, so GameMode.League sends "MenuButton.OnClicked
        // buttonLeague".
        Commands.Run("MenuButton.OnClicked button" + mode);
        EngineHost.Wait(2);
    }

    /// <summary>Taps a division or team node of the picker by its name.</summary>
    static void Tap(string node)
    {
        // GameObject.Find matches only active objects by name, so the node must already be on
        // screen; a missing one fails with a null reference here.
        GameObject.Find(node).GetComponent<Button>().Press();
        EngineHost.Wait(1);
    }

    /// <summary>
    /// Ends in the season menu of the chosen division, with the team set as the player's and the
    /// first opponent chosen.
    /// </summary>
    internal static void StartSeason(GameMode mode, string division, string team)
    {
        OpenMode(mode);
        Tap(division);
        Commands.Run("MenuSeasonSelect.OnNextClicked");
        EngineHost.Wait(2);
        Tap(team);
        Commands.Run("MenuSeasonTeamSelect.OnNextClicked");
        EngineHost.Wait(2);
    }

    /// <summary>The season's next match, from START in the season menu: in the stadium it ends with this score for
    /// the player's team (left) and the opponent, as the debug menu's "Sim Win" ends it; MENU in the summary, and
    /// NEXT in the match result lead back to the season.</summary>
    internal static void EndMatch(int score, int scoreOpponent)
    {
        Commands.Run("MenuSeason.OnNextClicked");
        EngineHost.Wait(4);
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        // Index 1 holds the player's team and index 2 the opponent; they are written after the
        // stadium has loaded and before the clock runs out, so the match ends with exactly these
        // scores.
        profile.matchResults.score[1] = score;
        profile.matchResults.score[2] = scoreOpponent;
        TestHost.RunOutTheClock();
        EngineHost.Wait(3);
        Commands.Run("MenuSummary.OnBackToMenuClicked");
        EngineHost.Wait(4);
        // NEXT in the match result is what returns to the season menu, so a following EndMatch can
        // press START again.
        Commands.Run("MenuMatchResult.OnNextClicked");
        EngineHost.Wait(2);
    }

    static DivisionTeamStats Row(string division, string team)
    {
        DivisionDefinition definition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(division);
        // The team is found by its uniqueID among the division's own teams; an ID not in that
        // division yields null.
        return Manager.storage.Division(definition).Team(definition.teams.Find(t => t.uniqueID == team));
    }

    [Fact]
    public void LeagueListsTheLeaguesAndAPickedTeamStartsWithAllTeamsAtZeroAndTheNextOpponent()
    {
        StartAfterTutorial();
        OpenMode(GameMode.League);

        string leagues = ScreenText.Describe();
        Assert.Contains("labelHeader: \"SELECT LEAGUE\"", leagues);
        Assert.Contains("FIRST LEAGUE: [button]", leagues);
        Assert.Contains("SECOND LEAGUE: [button]", leagues);
        // The cup division is not offered under the league mode.
        Assert.DoesNotContain("SPRING CUP", leagues);

        Tap("SECOND LEAGUE");
        Commands.Run("MenuSeasonSelect.OnNextClicked");
        EngineHost.Wait(2);
        string teams = ScreenText.Describe();
        Assert.Contains("[MenuSeasonTeamSelect]", teams);
        Assert.Contains("labelName: \"LAKESIDE ATHLETIC\"", teams);
        // Only the second league's teams are listed; a first-league team is absent.
        Assert.DoesNotContain("RIVERTON ROVERS", teams);

        Tap("T06");
        // The level of the options panel prices the season and its XP.
        string xp = ((MenuSeasonTeamSelect)Season.menuSeasonTeamSelect).labelXP.text;
        Commands.Run("PanelOptions.OnDifficultyClicked");
        Assert.Contains("labelDifficulty: \"DIFFICULTY HARD\"", ScreenText.Describe());
        Assert.NotEqual(xp, ((MenuSeasonTeamSelect)Season.menuSeasonTeamSelect).labelXP.text);
        Commands.Run("MenuSeasonTeamSelect.OnNextClicked");
        EngineHost.Wait(2);
        string season = ScreenText.Describe();
        Assert.Contains("labelHeader: \"LEAGUE\"", season);
        Assert.Contains("labelRound: \"ROUND 1 OF 3\"", season);
        Assert.Contains("labelTeam1: \"Millbrook\"", season);
        // The opponent's name comes from selectedTeam2, which starting the season set.
        Assert.Contains("labelTeam2: \"" + GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam + "\"", season);
        foreach (string team in new[] { "Lakeside Athletic", "Millbrook", "Redhill Town", "Westmoor" })
        {
            // Each table entry reads as a position, a dot and the team name, so the text is
            // matched from ". " up to the closing quote.
            Assert.Contains(". " + team + "\"", season);
        }
        // All four table entries start at zero points.
        Assert.Equal(4, Season.panelRoundTableContent.GetComponentsInChildren<PanelRoundTableEntry>().Count(e => e.labelPoints.text == "0"));
    }

    [Fact]
    public void APlayedMatchPutsItsResultInTheTableAndTheOtherPairingIsSimulated()
    {
        StartAfterTutorial();
        StartSeason(GameMode.League, "FIRST LEAGUE", "T01");
        // Read before the match, because selectedTeam2 moves on to the next round's opponent
        // afterwards.
        string opponent = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.uniqueID;

        EndMatch(1, 2);

        string season = ScreenText.Describe();
        Assert.Contains("[MenuSeason]", season);
        Assert.Contains("labelRound: \"ROUND 2 OF 3\"", season);
        DivisionTeamStats own = Row("FIRST LEAGUE", "T01");
        // The stats are in G, W, D, L, P order: the 1:2 defeat gives one game, one loss and no
        // points, and the opponent gets one win and 3 points.
        Assert.Equal(new[] { 1, 0, 0, 1, 0 }, new[] { own.G, own.W, own.D, own.L, own.P });
        DivisionTeamStats other = Row("FIRST LEAGUE", opponent);
        Assert.Equal(new[] { 1, 1, 0, 0, 3 }, new[] { other.G, other.W, other.D, other.L, other.P });
        // The two other teams played each other: one game each, and together the points of one result.
        var rest = new[] { "T02", "T03", "T04" }.Where(t => t != opponent).Select(t => Row("FIRST LEAGUE", t)).ToArray();
        Assert.All(rest, r => Assert.Equal(1, r.G));
        // A draw gives 1 + 1 = 2 points and a win 3 + 0 = 3, so the other pairing's total must be
        // one of those.
        Assert.Contains(rest.Sum(r => r.P), new[] { 2, 3 });
    }

    [Fact]
    public void ALeaguePlayedThroughEndsFinishedWonWithThePrizeOrLostWithTheRank()
    {
        StartAfterTutorial();
        StartSeason(GameMode.League, "FIRST LEAGUE", "T01");
        for (int round = 0; round < 3; round++)
        {
            EndMatch(3, 0);
        }
        string won = ScreenText.Describe();
        Assert.Contains("labelHeaderSub: \"FINISHED\"", won);
        Assert.Contains("labelResult: \"CONGRATULATIONS ... YOU ARE THE WINNER\"", won);
        Assert.Contains("labelText: \"CONGRATULATIONS!\"", won);
        // A finished season offers no NEXT button.
        Assert.DoesNotContain("buttonNext", won);

        Commands.Run("MenuSeason.OnBackClicked");
        EngineHost.Wait(2);
        // The division picker still shows the first league's result after leaving its season menu.
        Assert.Contains("labelResult: \"CONGRATULATIONS ... YOU ARE THE WINNER\"", ScreenText.Describe());

        Tap("SECOND LEAGUE");
        Commands.Run("MenuSeasonSelect.OnNextClicked");
        EngineHost.Wait(2);
        Tap("T08");
        Commands.Run("MenuSeasonTeamSelect.OnNextClicked");
        EngineHost.Wait(2);
        for (int round = 0; round < 3; round++)
        {
            EndMatch(0, 2);
        }
        string lost = ScreenText.Describe();
        // Three 0:2 defeats leave the player on zero points, while every other team has beaten the
        // player for at least 3, so the rank is the last of four.
        Assert.Contains("labelResult: \"YOUR RANK: 4\"", lost);
        Assert.DoesNotContain("CONGRATULATIONS", lost);
    }

    [Fact]
    public void TheCupReachesItsKnockoutTreeWhereTheRealScoresShowAndTheFinalWinsIt()
    {
        StartAfterTutorial();
        // The cup is started from the Season game mode.
        StartSeason(GameMode.Season, "SPRING CUP", "T01");
        Assert.DoesNotContain("labelHeaderSub: \"KNOCKOUT\"", ScreenText.Describe());
        // Seven group rounds, one per opponent among the cup's eight teams, lead to the knockout
        // tree.
        for (int round = 0; round < 7; round++)
        {
            EndMatch(2, 0);
        }

        // Seven wins make the player's team first, so it meets the eighth in the quarterfinal.
        string knockout = ScreenText.Describe();
        Assert.Contains("labelRound: \"KNOCKOUT\"", knockout);
        // The node names give the tree position; this test uses 1.0 for the first knockout tie,
        // 2.0 for the next, and 3.0 for the one that finishes the cup.
        PanelKnockoutNode quarterfinal = GameObject.Find("PanelKnockoutNode_1.0").GetComponent<PanelKnockoutNode>();
        Assert.Equal("RIVERTON", quarterfinal.labelTeamLeft.text);
        Assert.Equal(GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameShort, quarterfinal.labelTeamRight.text);
        // A tie not yet played shows "upcoming..." in place of a score.
        Assert.Equal("upcoming...", quarterfinal.labelScore.text);

        EndMatch(3, 1);
        // After the tie the node shows the score that was set, and the winner appears in the next
        // node.
        Assert.Equal("3:1", GameObject.Find("PanelKnockoutNode_1.0").GetComponent<PanelKnockoutNode>().labelScore.text);
        Assert.Equal("RIVERTON", GameObject.Find("PanelKnockoutNode_2.0").GetComponent<PanelKnockoutNode>().labelTeamLeft.text);
        EndMatch(1, 0);
        EndMatch(2, 1);

        string won = ScreenText.Describe();
        Assert.Contains("labelHeaderSub: \"FINISHED\"", won);
        Assert.Contains("labelResult: \"CONGRATULATIONS ... YOU ARE THE WINNER\"", won);
        Assert.Equal("2:1", GameObject.Find("PanelKnockoutNode_3.0").GetComponent<PanelKnockoutNode>().labelScore.text);
    }

    [Fact]
    public void TheWorldcupPlaysItsGroupAndSeedsTheRoundOfSixteen()
    {
        StartAfterTutorial();
        // The world cup puts team T09 in group 8.
        StartSeason(GameMode.Worldcup, "WORLDCUP", "T09");
        string groups = ScreenText.Describe();
        Assert.Contains("labelHeader: \"WORLDCUP\"", groups);
        Assert.Contains("labelTeam: \"GROUP 8\"", groups);

        for (int round = 0; round < 3; round++)
        {
            EndMatch(1, 0);
        }
        // The group's winner meets group B's second.
        PanelKnockoutNode tie = GameObject.Find("PanelKnockoutNode_0.0").GetComponent<PanelKnockoutNode>();
        Assert.Equal("ALDORIA", tie.labelTeamLeft.text);
        Assert.Contains("labelRound: \"KNOCKOUT\"", ScreenText.Describe());
    }

    [Fact]
    public void ResetAsksAndOnYesTheTableIsEmptyAgain()
    {
        StartAfterTutorial();
        StartSeason(GameMode.League, "FIRST LEAGUE", "T01");
        EndMatch(2, 0);

        Commands.Run("MenuSeason.OnRestartSeasonClicked");
        EngineHost.Wait(1);
        string dialog = ScreenText.Describe();
        Assert.Contains("labelHeader: \"RESET SEASON\"", dialog);
        // The left button keeps the season, so the earlier 2:0 win still counts 3 points.
        Commands.Run("Dialog.OnLeftButtonClicked");
        EngineHost.Wait(2);
        Assert.Equal(3, Row("FIRST LEAGUE", "T01").P);

        Commands.Run("MenuSeason.OnRestartSeasonClicked");
        EngineHost.Wait(1);
        // The right button resets the season and returns to the division picker, with the division
        // no longer running.
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);
        Assert.Contains("[MenuSeasonSelect]", ScreenText.Describe());
        Assert.False(Manager.isSeasonRunning(GameEngineSingleton<GameProfile>.Instance.GetDivisionByID("FIRST LEAGUE")));

        // Pressing both NEXT buttons without a tap starts the season again with whatever was
        // selected, at round 1 with every team at zero games.
        Commands.Run("MenuSeasonSelect.OnNextClicked");
        EngineHost.Wait(2);
        Commands.Run("MenuSeasonTeamSelect.OnNextClicked");
        EngineHost.Wait(2);
        Assert.Contains("labelRound: \"ROUND 1 OF 3\"", ScreenText.Describe());
        Assert.All(Season.panelRoundTableContent.GetComponentsInChildren<PanelRoundTableEntry>(), e => Assert.Equal("0", e.labelGames.text));
    }

    [Fact]
    public void TheSeasonSurvivesARestartWithTheSameGameData()
    {
        string data = StartAfterTutorial();
        StartSeason(GameMode.League, "FIRST LEAGUE", "T03");
        EndMatch(2, 0);

        // Booting with the saved data string restarts the same player; the longer wait and closing
        // the offer bring back the title menu.
        TestHost.Boot("Menu", data);
        EngineHost.Wait(5);
        Commands.Run("MenuOfferPopup.OnBackClicked");
        EngineHost.Wait(1);
        OpenMode(GameMode.League);
        string select = ScreenText.Describe();
        // Opening the league mode shows the running season at round 2 with the player's team,
        // Oakfield United for T03.
        Assert.Contains("labelRound: \"ROUND 2 OF 3\"", select);
        Assert.Contains("labelTeam1: \"Oakfield United\"", select);

        Commands.Run("MenuSeasonSelect.OnNextClicked");
        EngineHost.Wait(2);
        Assert.Contains("[MenuSeason]", ScreenText.Describe());
        // The 2:0 win is still stored after the restart: one win and 3 points.
        Assert.Equal(3, Row("FIRST LEAGUE", "T03").P);
        Assert.Equal(1, Row("FIRST LEAGUE", "T03").W);
    }

    [Fact]
    public void TheTableRanksByPointsThenThePlayersTeamThenName()
    {
        StartAfterTutorial();
        DivisionDefinition league = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID("FIRST LEAGUE");
        // The expected orders below are built from the teams in index order; points are set by ID.
        TeamDefinition riverton = league.teams[0], harbor = league.teams[1], oakfield = league.teams[2], stonebridge = league.teams[3];
        Row("FIRST LEAGUE", "T01").P = 3;
        Row("FIRST LEAGUE", "T02").P = 3;
        Row("FIRST LEAGUE", "T03").P = 6;
        Row("FIRST LEAGUE", "T04").P = 3;

        // Oakfield leads on 6; of the three on 3 points the given player's team comes first, then
        // the others by name, so harbor stays ahead of riverton either way.
        Assert.Equal(new[] { oakfield, stonebridge, harbor, riverton }, Manager.sortSeason(league, stonebridge));
        Assert.Equal(new[] { oakfield, harbor, riverton, stonebridge }, Manager.sortSeason(league, oakfield));
        // R is the rank the last sortSeason call stored: riverton is third behind oakfield and
        // harbor.
        Assert.Equal(3, Row("FIRST LEAGUE", "T01").R);
    }

    [Fact]
    public void TheKnockoutSeedsFirstAgainstEighthAndTheWinnersMeetNext()
    {
        StartAfterTutorial();
        DivisionDefinition cup = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID("SPRING CUP");
        // Points four apart keep the table's order whatever the last round brings.
        for (int i = 0; i < 8; i++)
        {
            // Points run from 32 for teams[0] down to 4 for teams[7], four apart.
            Manager.storage.Division(cup).Team(cup.teams[i]).P = 4 * (8 - i);
        }
        Manager.storage.Division(cup).Round = 7;
        bool home = true, finals = false;
        TeamDefinition user = cup.teams[0];
        // getOpponent may change home and finals through the refs; the round is played with the
        // player's team (Team1) winning 1:0, and the other group games are simulated.
        Manager.simuRound(cup, user, Manager.getOpponent(cup, user, ref home, ref finals), Game.Team.Team1, 1, 0);

        TeamDefinition left = null, right = null;
        int wins1 = 0, wins2 = 0;
        // Each row is level, index, and the indices of the expected left and right teams: first
        // plays eighth at 1,0, fourth plays fifth at 1,1, second plays seventh at 5,0, and third
        // plays sixth at 5,1.
        var ties = new[] { new[] { 1, 0, 0, 7 }, new[] { 1, 1, 3, 4 }, new[] { 5, 0, 1, 6 }, new[] { 5, 1, 2, 5 } };
        foreach (int[] tie in ties)
        {
            Manager.loadSeasonKO(cup, tie[0], tie[1], ref left, ref right, ref wins1, ref wins2);
            Assert.Equal(cup.teams[tie[2]], left);
            Assert.Equal(cup.teams[tie[3]], right);
        }

        // The player's team beats teams[7] 1:0 in its knockout tie; the round also decides tie
        // 1,1, whose result loadSeasonKO reports through wins1 and wins2.
        Manager.simuRound(cup, user, cup.teams[7], Game.Team.Team1, 1, 0);
        Manager.loadSeasonKO(cup, 1, 1, ref left, ref right, ref wins1, ref wins2);
        // A wins1 of 1 means the left team of tie 1,1 won; otherwise the right team did, and that
        // team must face the player's team at 2,0.
        TeamDefinition winner = (wins1 == 1) ? left : right;
        Manager.loadSeasonKO(cup, 2, 0, ref left, ref right, ref wins1, ref wins2);
        Assert.Equal(user, left);
        Assert.Equal(winner, right);
    }

    [Fact]
    public void AComputerGameGoesToTheTeamWhoseOwnWinFactorIsFarAhead()
    {
        StartAfterTutorial();
        DivisionDefinition league = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID("FIRST LEAGUE");
        TeamDefinition user = league.teams[0];
        bool home = true, finals = false;
        TeamDefinition opponent = Manager.getOpponent(league, user, ref home, ref finals);
        // The other pairing, in the order the round plays it.
        TeamDefinition[] pair = league.teams.Where(t => t != user && t != opponent).ToArray();
        // Each side of the other pairing takes a turn as the stronger team, so the result cannot
        // come from its position in the pairing.
        foreach (int strong in new[] { 0, 1 })
        {
            pair[strong].winFactor = 40;
            pair[1 - strong].winFactor = 10;
            for (int i = 0; i < 10; i++)
            {
                // Every repetition resets the season first, so each check sees the points of this
                // single round: 3 for the stronger team and 0 for the weaker one, ten times in a
                // row.
                Manager.ResetSeason(league);
                Manager.simuRound(league, user, opponent, Game.Team.Team1, 1, 0);
                Assert.Equal(3, Manager.storage.Division(league).Team(pair[strong]).P);
                Assert.Equal(0, Manager.storage.Division(league).Team(pair[1 - strong]).P);
            }
        }
    }
}
