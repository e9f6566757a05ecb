using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// The game's account: its profile and title data types and the match calls. Everything else
/// comes from GameEnginePlayerAccount.
/// </summary>
[Prefab("PlayerAccount")]
public class PlayerAccount : GameEnginePlayerAccount<PlayerAccount>
{
    public PlayerAccountProfile userProfile
    {
        get
        {
            return (PlayerAccountProfile)localUserProfile;
        }
    }

    public PlayerAccountTitleData titleData
    {
        get
        {
            return (PlayerAccountTitleData)accountTitleData;
        }
    }

    protected override GameEnginePlayerAccountProfile CreateProfile(bool isLocalUser)
    {
        return new PlayerAccountProfile(isLocalUser);
    }

    protected override GameEnginePlayerAccountTitleData CreateTitleData()
    {
        return new PlayerAccountTitleData();
    }

    /// <summary>
    /// Pays the fee of the selected event in coins. Without an event or fee the match starts at
    /// once; with too few coins onNotEnoughCoins gets the missing amount.
    /// </summary>
    public void StartMatch(Action onResult, Action<int> onNotEnoughCoins, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError)
    {
        EventConfiguration eventConfiguration = GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration;
        int fee = (eventConfiguration != null) ? eventConfiguration.Fee : 0;

        if (fee <= 0)
        {
            if (onResult != null) onResult();
            return;
        }

        int coins = GetVirtualCurrencyBalance("CN");
        if (coins < fee)
        {
            if (onNotEnoughCoins != null) onNotEnoughCoins(fee - coins);
            return;
        }

        SubtractUserVirtualCurrencyRequest request = new SubtractUserVirtualCurrencyRequest();
        request.VirtualCurrency = "CN";
        request.Amount = fee;

        PlayFabClientAPI.SubtractUserVirtualCurrency(request, (ModifyUserVirtualCurrencyResult result) =>
        {
            OnVirtualCurrencyChanged(result);
            if (onResult != null) onResult();
        }, (PlayFabError error) =>
        {
            if (error.Error == PlayFabErrorCode.InsufficientFunds)
            {
                if (onNotEnoughCoins != null) onNotEnoughCoins(fee - coins);
                return;
            }

            GameEnginePlayerAccountErrorExecuteCloudScript scriptError = new GameEnginePlayerAccountErrorExecuteCloudScript();
            scriptError.errorMessage = error.ErrorMessage;
            scriptError.playFabError = error;
            if (onError != null) onError(scriptError);
        });
    }

    /// <summary>
    /// Books the last match: its XP on the "XP" statistic (all of it for a win, half for a draw,
    /// none for a loss or a give-up), then the prize money of a won match as coins.
    /// </summary>
    public void FinishMatch(int priceMoney, Action onResult, Action<GameEnginePlayerAccountError> onError)
    {
        GameProfile profile = GameEngineSingleton<GameProfile>.Instance;
        MatchResults results = profile.matchResults;
        int xp = profile.GetXP(profile.selectedGameModeDefinition, profile.selectedEventConfiguration, profile.selectedDivisionDefinition, profile.selectedTeam1, profile.selectedTeam2, profile.gameSettingDifficultyLevel);
        if (results.didGiveUp || results.score[1] < results.score[2])
        {
            xp = 0;
        }
        else if (results.score[1] == results.score[2])
        {
            xp /= 2;
        }

        AddXP(xp, () => AddPrizeMoney(priceMoney, onResult, onError), onError);
    }

    void AddXP(int xp, Action onResult, Action<GameEnginePlayerAccountError> onError)
    {
        if (xp <= 0)
        {
            onResult();
            return;
        }

        int total = userProfile.xp + xp;
        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "XP", Value = total } };

        PlayFabClientAPI.UpdatePlayerStatistics(request, (UpdatePlayerStatisticsResult result) =>
        {
            userProfile.userStatistics["XP"] = total;
            RaiseAccountInfoUpdated();
            onResult();
        }, (PlayFabError error) =>
        {
            if (onError != null) onError(FormatError(error));
        });
    }

    void AddPrizeMoney(int priceMoney, Action onResult, Action<GameEnginePlayerAccountError> onError)
    {
        if (priceMoney <= 0)
        {
            if (onResult != null) onResult();
            return;
        }

        AddUserVirtualCurrencyRequest request = new AddUserVirtualCurrencyRequest();
        request.VirtualCurrency = "CN";
        request.Amount = priceMoney;

        PlayFabClientAPI.AddUserVirtualCurrency(request, (ModifyUserVirtualCurrencyResult result) =>
        {
            OnVirtualCurrencyChanged(result);
            if (onResult != null) onResult();
        }, (PlayFabError error) =>
        {
            if (onError != null) onError(FormatError(error));
        });
    }

    /// <summary>
    /// Number of videos that unlock a division, from the "VideoLockCount" of its catalog item;
    /// 0 means not locked.
    /// </summary>
    public int GetDivisionVideoLockCount(DivisionDefinition division)
    {
        if (division.itemCustomStoreData == null || !division.itemCustomStoreData.ContainsKey("VideoLockCount"))
        {
            return 0;
        }
        return Convert.ToInt32(division.itemCustomStoreData["VideoLockCount"]);
    }

    /// <summary>
    /// Keeps the season state of a division in the game's storage, where a new DivisionStorage
    /// reads it back after a restart.
    /// </summary>
    public void UpdateDivision(DivisionDefinition division, DivisionStats statistics, Action onResult, Action<GameEnginePlayerAccountError> onError)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("Division_" + division.seasonID, JsonWrapper.SerializeObject(statistics));
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
        if (onResult != null) onResult();
    }

    void OnVirtualCurrencyChanged(ModifyUserVirtualCurrencyResult result)
    {
        userProfile.userVirtualCurrency[result.VirtualCurrency] = result.Balance;
        RaiseAccountInfoUpdated();
    }
}
