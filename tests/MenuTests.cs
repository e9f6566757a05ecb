using PlayFab.Local;
using UnityEngine;
using Xunit;

/// <summary>The title menu as a new player meets it, driven through the Menu scene and the host's commands.</summary>
public class MenuTests
{
    [Fact]
    public void NewPlayerIsLoggedInAcceptsThePolicyAndSeesOnlyTheTutorial()
    {
        TestHost.Boot("Menu");
        EngineHost.Wait(3);

        Assert.True(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());
        string policy = ScreenText.Describe();
        Assert.Contains("labelHeader: \"PRIVACY POLICY\"", policy);
        Assert.Contains(GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Text, policy);

        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);

        string menu = ScreenText.Describe();
        Assert.DoesNotContain("[Dialog]", menu);
        Assert.Contains("buttonTutorial: [button]", menu);
        Assert.DoesNotContain("buttonPlay", menu);
        Assert.True(GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version, false));
    }

    [Fact]
    public void WithoutInternetTheDialogOffersOfflinePlayThatReachesTheSameButtons()
    {
        TestHost.Boot();
        LocalBackend.Offline = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        EngineHost.Wait(3);

        string dialog = ScreenText.Describe();
        Assert.Contains("labelHeader: \"NO INTERNET CONNECTION\"", dialog);
        Assert.Contains("labelButtonLeft: \"PLAY OFFLINE\"", dialog);

        Commands.Run("Dialog.OnLeftButtonClicked");
        EngineHost.Wait(2);

        string menu = ScreenText.Describe();
        Assert.DoesNotContain("[Dialog]", menu);
        Assert.Contains("buttonTutorial: [button]", menu);
        Assert.False(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());
    }
}
