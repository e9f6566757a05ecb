/*
 * Plays the tutorial match, reached as a new player does, and checks the HUD, inputs, pause,
 * replay, period clock and restart rules. StartTutorial boots the Menu scene, accepts the first
 * dialog, starts the tutorial and returns the scene's Game. Most tests then set Game's public
 * fields (time, period, hasBall, ball position, foul) directly and run frames to see how the rules
 * react. Per-team counters in the match results are indexed by team number, 1 for Team1 and 2 for
 * Team2. game.time is scaled so that match minute m is m * 3600.
 */
using UnityEngine;
using Xunit;

/// <summary>The match, reached as a new player reaches it: the tutorial from the title menu.</summary>
public class MatchTests
{
    /// <summary>
    /// data is the boot's directory, returned so a test can reboot on the same saved state.
    /// </summary>
    static Game StartTutorial(out string data)
    {
        data = TestHost.Boot("Menu");
        EngineHost.Wait(3);
        // The first dialog is the privacy policy; its right button accepts it, as MenuTests shows.
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);
        Commands.Run("MenuMain.OnTutorialClicked");
        EngineHost.Wait(3);
        // Found after the waits, once the tutorial's stadium scene has loaded.
        return Object.FindObjectOfType<Game>();
    }

    /// <summary>
    /// Read on each access, because the profile's matchResults object can be replaced, as
    /// PlayTests' EndMatch does.
    /// </summary>
    static MatchResults Results
    {
        get { return GameEngineSingleton<GameProfile>.Instance.matchResults; }
    }

    [Fact]
    public void TheTutorialIsPlayedToItsEndAndUnlocksPlayForGood()
    {
        StartTutorial(out string data);
        string hud = ScreenText.Describe();
        Assert.Contains("Scene: Level_Stadium1", hud);
        Assert.Contains("labelMatchInfo: \"TRAINING\"", hud);
        Assert.Contains("labelScore: \"0 - 0\"", hud);
        Assert.Contains("labelText: \"MOVE YOUR PLAYER\"", hud);

        // Ends the tutorial match so that the summary menu opens.
        TestHost.RunOutTheClock();
        EngineHost.Wait(3);
        Assert.Contains("[MenuSummary]", ScreenText.Describe());

        Commands.Run("MenuSummary.OnBackToMenuClicked");
        EngineHost.Wait(3);
        string menu = ScreenText.Describe();
        Assert.Contains("Scene: Menu", menu);
        Assert.Contains("buttonPlay: [button]", menu);
        Assert.Contains("buttonSettings: [button]", menu);

        // Rebooting on the same data still shows Play, so the tutorial's unlock is saved rather
        // than kept in memory.
        TestHost.Boot("Menu", data);
        EngineHost.Wait(3);
        Assert.Contains("buttonPlay: [button]", ScreenText.Describe());
    }

    [Fact]
    public void TheInputActionsMoveThePlayerWhoPassesAndScores()
    {
        Game game = StartTutorial(out _);
        Stick player = game.HasBall();
        Assert.Equal(Game.Team.Team1, player.team);
        float x = player.pos3d.x;
        // Holding Horizontal must move the ball carrier more than 5 units along x.
        Commands.Run("press Horizontal 1.5");
        Assert.True(player.pos3d.x > x + 5);

        Commands.Run("press Button1");
        // One pass by Team1 is counted, and the tutorial moves on to its shooting step.
        Assert.Equal(1, Results.passes[1]);
        Assert.Contains("labelText: \"SHOOT AT THE GOAL\"", ScreenText.Describe());

        // From far out with the ball, the shot goes in past the diving goalkeeper: a shot on goal.
        EngineHost.Wait(3);
        player = game.stick[9];
        // Clearing hasBall and resetting the ball beside stick 9 lets that stick pick it up within
        // the two frames that follow.
        game.hasBall = -1;
        game.ball.Reset(17.7f, 0.335f, 0);
        player.Place(new Vector3(17, 0, 0));
        EngineHost.RunFrames(2);
        Assert.Same(player, game.HasBall());
        Commands.Run("press Button2");
        EngineHost.Wait(3);
        Assert.Contains("labelScore: \"1 - 0\"", ScreenText.Describe());
        Assert.Equal(1, Results.shotsOnGoal[1]);
        // playerResult is indexed by stick, so stick 9 is credited with the goal.
        Assert.Equal(1, Results.playerResult[9].score);
    }

    [Fact]
    public void AGoalCarriedOverTheLineCountsAsAShotOnGoal()
    {
        StartTutorial(out _);
        // A long run carries the ball over the goal line with no shot, yet it still counts in
        // shotsOnGoal.
        Commands.Run("press Horizontal 11");
        Assert.Equal(1, Results.score[1]);
        Assert.Equal(1, Results.shotsOnGoal[1]);
    }

    [Fact]
    public void PauseShowsTheStatisticsResumesAndGivesUp()
    {
        StartTutorial(out _);
        Commands.Run("HUD.OnPauseClicked");
        EngineHost.Wait(1);
        string pause = ScreenText.Describe();
        Assert.Contains("[MenuPause]", pause);
        Assert.Contains("labelStatsPassesLeft: \"0\"", pause);
        Assert.Contains("labelBack: \"MENU\"", pause);
        // Pausing stops game time with timeScale 0, and resuming sets it back to 1.
        Assert.Equal(0, Time.timeScale);

        Commands.Run("MenuPause.OnResumeClicked");
        EngineHost.Wait(1);
        Assert.DoesNotContain("[MenuPause]", ScreenText.Describe());
        Assert.Equal(1, Time.timeScale);

        Commands.Run("HUD.OnPauseClicked");
        EngineHost.Wait(1);
        Commands.Run("MenuPause.OnBackToMenuClicked");
        EngineHost.Wait(3);
        Assert.Contains("Scene: Menu", ScreenText.Describe());
        // Leaving from the pause menu is recorded as giving up.
        Assert.True(Results.didGiveUp);
    }

    [Fact]
    public void TheReplayPlaysBackWhatWasRecordedAndTheMatchGoesOn()
    {
        Game game = StartTutorial(out _);
        EngineHost.Wait(2);
        Vector3 ball = game.ball.transform.position;
        float time = game.time;

        Commands.Run("HUD.OnRecordClicked");
        EngineHost.Wait(1);
        // Opening the record menu turns on the static playback mode.
        Assert.True(Game.playbackModeActive);
        Assert.Contains("[MenuRecord]", ScreenText.Describe());
        Commands.Run("MenuRecord.Play");
        EngineHost.Wait(1);
        // Playback starts partway into the recording, between 50 and 70. The match clock stays
        // frozen while it plays.
        Assert.InRange(game.recorder.PlaybackPosition(), 50, 70);
        Assert.Equal(time, game.time);
        // A seek to the start, as the menu's opening makes, goes there whatever the slider shows.
        Object.FindObjectOfType<MenuRecord>().PlaybackSeek(0);
        // Seeking to 0 moves playback to the start.
        Assert.Equal(0, game.recorder.PlaybackPosition());

        Commands.Run("MenuRecord.OnCloseClicked");
        EngineHost.Wait(0.1f);
        Assert.False(Game.playbackModeActive);
        // After playback closes, the ball is back near where it was and the clock runs again.
        Assert.True(Vector3.Distance(ball, game.ball.transform.position) < 2);
        Assert.True(game.time > time);
    }

    [Fact]
    public void PeriodsEndAfterTheAddedTimeWithOvertimeOnlyForADraw()
    {
        Game game = StartTutorial(out _);
        // At minute 45.5 the added time, 1 to 3 minutes, has been chosen, but the first period has
        // not ended.
        game.time = 45.5f * 3600;
        EngineHost.RunFrames(2);
        Assert.InRange(game.timeAdd, 1, 3);
        Assert.Equal(0, game.period);

        // Once the clock reaches 45 plus the added time, period 1 begins. The clock is reset to
        // minute 45, and Team2 kicks off.
        game.time = (45 + game.timeAdd) * 3600;
        EngineHost.RunFrames(2);
        Assert.Equal(1, game.period);
        Assert.True(game.time < 45.1f * 3600);
        Assert.Equal(Game.Team.Team2, game.HasBall().team);

        game.overtime = true;
        game.timeAdd = 1;
        // With overtime on and 1 added minute, minute 91 ends the second half into period 2
        // instead of ending the match.
        game.time = 91 * 3600;
        EngineHost.RunFrames(2);
        Assert.Equal(2, game.period);
        Assert.Equal(0, game.endMatch);

        // Decided after overtime, the match ends (drawn, it would go to a shootout).
        Results.score[2] = 1;
        game.period = 3;
        game.timeAdd = 1;
        // Minute 121 is 120 plus 1 added minute; with a 0-1 score, endMatch becomes 1.
        game.time = 121 * 3600;
        EngineHost.RunFrames(2);
        Assert.Equal(1, game.endMatch);
    }

    [Fact]
    public void OutOfPlayAndFoulsRestartAsTheRulesSay()
    {
        Game game = StartTutorial(out _);
        EngineHost.Wait(2);

        // Behind the right goal line, last played by its defenders: a corner for Team1.
        game.hasBall = -1;
        // The ball is reset past the right goal line at x = 55, with hadBall marking stick 15 as
        // the last player to touch it.
        game.hadBall = 15;
        game.ball.fixedPos = Vector3.zero;
        game.ball.Reset(55, 0.335f, 12);
        EngineHost.RunFrames(2);
        // The corner is counted within two frames, and after a short wait a Team1 stick holds the
        // ball near that end.
        Assert.Equal(1, Results.corners[1]);
        EngineHost.Wait(2);
        Assert.Equal(Game.Team.Team1, game.HasBall().team);
        Assert.True(game.ball.transform.position.x > 50);

        // Played there by the attackers: a goal kick for the goalkeeper.
        game.hasBall = -1;
        game.hadBall = 9;
        game.ball.fixedPos = Vector3.zero;
        game.ball.Reset(55, 0.335f, 12);
        EngineHost.Wait(2);
        // The corner count stays at 1, and stick 11 holds the ball for the goal kick.
        Assert.Equal(1, Results.corners[1]);
        Assert.Equal(11, game.hasBall);

        // A foul in the penalty area is a penalty; elsewhere a free kick where it happened.
        game.foul = (int)Game.Team.Team1;
        game.foulStick = 9;
        game.foulPos = new Vector3(45, 0, 5);
        EngineHost.Wait(2);
        Assert.Equal(1, Results.penalties[1]);
        // x = 45 is inside the penalty area, so the ball goes to a spot between 42.5 and 44.5.
        Assert.InRange(game.ball.transform.position.x, 42.5f, 44.5f);

        game.foul = (int)Game.Team.Team2;
        game.foulStick = 20;
        game.foulPos = new Vector3(10, 0, 5);
        // After the wait, the fouled stick 20 holds the ball within 1.5 of the foul position, and
        // no penalty was counted for Team2.
        EngineHost.Wait(1.55f);
        Assert.Equal(0, Results.penalties[2]);
        Assert.Equal(20, game.hasBall);
        Assert.True(Vector3.Distance(game.foulPos, game.stick[20].pos3d) < 1.5f);
    }
}
