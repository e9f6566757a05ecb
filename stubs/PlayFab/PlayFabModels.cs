// Stand-in for the PlayFab Unity SDK's model types (PlayFab, PlayFab.ClientModels and the global
// PlayFabSharedSettings): the requests, results and errors that PlayFabClientAPI (PlayFabClientAPI.cs) exchanges
// with the local backend (LocalBackend.cs).
using System;
using System.Collections.Generic;
using System.Text;
using PlayFab.ClientModels;

/// <summary>
/// Empty in this stub, so the asset holds no settings; the PlayFab SDK's PlayFabSharedSettings
/// carries TitleId and other connection settings.
/// </summary>
public class PlayFabSharedSettings : UnityEngine.ScriptableObject
{
}

namespace PlayFab
{
    public static class PlayFabSettings
    {
        /// <summary>
        /// A plain static field here, not tied to a PlayFabSharedSettings asset as the SDK's
        /// TitleId property is.
        /// </summary>
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        InvalidEmailAddress = 1005,
        EmailAddressNotAvailable = 1006,
        UsernameNotAvailable = 1009,
        ItemNotFound = 1047,
        InvalidVirtualCurrency = 1051,
        WrongVirtualCurrency = 1052,
        WrongPrice = 1053,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        NoRemainingUses = 1062,
        NotAuthenticated = 1074,
        UsersAlreadyFriends = 1183,
        ServiceUnavailable = 1123,
        StoreNotFound = 1095,
        VersionNotFound = 1239
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public string GenerateErrorReport()
        {
            StringBuilder report = new StringBuilder();
            if (ApiEndpoint != null)
                report.Append(ApiEndpoint).Append(": ");
            report.Append(ErrorMessage);
            if (ErrorDetails != null)
            {
                foreach (KeyValuePair<string, List<string>> pair in ErrorDetails)
                    foreach (string message in pair.Value)
                        report.Append("\n").Append(pair.Key).Append(": ").Append(message);
            }
            return report.ToString();
        }

        public override string ToString()
        {
            return GenerateErrorReport();
        }
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission
    {
        Private,
        Public
    }

    // ---- catalog, stores, inventory

    public class CatalogItemBundleInfo
    {
        public List<string> BundledItems;
        public List<string> BundledResultTables;
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }

    public class CatalogItemConsumableInfo
    {
        public uint? UsageCount;
        public uint? UsagePeriod;
    }

    public class CatalogItemContainerInfo
    {
        public string KeyItemId;
        public List<string> ItemContents;
        public Dictionary<string, uint> VirtualCurrencyContents;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string CatalogVersion;
        public string DisplayName;
        public string Description;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public List<string> Tags;
        public string CustomData;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
        public CatalogItemBundleInfo Bundle;
        public bool IsStackable;
    }

    public class StoreItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public object CustomData;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public DateTime? Expiration;
        public int? RemainingUses;
        public Dictionary<string, string> CustomData;
    }

    public class VirtualCurrencyRechargeTime
    {
        public DateTime RechargeTime;
    }

    /// <summary>
    /// Empty in this stub; the SDK's request also carries CatalogVersion, so no catalog version can
    /// be named here.
    /// </summary>
    public class GetCatalogItemsRequest
    {
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class GetStoreItemsRequest
    {
        public string StoreId;
    }

    public class GetStoreItemsResult
    {
        public string StoreId;
        public List<StoreItem> Store;
    }

    public class GetUserInventoryRequest
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> VirtualCurrencyRechargeTimes;
    }

    public class PurchaseItemRequest
    {
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
        public string StoreId;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result lists the granted ItemInstance objects in Items, so a
    /// caller learns nothing about what the purchase granted.
    /// </summary>
    public class PurchaseItemResult
    {
    }

    public class ConsumeItemRequest
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    public class ConsumeItemResult
    {
        public string ItemInstanceId;
        public int RemainingUses;
    }

    public class AddUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult
    {
        public string VirtualCurrency;
        public int Balance;
    }

    // ---- login and account

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetUserData;
        public bool GetUserReadOnlyData;
        public bool GetTitleData;
        public bool GetPlayerStatistics;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
        public Dictionary<string, UserDataRecord> UserData;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public Dictionary<string, string> TitleData;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LoginWithCustomIDRequest
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDeviceId;
        public string OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithPlayFabRequest
    {
        public string TitleId;
        public string Username;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithEmailAddressRequest
    {
        public string TitleId;
        public string Email;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class AddUsernamePasswordRequest
    {
        public string Username;
        public string Email;
        public string Password;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result returns the Username that was added.
    /// </summary>
    public class AddUsernamePasswordResult
    {
    }

    public class SendAccountRecoveryEmailRequest
    {
        public string TitleId;
        public string Email;
    }

    public class SendAccountRecoveryEmailResult
    {
    }

    public class UserTitleInfo
    {
        public string DisplayName;
        public string AvatarUrl;
    }

    public class UserPrivateAccountInfo
    {
        public string Email;
    }

    public class UserFacebookInfo
    {
        public string FacebookId;
    }

    public class UserGoogleInfo
    {
        public string GoogleId;
    }

    public class UserGameCenterInfo
    {
        public string GameCenterId;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public UserTitleInfo TitleInfo;
        public UserPrivateAccountInfo PrivateInfo;
        public UserFacebookInfo FacebookInfo;
        public UserGoogleInfo GoogleInfo;
        public UserGameCenterInfo GameCenterInfo;
    }

    public class GetAccountInfoRequest
    {
        public string TitleDisplayName;
    }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    public class GetPlayerCombinedInfoRequest
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoResult
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result echoes back the DisplayName that was set.
    /// </summary>
    public class UpdateUserTitleDisplayNameResult
    {
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowAvatarUrl;
        public bool ShowCreated;
        public bool ShowLastLogin;
        public bool ShowStatistics;
    }

    public class StatisticModel
    {
        public string Name;
        public int Value;
    }

    public class PlayerProfileModel
    {
        public string DisplayName;
        public string AvatarUrl;
        public List<StatisticModel> Statistics;
    }

    public class AndroidDevicePushNotificationRegistrationRequest
    {
        public string DeviceToken;
        public bool? SendPushNotificationConfirmation;
    }

    public class AndroidDevicePushNotificationRegistrationResult
    {
    }

    // ---- user data

    public class UserDataRecord
    {
        public string Value;
        public UserDataPermission? Permission;
    }

    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult
    {
    }

    // ---- statistics and leaderboards

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
        public DateTime? NextReset;
    }

    /// <summary>
    /// Empty in this stub, with no Leaderboard list; the SDK's result carries the entries around
    /// the player much as GetLeaderboardResult does.
    /// </summary>
    public class GetLeaderboardAroundPlayerResult
    {
    }

    // ---- friends

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public UserFacebookInfo FacebookInfo;
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }

    public class AddFriendRequest
    {
        public string FriendPlayFabId;
        public string FriendUsername;
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult
    {
    }

    public class RemoveFriendRequest
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult
    {
    }

    // ---- cloud script and events

    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
    }

    public class ExecuteCloudScriptResult
    {
        public object FunctionResult;
        public ScriptExecutionError Error;
    }

    public class WriteClientPlayerEventRequest
    {
        public string EventName;
        public Dictionary<string, object> Body;
    }

    public class WriteEventResponse
    {
    }
}
