/*
 * Drives the account, profile, friends, leaderboard, message center and online challenge menus
 * through commands on the Menu scene, reading back the described screen text. Each player is a
 * fresh device booted by Device, and several devices can take turns within one test. The
 * constructor points PLAYFAB_DATA at a temporary folder, so every device in a test sees the same
 * local backend. xUnit builds a new class instance per test, so each test gets a folder of its
 * own. Dispose clears the variable again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Local;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The account and social menus, driven through the Menu scene and the host's commands. The players of a
/// test share one PlayFab backend (PLAYFAB_DATA), each on a device (data folder) of its own.</summary>
public class SocialTests : IDisposable
{
    /// <summary>
    /// A new GUID per class instance keeps the backend folders of different tests apart.
    /// </summary>
    readonly string backend = Path.Combine(Path.GetTempPath(), "football-playfab-" + Guid.NewGuid().ToString("N"));

    public SocialTests()
    {
        Environment.SetEnvironmentVariable("PLAYFAB_DATA", backend);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PLAYFAB_DATA", null);
    }

    // A new device whose player has played the tutorial, on the title menu; returns its data folder.
    static string Device(bool offline = false)
    {
        // Booting gives a new data folder, so a second call in the same test is a different device
        // with its own guest player on the shared backend.
        string data = TestHost.Boot();
        LocalBackend.Offline = offline;
        SceneManager.LoadScene("Menu");
        EngineHost.Wait(3);
        // The first dialog on the title menu is answered with the left button offline and the
        // right button online.
        Commands.Run(offline ? "Dialog.OnLeftButtonClicked" : "Dialog.OnRightButtonClicked");
        EngineHost.Wait(1);
        // As the tutorial does: the title menu lets go of the account's events, the reward is accounted at the
        // end of the match, and the game returns to the title menu.
        UnityEngine.Object.FindObjectOfType<MenuMain>().RemoveDelegates();
        GameEngineSingleton<Items>.Instance.AccountForReward(RewardConditionType.TutorialPlayed, null);
        SceneManager.LoadScene("Menu");
        EngineHost.Wait(3);
        // Offline the dialog asks first; online the offer that the tutorial reward brought shows, and is closed.
        Commands.Run(offline ? "Dialog.OnLeftButtonClicked" : "MenuOfferPopup.OnBackClicked");
        EngineHost.Wait(1);
        return data;
    }

    static PlayerAccount Account
    {
        // Read on every access, so after Device boots again it returns the new device's account
        // rather than a stale one.
        get { return GameEngineSingleton<PlayerAccount>.Instance; }
    }

    // This device's player takes a user name; the server posts a statistic for it. Returns its player id.
    static string Named(string name, string statistic = "XP", int value = 0)
    {
        bool done = false;
        Account.AddZendatorID(name, "secret12", name + "@mail.example", r =>
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
            {
                Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = statistic, Value = value } }
            }, r2 => done = true, e => { }), e => { });
        EngineHost.Wait(1);
        Assert.True(done);
        return Account.userProfile.userPlayerAccountID;
    }

    /// <summary>
    /// Runs each command with a half wait after it, so the menus can react before the next command.
    /// Returns the described screen, which the assertions search as text.
    /// </summary>
    static string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            EngineHost.Wait(0.5f);
        }
        return ScreenText.Describe();
    }

    [Fact]
    public void RegisterOnOneDeviceThenLogInWithTheNameOnAnotherAndGetTheSamePlayer()
    {
        Device();
        // Kept so the second device can be shown to end up with this same player id after logging
        // in by name.
        string id = Account.userProfile.userPlayerAccountID;
        Run("MenuMain.OnPlayClicked", "click buttonProfile", "MenuPlayerProfile.OnLinkZendatorID", "MenuLoginZendator.OnShowRegisterPanel",
            "MenuLoginZendator.inputRegisterUserName = striker7", "MenuLoginZendator.inputRegisterEMail = striker7@mail.example");
        // No password has been entered yet, so registering stops on the length rule. "secret12",
        // at 8 characters, falls inside the 6 to 100 range.
        Assert.Contains("labelStatusRegister: \"Password must be between 6 and 100 characters.\"", Run("MenuLoginZendator.OnRegister"));
        string registered = Run("MenuLoginZendator.inputRegisterPassword = secret12", "MenuLoginZendator.OnRegister");
        // The login menu's header is gone from the description, so a successful registration
        // closes it and returns to the profile.
        Assert.DoesNotContain("[MenuLoginZendator", registered);
        Assert.Contains("labelUserName: \"striker7\"", registered);
        Assert.Contains("buttonUnlinkZendatorID: [button]", registered);
        bool paid = false;
        // Credited on the server to the player that the first device is still signed in as. The
        // second device can only show it by reading that account.
        PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = "CN", Amount = 250 }, r => paid = true, e => { });
        EngineHost.Wait(1);
        Assert.True(paid);

        Device();
        // A fresh device starts as a different guest, so any matching id later comes from the
        // login.
        Assert.NotEqual(id, Account.userProfile.userPlayerAccountID);
        Run("MenuMain.OnPlayClicked", "click buttonProfile", "MenuPlayerProfile.OnLinkZendatorID",
            "MenuLoginZendator.inputLoginUserName = striker7", "MenuLoginZendator.inputLoginPassword = secret13");
        // A wrong password keeps the login menu open with the error in labelStatusLogin.
        Assert.Contains("labelStatusLogin: \"Invalid username or password\"", Run("MenuLoginZendator.OnLogin"));
        string loggedIn = Run("MenuLoginZendator.inputLoginPassword = secret12", "MenuLoginZendator.OnLogin");

        Assert.DoesNotContain("[MenuLoginZendator", loggedIn);
        Assert.Contains("labelUserName: \"striker7\"", loggedIn);
        Assert.Contains("labelPlayerAccountID: \"ID: " + id + "\"", loggedIn);
        // "1,250" includes the 250 added on the first device on top of the rest of that account's
        // coins, shown with a thousands separator.
        Assert.Contains("labelCoins: \"1,250\"", loggedIn);
    }

    [Fact]
    public void RecoveryMailIsSentAndTheOtherSignInsAnswerNotSignedIn()
    {
        Device();
        Named("striker7");
        // Unlinking and linking again reopens the login menu for the named player, from which the
        // forgot-password pane is opened.
        Run("MenuMain.OnPlayClicked", "click buttonProfile", "MenuPlayerProfile.OnUnlinkZendatorID", "MenuPlayerProfile.OnLinkZendatorID",
            "MenuLoginZendator.OnShowForgotPasswordPaneFl", "MenuLoginZendator.inputForgotPasswordEMail = striker7@mail.example");
        Assert.Contains("labelStatusForgotPassword: \"Recovery mail sent\"", Run("MenuLoginZendator.OnSend"));
        // After the mail is sent and half a wait passes, the login inputs are shown again.
        Assert.Contains("inputLoginUserName", Run("wait 0.5"));

        Assert.Contains("labelStatusLogin: \"No game service account is signed in on this device\"", Run("MenuLoginZendator.OnLoginGooglePlay"));
        Assert.Contains("labelStatusLogin: \"Facebook login cancelled\"", Run("MenuLoginZendator.OnLoginFacebook"));
        // Neither failed sign-in changed the account, and after the unlink it is still a guest.
        Assert.True(Account.IsGuest());
    }

    [Fact]
    public void ProfileShowsLevelAndStatisticsFromTheBackendAndUnlinkLeavesAGuest()
    {
        Device();
        // Registers with XP 300; the profile below shows that as rank 3 with 50 of 250 toward the
        // next.
        string id = Named("striker7", "XP", 300);
        bool posted = false;
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "Wins", Value = 7 }, new StatisticUpdate { StatisticName = "Loses", Value = 3 }, new StatisticUpdate { StatisticName = "Goals", Value = 25 } }
        }, r => posted = true, e => { });
        EngineHost.Wait(1);
        Assert.True(posted);

        string profile = Run("MenuMain.OnPlayClicked", "click buttonProfile");
        Assert.Contains("labelUserName: \"striker7\"", profile);
        Assert.Contains("labelRank: \"3\"", profile);
        Assert.Contains("labelXP: \"50 / 250\"", profile);
        // Wins 7 and Loses 3 give 7 of 10 games, and 7 / 10 shows as 70%.
        Assert.Contains("labelWonGames: \"7 of 10 (70%)\"", profile);
        Assert.Contains("labelGoals: \"25\"", profile);

        string guest = Run("MenuPlayerProfile.OnUnlinkZendatorID");
        Assert.Contains("buttonLinkZendatorID: [button]", guest);
        Assert.DoesNotContain("labelUserName", guest);
        // After unlinking, neither the user name nor the old player id is on screen, and the rank
        // shows 1.
        Assert.DoesNotContain(id, guest);
        Assert.Contains("labelRank: \"1\"", guest);
    }

    [Fact]
    public void FriendIsAddedByNameShownOfflineWithItsProfileAndRemoved()
    {
        Device();
        // Keeper registers on one device; the searching player is a second, still unnamed device.
        string keeper = Named("Keeper");
        Device();
        Run("MenuMain.OnPlayClicked", "click buttonFriends", "MenuFriends.OnAddNewFriend", "MenuFriends.inputUsername = Nobody");
        Assert.Contains("labelMessage: \"User not found\"", Run("MenuFriends.OnAddNewFriendSearch"));

        string list = Run("MenuFriends.inputUsername = Keeper", "MenuFriends.OnAddNewFriendSearch");
        Assert.Contains("labelName: \"Keeper\"", list);
        Assert.Contains("labelChallenge: \"INVITE\"", list);
        // The keeper's device is no longer the one running, and its chat entry's onlineStatus is
        // expected to be 0.
        Assert.Equal(0, GameEngineSingleton<NetworkManager>.Instance.GetChatFriend(keeper).onlineStatus);

        string popup = Run("click buttonViewProfile");
        Assert.Contains("[MenuPlayerProfilePopup]", popup);
        Assert.Contains("labelPlayerAccountID: \"ID: " + keeper + "\"", popup);
        // The profile popup of a friend reads FRIENDS on its add button rather than offering to
        // add.
        Assert.Contains("labelAddFriends: \"FRIENDS\"", popup);

        string removed = Run("MenuPlayerProfilePopup.OnBackClicked", "click buttonRemove");
        // Back from the popup, buttonRemove takes Keeper off the list, leaving the empty-list
        // text.
        Assert.DoesNotContain("Keeper", removed);
        Assert.Contains("textNoFriends: \"ADD OR INVITE FRIENDS FIRST TO CHALLENGE THEM DIRECTLY IN ANY EVENT\"", removed);
    }

    [Fact]
    public void LeaderboardShowsBothPlayersInOrderWithPrizesAndTheTimeToTheReset()
    {
        Device();
        // Keeper posts 900 and striker7 posts 500 to the same statistic from two devices, so the
        // board has both, with striker7 as the viewer.
        Named("Keeper", "DailyTournament", 900);
        Device();
        Named("striker7", "DailyTournament", 500);

        string board = Run("MenuMain.OnPlayClicked", "click buttonLeaderboard", "click DAILY");
        int first = board.IndexOf("label: \"1. Keeper  900\"");
        // first > 0 fails if Keeper's line is missing, since IndexOf would give −1. The comparison
        // then puts Keeper's 900 above striker7's 500, which is marked YOU.
        Assert.True(first > 0 && first < board.IndexOf("label: \"2. striker7  500 (YOU)\""));
        Assert.Contains("labelRank1: \"#1 will earn 1000\"", board);
        Assert.Contains("labelRank3: \"#3 will earn 250\"", board);
        // Time left until the next UTC midnight. Only the two-digit hours are compared, so the
        // minutes ticking between screen and test do not matter.
        TimeSpan left = DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow;
        Assert.Contains("labelResetTime: \"Top players will receive prizes in " + left.Hours.ToString("D2") + ":", board);
    }

    [Fact]
    public void ALeagueRankingOfAnotherLeagueLeavesNoNodeInTheScene()
    {
        Device();
        // A League-typed ranking is appended to the title data before the leaderboard opens.
        Account.titleData.Rankings.Statistics.Add(new PlayerAccountTitleDataRanking { StatisticName = "GoldLeague", Name = "GOLD", Type = "League" });
        Run("MenuMain.OnPlayClicked", "click buttonLeaderboard");
        RankingNode prefab = UnityEngine.Object.FindObjectOfType<MenuLeaderboard>().prefabRankingNode;
        // Every RankingNode other than the prefab must have a parent. A node created for the
        // league ranking and left without one would sit at the scene root.
        Assert.All(UnityEngine.Object.FindObjectsOfType<RankingNode>(), n => Assert.True(n == prefab || n.transform.parent != null));
    }

    [Fact]
    public void NotificationOfTheBackendShowsInTheMessageCenterAndItsActionRuns()
    {
        string data = Device();
        string id = Account.userProfile.userPlayerAccountID;
        // The local backend keeps its state in state.json in the PLAYFAB_DATA folder. The test
        // edits it directly to give the player a read-only Notifications record.
        string file = Path.Combine(backend, "state.json");
        LocalState state = JsonConvert.DeserializeObject<LocalState>(File.ReadAllText(file));
        state.Players[id].ReadOnlyData["Notifications"] = new UserDataRecord
        {
            Value = "[{\"Id\":\"login1\",\"Title\":\"KEEP YOUR PROGRESS\",\"Message\":\"Log in with a player name.\",\"Action\":\"LoginUser\",\"ActionLabel\":\"LOG IN\",\"MessageCenter\":true}]"
        };
        File.WriteAllText(file, JsonConvert.SerializeObject(state));

        // Booting again on the same data folder is the same device restarting, so the account
        // loads the notification written into the backend.
        TestHost.Boot("Menu", data);
        EngineHost.Wait(3);
        string messages = Run("MenuMain.OnPlayClicked", "click panelMessageCenter");
        Assert.Contains("[MenuMessageCenter]", messages);
        Assert.Contains("labelTitle: \"KEEP YOUR PROGRESS\"", messages);

        // Clicking the notification's title opens the popup with its message and action label.
        string popup = Run("click KEEP YOUR PROGRESS");
        Assert.Contains("labelDescription: \"Log in with a player name.\"", popup);
        Assert.Contains("labelAction: \"LOG IN\"", popup);

        string action = Run("MenuNotificationPopup.OnActionClicked");
        // The LoginUser action opens the login menu and closes the popup, and the notification
        // counts as complete afterwards.
        Assert.Contains("[MenuLoginZendator]", action);
        Assert.DoesNotContain("[MenuNotificationPopup]", action);
        Assert.True(Account.GetMessageCenterNotifications()[0].IsComplete());
    }

    [Fact]
    public void OnlineChallengesListTheEventsAndAnEventIsPreparedWithItsFeeAndPrize()
    {
        Device();
        string list = Run("MenuMain.OnPlayClicked", "click buttonOnlineChallenges");
        Assert.Contains("labelEventName: \"KICK-OFF CUP\"", list);
        // KICK-OFF CUP appears locked behind RANK 5, while the two fee events are listed for this
        // new player.
        Assert.Contains("labelLockedRank: \"RANK 5\"", list);
        Assert.Contains("labelEventName: \"FEE 100 - PRIZE 300\"", list);
        Assert.Contains("labelEventName: \"FEE 250 - PRIZE 800\"", list);

        Run("click FEE 250 - PRIZE 800");
        EventConfiguration selected = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration;
        Assert.Equal(250, selected.Fee);
        Assert.Equal(800, selected.Prize);
        // Picking the event also chose two teams for the match, and they must differ.
        Assert.NotEqual(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2);

        // The prepare-match menu takes the fee and the stadium loads; the match, won as the debug menu's "Sim Win"
        // ends it, leads to the result with the event's prize.
        // The match is played in the quick game's mode: the HUD names both teams and the match, and the clock runs.
        string hud = Run("wait 4");
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        Assert.Contains("labelTeamLeft: \"" + profile.selectedTeam1.nameShort + "\"", hud);
        Assert.Contains("labelTeamRight: \"" + profile.selectedTeam2.nameShort + "\"", hud);
        Assert.Contains("labelMatchInfo: \"" + profile.GetSelectedDifficultyStringRepresentation().ToUpper() + "\"", hud);
        Assert.DoesNotContain("labelTime: \"0:00\"", hud);
        // A score entry is set to 1 just before the clock runs out, and the match result below
        // then reads won with the event's prize of 800.
        GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] = 1;
        TestHost.RunOutTheClock();
        string result = Run("wait 3", "MenuSummary.OnBackToMenuClicked", "wait 5");
        Assert.Contains("[MenuMatchResult]", result);
        Assert.Contains("labelResult: \"YOU WON THE MATCH\"", result);
        Assert.Contains("labelPrice: \"800\"", result);
    }

    [Fact]
    public void OfflineTheOnlineMenusStayLocked()
    {
        Device(offline: true);
        // Offline, none of the three buttons opens its menu, so the game-mode menu stays on
        // screen.
        string modes = Run("MenuMain.OnPlayClicked", "click buttonFriends", "click buttonLeaderboard", "click buttonOnlineChallenges");
        Assert.Contains("[MenuGameMode]", modes);
        Assert.DoesNotContain("[MenuFriends", modes);
        Assert.DoesNotContain("[MenuLeaderboard", modes);
        Assert.DoesNotContain("[MenuOnlineChallenges", modes);
    }
}
