using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Two players on one device: the quick game's 2 PLAYERS, with two controllers or without.</summary>
public class TwoPlayerTests
{
    [Fact]
    public void WithoutTwoControllersTwoPlayersShowsTheDialogAndOnePlayerStays()
    {
        PlayTests.ToQuickGame();
        Commands.Run("joystick connect");
        Commands.Run("MenuQuickGame.On2PlayerButtonClicked");
        EngineHost.Wait(1);
        string dialog = ScreenText.Describe();
        Assert.Contains("labelHeader: \"2 PLAYER MODE\"", dialog);
        Assert.Contains("labelButtonLeft: \"OK\"", dialog);

        Commands.Run("Dialog.OnLeftButtonClicked");
        EngineHost.Wait(1);
        Assert.DoesNotContain("[Dialog]", ScreenText.Describe());
        Assert.Equal(1, GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers);
    }

    // The teams of the players who ran more than 4 m since they stood at `before`.
    static Game.Team[] Ran(Game game, Vector3[] before)
    {
        return game.stick.Where((s, i) => (s.pos3d - before[i]).magnitude > 4).Select(s => s.team).Distinct().ToArray();
    }

    [Fact]
    public void WithTwoControllersEachPlayersInputMovesItsOwnTeamAndTheResultPaysNoPrize()
    {
        PlayTests.ToQuickGame();
        Commands.Run("joystick connect");
        Commands.Run("joystick connect");
        Commands.Run("MenuQuickGame.On2PlayerButtonClicked");
        Assert.Equal(2, GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers);
        int coins = PlayTests.BackendCoins();
        Commands.Run("MenuQuickGame.OnNextClicked");
        EngineHost.Wait(5);

        // Player 2's man runs at the ball, player 1's dribbles back with it; the computer's players shift a little.
        Game game = Object.FindObjectOfType<Game>();
        Vector3[] before = game.stick.Select(s => s.pos3d).ToArray();
        Commands.Run("press -Horizontal 1 P2");
        Assert.Equal(new[] { Game.Team.Team2 }, Ran(game, before));
        before = game.stick.Select(s => s.pos3d).ToArray();
        Commands.Run("press -Horizontal 1");
        Assert.Equal(new[] { Game.Team.Team1 }, Ran(game, before));
        string hud = ScreenText.Describe();
        Assert.Contains("labelPlayerLeft: \"Stickman HARBOR\"", hud);
        Assert.Contains("labelPlayerRight: \"Stickman OAKFIELD\"", hud);

        TestHost.RunOutTheClock();
        EngineHost.Wait(3);
        Commands.Run("MenuSummary.OnBackToMenuClicked");
        EngineHost.Wait(5);
        Assert.Contains("labelResult: \"NICE GAME!\"", ScreenText.Describe());
        Assert.Equal(coins, PlayTests.BackendCoins());
    }
}
