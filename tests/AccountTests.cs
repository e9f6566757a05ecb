using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Local;
using UnityEngine;
using Xunit;

/// <summary>The account layer's rules, driven through PlayerAccount against the local PlayFab backend.</summary>
public class AccountTests
{
    /// <summary>
    /// Runs one frame at a time until done holds. The final assert turns a callback that never
    /// comes into a failure after maxFrames, instead of a hang.
    /// </summary>
    static void RunUntil(Func<bool> done, int maxFrames = 200)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            EngineHost.RunFrames(1);
        }
        Assert.True(done(), "the answer did not arrive");
    }

    // Logs this device in through the account; returns its result.
    static GameEnginePlayerAccountLoginResult Login(PlayerAccount account)
    {
        GameEnginePlayerAccountLoginResult result = null;
        Action<GameEnginePlayerAccountLoginResult> onLogin = r => result = r;
        // The login event is static, so the handler is removed in finally. Left attached, it would
        // also catch the logins of later tests.
        PlayerAccount.onPlayerLoginWithResult += onLogin;
        try
        {
            account.Login();
            RunUntil(() => result != null);
        }
        finally
        {
            PlayerAccount.onPlayerLoginWithResult -= onLogin;
        }
        return result;
    }

    // Another player of the title, made directly on the backend, with a display name and an XP statistic.
    static string OtherPlayer(string name, int xp)
    {
        string id = null;
        // CreateAccount makes the player on first use, and the name doubles as the custom ID.
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = name, CreateAccount = true }, r => id = r.PlayFabId, e => { });
        RunUntil(() => id != null);
        bool done = false;
        // The statistic is posted from inside the name callback, so both have landed before done
        // turns true.
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, r =>
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
            {
                Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "XP", Value = xp } }
            }, r2 => done = true, e => { }), e => { });
        RunUntil(() => done);
        // Drops this player's session, so the account under test logs in as itself afterwards.
        PlayFabClientAPI.ForgetAllCredentials();
        return id;
    }

    [Fact]
    public void DeviceLoginCreatesTheAccountOnceAndFailsOffline()
    {
        TestHost.Boot();
        PlayerAccount account = PlayerAccount.Instance;

        // Two logins from one device: the first makes the account, and the second must find the
        // same player ID.
        GameEnginePlayerAccountLoginResult first = Login(account);
        string playerId = account.userProfile.userPlayerAccountID;
        GameEnginePlayerAccountLoginResult second = Login(account);

        Assert.Null(first.error);
        Assert.True(first.newPlayerAccount);
        Assert.True(account.IsUserLoggedIn());
        Assert.True(account.IsGuest());
        Assert.True(account.titleData.PrivacyPolicy.Show);
        Assert.False(second.newPlayerAccount);
        Assert.Equal(playerId, account.userProfile.userPlayerAccountID);

        // Offline after a successful login, the failed login must also clear the logged-in state.
        LocalBackend.Offline = true;
        GameEnginePlayerAccountLoginResult offline = Login(account);

        Assert.NotNull(offline.error);
        Assert.False(string.IsNullOrEmpty(offline.error.errorMessage));
        Assert.False(account.IsUserLoggedIn());
    }

    [Fact]
    public void ZendatorLoginNeedsTheRightPassword()
    {
        TestHost.Boot();
        PlayerAccount account = PlayerAccount.Instance;
        Login(account);
        string registeredId = account.userProfile.userPlayerAccountID;
        bool added = false;
        // Registering a name and password ends guest status.
        account.AddZendatorID("striker7", "secret12", "striker7@mail.example", r => added = true, e => { });
        RunUntil(() => added);
        Assert.False(account.IsGuest());

        // Logging out raises onPlayerLogin again, for a new guest. The assert below checks that
        // this guest does not have the registered ID.
        bool loggedOut = false;
        Action onLogin = () => loggedOut = true;
        PlayerAccount.onPlayerLogin += onLogin;
        account.LogOut(r => { }, e => { });
        RunUntil(() => loggedOut);
        PlayerAccount.onPlayerLogin -= onLogin;
        Assert.NotEqual(registeredId, account.userProfile.userPlayerAccountID);

        GameEnginePlayerAccountError wrong = null;
        // A wrong password keeps the guest session, so the registered ID must not come back.
        account.LoginWithZendatorID("striker7", "secret13", r => { }, e => wrong = e);
        RunUntil(() => wrong != null);

        Assert.Equal(PlayFabErrorCode.InvalidUsernameOrPassword, wrong.playFabError.Error);
        Assert.NotEqual(registeredId, account.userProfile.userPlayerAccountID);

        GameEnginePlayerAccountLoginResult right = null;
        account.LoginWithZendatorID("striker7", "secret12", r => right = r, e => { });
        RunUntil(() => right != null);

        Assert.Null(right.error);
        Assert.Equal(registeredId, account.userProfile.userPlayerAccountID);
        Assert.False(account.IsGuest());
    }

    [Fact]
    public void PurchaseTakesTheCoinsOnlyWhenThereAreEnough()
    {
        TestHost.Boot();
        PlayerAccount account = PlayerAccount.Instance;
        Login(account);
        GameEngineStoreItem striker = account.GetStore("Characters").GetStoreItem("CharacterStriker");
        int price = striker.prices.purchasePrice;
        int coins = account.GetVirtualCurrencyBalance("CN");
        // With coins between one and three prices, the loop ends after one or two buys. For
        // example, 250 coins at a price of 100 buys 2 and leaves 50.
        Assert.True(coins >= price && coins < 3 * price, "the test needs coins for one to two purchases");

        int bought = 0;
        GameEnginePlayerAccountErrorPurchase refused = null;
        // Buys until the first refusal, which must be for lack of funds.
        while (refused == null)
        {
            bool answered = false;
            account.PurchaseItem(striker, r => { bought++; answered = true; }, e => { refused = e; answered = true; });
            RunUntil(() => answered);
        }

        Assert.Equal(coins / price, bought);
        Assert.True(refused.insufficientFunds);
        Assert.Equal(coins - bought * price, account.GetVirtualCurrencyBalance("CN"));
        // Each purchase adds one use to the item.
        Assert.Equal(bought, striker.itemDefinition.RemainingUses());
    }

    [Fact]
    public void LeaderboardListsHighestFirstFromPositionOne()
    {
        TestHost.Boot();
        // The scores are 300, 900 and 500. Positions start at 1, so the player at 500 ranks 2.
        OtherPlayer("Keeper", 300);
        OtherPlayer("Winger", 900);
        PlayerAccount account = PlayerAccount.Instance;
        Login(account);
        bool posted = false;
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest
        {
            Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "XP", Value = 500 } }
        }, r => posted = true, e => { });
        RunUntil(() => posted);

        account.ClearAndUpdateLederboard("XP");
        RunUntil(() => account.GetCachedLeaderboardEntries("XP") != null);
        GameEnginePlayerAccountLeaderboardResults results = account.GetCachedLeaderboardEntries("XP");

        Assert.Equal(new[] { 900, 500, 300 }, results.entries.ConvertAll(e => e.value));
        Assert.Equal(new[] { 1, 2, 3 }, results.entries.ConvertAll(e => e.position));
        Assert.Equal("Winger", results.entries[0].userDisplayName);
        Assert.Equal(account.userProfile.userPlayerAccountID, results.playerEntry.playerID);
        Assert.Equal(2, results.playerEntry.position);
    }

    [Fact]
    public void FriendsAreAddedByNameOrIdAndRemoved()
    {
        TestHost.Boot();
        string keeperId = OtherPlayer("Keeper", 0);
        OtherPlayer("Winger", 0);
        PlayerAccount account = PlayerAccount.Instance;
        Login(account);

        int added = 0;
        // The first friend is added by display name and the second by PlayFab ID. An unknown name
        // fails with AccountNotFound.
        account.AddFriend("Keeper", () => added++, e => { });
        RunUntil(() => added == 1);
        PlayFabError unknown = null;
        account.AddFriend("Nobody", () => { }, e => unknown = e);
        RunUntil(() => unknown != null);
        string wingerId = null;
        // Winger's ID is looked up by display name to drive the by-ID path.
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { TitleDisplayName = "Winger" }, r => wingerId = r.AccountInfo.PlayFabId, e => { });
        RunUntil(() => wingerId != null);
        account.AddFriend(wingerId, () => added++, e => { });
        RunUntil(() => added == 2);

        GameEnginePlayerAccountFriendsListResults friends = null;
        account.GetFriendsList(r => friends = r, e => { });
        RunUntil(() => friends != null);

        Assert.Equal(PlayFabErrorCode.AccountNotFound, unknown.Error);
        Assert.Equal(new[] { "Keeper", "Winger" }, friends.entries.ConvertAll(f => f.userDisplayName));

        bool removed = false;
        // Removal takes the PlayFab ID, not the name.
        account.RemoveFriend(keeperId, () => removed = true, e => { });
        RunUntil(() => removed);
        friends = null;
        account.GetFriendsList(r => friends = r, e => { });
        RunUntil(() => friends != null);

        Assert.Equal(new[] { wingerId }, friends.entries.ConvertAll(f => f.playerID));
    }
}
