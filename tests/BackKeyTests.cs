using UnityEngine;
using Xunit;

/// <summary>The phone's back key (the Escape key on a build without a keyboard) through the menus' key handlers.</summary>
public class BackKeyTests
{
    static string Escape()
    {
        Commands.Run("key Escape");
        EngineHost.Wait(1);
        return ScreenText.Describe();
    }

    [Fact]
    public void BackLeadsFromTheShopToTheTitleWhereItAsksToQuitAndQuitEndsTheProgram()
    {
        ShopTests.AtTitle();
        Commands.Run("MenuMain.OnPlayClicked");
        EngineHost.Wait(1);
        Commands.Run("buttonShop.OnClicked");
        EngineHost.Wait(1);

        // Each back press goes up one level: from the shop to the mode menu, then to the title. A
        // third press there asks to quit.
        Assert.Contains("[MenuGameMode]", Escape());
        Assert.StartsWith("Scene: Menu\n[MenuMain]\n", Escape());
        string ask = Escape();
        Assert.Contains("labelTitle: \"Exit Football?\"", ask);

        // The right button only closes the question. The left one below quits at once, with no
        // frame run.
        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(1);
        Assert.DoesNotContain("[Dialog", ScreenText.Describe());
        Assert.Contains("buttonPlay: [button]", ScreenText.Describe());
        Assert.False(EngineHost.QuitRequested);

        Escape();
        Commands.Run("Dialog.OnLeftButtonClicked");
        Assert.True(EngineHost.QuitRequested);
    }
}
