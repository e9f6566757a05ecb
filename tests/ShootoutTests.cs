using UnityEngine;
using Xunit;

/// <summary>The match's set pieces that Ball's high kicks serve: a knockout tie still drawn after overtime goes to
/// a penalty shootout, and a corner is crossed to a team-mate's head.</summary>
public class ShootoutTests
{
    static MatchResults Results
    {
        get { return GameEngineSingleton<GameProfile>.Instance.matchResults; }
    }

    static string Node(string id)
    {
        PanelKnockoutNode node = GameObject.Find("PanelKnockoutNode_" + id).GetComponent<PanelKnockoutNode>();
        return node.labelTeamLeft.text + " " + node.labelScore.text;
    }

    [Fact]
    public void ACupTieDrawnAfterOvertimeIsShotOutFiveEachThenOneEachAndItsWinnerGoesOn()
    {
        SeasonTests.StartAfterTutorial();
        SeasonTests.StartSeason(GameMode.Season, "SPRING CUP", "T01");
        for (int round = 0; round < 7; round++)
        {
            SeasonTests.EndMatch(2, 0);
        }
        Commands.Run("MenuSeason.OnNextClicked");
        EngineHost.Wait(4);
        Game game = Object.FindObjectOfType<Game>();
        Results.score[1] = Results.score[2] = 1;
        TestHost.RunOutTheClock();
        EngineHost.RunFrames(2);
        // With the goalkeepers out of the way every shot goes in: 5:5 after five each is no result yet.
        game.stick[0].active = game.stick[11].active = false;
        for (int i = 0; i < 5; i++)
        {
            Commands.Run("press Button2");
            EngineHost.Wait(6.5f);
        }
        string five = ScreenText.Describe();
        Assert.Contains("hudPenaltiesResult1_4: [PenaltyGoal]", five);
        Assert.Contains("hudPenaltiesResult2_4: [PenaltyGoal]", five);
        Assert.Equal(0, game.endMatch);

        // The sixth pair: the user scores, the computer's shot is kept out.
        Commands.Run("press Button2");
        EngineHost.Wait(3);
        Assert.Equal(0, game.endMatch);
        while (game.HasBall() != null)
        {
            EngineHost.RunFrames(1);
        }
        game.ball.Reset(0, 0.335f, 0);
        EngineHost.Wait(5);
        string summary = ScreenText.Describe();
        Assert.Contains("hudPenaltiesResult1_5: [PenaltyGoal]", summary);
        Assert.Contains("hudPenaltiesResult2_5: [PenaltyMiss]", summary);
        Assert.Contains("labelWinner: \"RIVERTON ROVERS WINS\"", summary);

        Commands.Run("MenuSummary.OnBackToMenuClicked");
        EngineHost.Wait(4);
        Commands.Run("MenuMatchResult.OnNextClicked");
        EngineHost.Wait(2);
        Assert.Equal("RIVERTON 1:1", Node("1.0"));
        Assert.StartsWith("RIVERTON ", Node("2.0"));
    }

    [Fact]
    public void ACornerIsCrossedToATeamMatesHeadWhoHeadsItAtTheGoal()
    {
        TestHost.Boot("Menu");
        EngineHost.Wait(3);
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);
        Commands.Run("MenuMain.OnTutorialClicked");
        EngineHost.Wait(3);
        Game game = Object.FindObjectOfType<Game>();

        // Behind the left goal line, last played by its defenders: the computer's corner, taken by the forward
        // nearest to it, with the other forward on the penalty spot.
        game.hasBall = -1;
        game.hadBall = 5;
        game.ball.fixedPos = Vector3.zero;
        game.ball.Reset(-55, 0.335f, 12);
        EngineHost.RunFrames(1);
        game.stick[19].Place(new Vector3(-50, 0, 25));
        game.stick[20].Place(new Vector3(-42, 0, 0));
        EngineHost.Wait(2.5f);
        Assert.Equal(20, game.getBall);
        Assert.True(game.ball.transform.position.y > 3);

        EngineHost.Wait(3);
        Assert.Equal(20, game.lastShot);
        Assert.Equal(1, Results.shotsOnGoal[2]);
        Assert.True(game.ball.accX < -5);
    }
}
