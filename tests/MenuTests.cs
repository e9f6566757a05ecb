/*
 * Meets the title menu as a new player, by booting the Menu scene and reading ScreenText.Describe
 * for tags, labels and buttons. It checks the online first run with its privacy policy and the
 * offline first run. It also checks a menu that opens without its animation and a challenge
 * message that arrives with no popup to show it. Tests use only the tutorial and settings buttons,
 * since Play appears only after the tutorial.
 */
using System;
using System.Collections.Generic;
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

        // Booting straight into Menu logs the new player in to the backend.
        Assert.True(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());
        string policy = ScreenText.Describe();
        Assert.Contains("labelHeader: \"PRIVACY POLICY\"", policy);
        // The dialog shows the privacy policy text from the title data.
        Assert.Contains(GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Text, policy);

        Commands.Run("Dialog.OnRightButtonClicked");
        EngineHost.Wait(2);

        string menu = ScreenText.Describe();
        Assert.DoesNotContain("[Dialog]", menu);
        Assert.Contains("buttonTutorial: [button]", menu);
        Assert.DoesNotContain("buttonPlay", menu);
        // The stored key ends in the policy's version, so each version's acceptance is kept under
        // its own key.
        Assert.True(GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version, false));
    }

    [Fact]
    public void WithoutInternetTheDialogOffersOfflinePlayThatReachesTheSameButtons()
    {
        // Boots with no scene, so that the backend can be set offline before Menu loads and logs
        // in.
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
        // The offline path reaches the same tutorial button but is not logged in.
        Assert.False(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());
    }

    /// <summary>A menu set to open at once, without its animation (the options here), counts as open and closes.</summary>
    [Fact]
    public void AMenuThatSkipsItsOpenAnimationIsOpenAndClosesAgain()
    {
        ShopTests.AtTitle();
        GameEngineMenu options = GameEngineMenuManager.menuManager.menuOptions;
        // Set before the menu is opened, so the opening skips the animation.
        options.openImmediateAndSkipAnimation = true;

        Commands.Run("MenuMain.OnSettingsClicked");
        EngineHost.Wait(1);
        Assert.True(options.IsOpen);
        Assert.Contains("[MenuOptions]", ScreenText.Describe());

        Commands.Run("MenuOptions.OnBackClicked");
        EngineHost.Wait(1);
        // The unclosed tag matches any MenuOptions tag, so no trace of the menu may remain.
        Assert.DoesNotContain("[MenuOptions", ScreenText.Describe());
        Assert.Contains("buttonPlay: [button]", ScreenText.Describe());
    }

    /// <summary>A friend's challenge arrives while the scene has no challenge popup: the title menu shows nothing
    /// for it and goes on.</summary>
    [Fact]
    public void AChallengeWithoutAChallengePopupShowsNothing()
    {
        ShopTests.AtTitle();
        MenuMain main = UnityEngine.Object.FindObjectOfType<MenuMain>();
        // Challenges are added to the allowed notifications, so the message is handled and the
        // missing popup is what stops it.
        main.notificationsAllowed |= GameEnginePlayerAccountNotification.NotificationType.Challenge;
        GameEngineMenuManager.menuManager.menuChallengeRequest = null;
        var challenge = new Dictionary<string, object>
        {
            { "SenderPlayerID", "F1" }, { "SenderPlayerName", "Friend" },
            { "SenderPlayerImage", Convert.ToBase64String(new Texture2D(2, 2).EncodeToPNG()) },
            { "Payload", new Dictionary<string, object> { { "ChallengeData", new Dictionary<string, object> { { "UID", "1" } } } } },
        };
        // The message carries a sender id and name, a base64 PNG of a 2x2 texture and a payload
        // with challenge data.
        GameEngineSingleton<NetworkManager>.Instance.OnPrivateMessage("F1", challenge, "F1");

        // NotificationShow returns false, and the title menu stays on screen.
        Assert.False(main.NotificationShow());
        Assert.Contains("buttonPlay: [button]", ScreenText.Describe());
    }
}
