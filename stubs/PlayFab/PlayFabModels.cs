// Stand-in for the PlayFab Unity SDK's model types (PlayFab, PlayFab.SharedModels, PlayFab.ClientModels,
// PlayFab.EconomyModels and the global PlayFabSharedSettings): the requests, results and errors that
// PlayFabClientAPI (PlayFabClientAPI.cs) exchanges with the local backend (LocalBackend.cs).
using System;
using System.Collections.Generic;
using System.Text;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

public class PlayFabSharedSettings : UnityEngine.ScriptableObject
{
    public string TitleId;
}

namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
    }

    public class PlayFabResultCommon
    {
        public PlayFabRequestCommon Request;
        public object CustomData;
    }
}

namespace PlayFab.EconomyModels
{
    public class EntityKey
    {
        public string Id;
        public string Type;
    }
}

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        Success = 0,
        Unknown = 1,
        ConnectionError = 2,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        InvalidUsernameOrPassword = 1003,
        InvalidEmailAddress = 1005,
        EmailAddressNotAvailable = 1006,
        UsernameNotAvailable = 1009,
        InvalidContainerItem = 1017,
        ContainerNotOwned = 1018,
        KeyNotOwned = 1019,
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
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
        public object CustomData;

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
        public string UsagePeriodGroup;
    }

    public class CatalogItemContainerInfo
    {
        public string KeyItemId;
        public List<string> ItemContents;
        public List<string> ResultTableContents;
        public Dictionary<string, uint> VirtualCurrencyContents;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public string Description;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
        public List<string> Tags;
        public string CustomData;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
        public CatalogItemBundleInfo Bundle;
        public bool IsStackable;
        public bool IsTradable;
        public string ItemImageUrl;
    }

    public class StoreItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
        public object CustomData;
        public uint? DisplayPosition;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string DisplayName;
        public string CatalogVersion;
        public DateTime? PurchaseDate;
        public DateTime? Expiration;
        public int? RemainingUses;
        public int? UsesIncrementedBy;
        public string Annotation;
        public string BundleParent;
        public List<string> BundleContents;
        public string UnitCurrency;
        public uint UnitPrice;
        public Dictionary<string, string> CustomData;
    }

    public class VirtualCurrencyRechargeTime
    {
        public int RechargeMax;
        public DateTime RechargeTime;
        public int SecondsToRecharge;
    }

    public class GetCatalogItemsRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
    }

    public class GetCatalogItemsResult : PlayFabResultCommon
    {
        public List<CatalogItem> Catalog;
    }

    public class GetStoreItemsRequest : PlayFabRequestCommon
    {
        public string StoreId;
        public string CatalogVersion;
    }

    public class GetStoreItemsResult : PlayFabResultCommon
    {
        public string StoreId;
        public string CatalogVersion;
        public List<StoreItem> Store;
    }

    public class GetUserInventoryRequest : PlayFabRequestCommon
    {
    }

    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> VirtualCurrencyRechargeTimes;
    }

    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string ItemId;
        public string VirtualCurrency;
        public int Price;
        public string StoreId;
        public string CatalogVersion;
        public string CharacterId;
    }

    public class PurchaseItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> Items;
    }

    public class ConsumeItemRequest : PlayFabRequestCommon
    {
        public string ItemInstanceId;
        public int ConsumeCount;
        public string CharacterId;
    }

    public class ConsumeItemResult : PlayFabResultCommon
    {
        public string ItemInstanceId;
        public int RemainingUses;
    }

    public class UnlockContainerInstanceRequest : PlayFabRequestCommon
    {
        public string ContainerItemInstanceId;
        public string KeyItemInstanceId;
        public string CatalogVersion;
        public string CharacterId;
    }

    public class UnlockContainerItemRequest : PlayFabRequestCommon
    {
        public string ContainerItemId;
        public string CatalogVersion;
        public string CharacterId;
    }

    public class UnlockContainerItemResult : PlayFabResultCommon
    {
        public string UnlockedItemInstanceId;
        public string UnlockedWithItemInstanceId;
        public List<ItemInstance> GrantedItems;
        public Dictionary<string, uint> VirtualCurrency;
    }

    public class AddUserVirtualCurrencyRequest : PlayFabRequestCommon
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest : PlayFabRequestCommon
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string VirtualCurrency;
        public int BalanceChange;
        public int Balance;
    }

    // ---- login and account

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
        public bool GetUserInventory;
        public bool GetUserVirtualCurrency;
        public bool GetUserData;
        public List<string> UserDataKeys;
        public bool GetUserReadOnlyData;
        public List<string> UserReadOnlyDataKeys;
        public bool GetTitleData;
        public List<string> TitleDataKeys;
        public bool GetPlayerStatistics;
        public List<string> PlayerStatisticNames;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
        public bool GetCharacterInventories;
        public bool GetCharacterList;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public List<ItemInstance> UserInventory;
        public Dictionary<string, int> UserVirtualCurrency;
        public Dictionary<string, VirtualCurrencyRechargeTime> UserVirtualCurrencyRechargeTimes;
        public Dictionary<string, UserDataRecord> UserData;
        public uint UserDataVersion;
        public Dictionary<string, UserDataRecord> UserReadOnlyData;
        public uint UserReadOnlyDataVersion;
        public Dictionary<string, string> TitleData;
        public List<StatisticValue> PlayerStatistics;
        public PlayerProfileModel PlayerProfile;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
        public DateTime? LastLoginTime;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithAndroidDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string AndroidDeviceId;
        public string AndroidDevice;
        public string OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithIOSDeviceIDRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string DeviceId;
        public string DeviceModel;
        public string OS;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithPlayFabRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithEmailAddressRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Email;
        public string Password;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Username;
        public string Password;
        public string Email;
        public string DisplayName;
        public bool? RequireBothUsernameAndEmail;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class RegisterPlayFabUserResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public string SessionTicket;
        public string Username;
    }

    public class AddUsernamePasswordRequest : PlayFabRequestCommon
    {
        public string Username;
        public string Email;
        public string Password;
    }

    public class AddUsernamePasswordResult : PlayFabResultCommon
    {
        public string Username;
    }

    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon
    {
        public string TitleId;
        public string Email;
        public string EmailTemplateId;
    }

    public class SendAccountRecoveryEmailResult : PlayFabResultCommon
    {
    }

    public class UserTitleInfo
    {
        public string DisplayName;
        public DateTime Created;
        public DateTime? FirstLogin;
        public DateTime? LastLogin;
        public bool? isBanned;
        public string AvatarUrl;
    }

    public class UserPrivateAccountInfo
    {
        public string Email;
    }

    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    public class UserGoogleInfo
    {
        public string GoogleId;
        public string GoogleEmail;
        public string GoogleName;
    }

    public class UserGameCenterInfo
    {
        public string GameCenterId;
    }

    public class UserCustomIdInfo
    {
        public string CustomId;
    }

    public class UserAndroidDeviceInfo
    {
        public string AndroidDeviceId;
    }

    public class UserIosDeviceInfo
    {
        public string IosDeviceId;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public DateTime Created;
        public string Username;
        public UserTitleInfo TitleInfo;
        public UserPrivateAccountInfo PrivateInfo;
        public UserFacebookInfo FacebookInfo;
        public UserGoogleInfo GoogleInfo;
        public UserGameCenterInfo GameCenterInfo;
        public UserCustomIdInfo CustomIdInfo;
        public UserAndroidDeviceInfo AndroidDeviceInfo;
        public UserIosDeviceInfo IosDeviceInfo;
    }

    public class GetAccountInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public string Username;
        public string Email;
        public string TitleDisplayName;
    }

    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    public class UpdateAvatarUrlRequest : PlayFabRequestCommon
    {
        public string ImageUrl;
    }

    public class EmptyResponse : PlayFabResultCommon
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
        public int Version;
    }

    public class PlayerProfileModel
    {
        public string PlayFabId;
        public string TitleId;
        public string DisplayName;
        public string AvatarUrl;
        public DateTime? Created;
        public DateTime? LastLogin;
        public List<StatisticModel> Statistics;
    }

    public class GetPlayerProfileRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetPlayerProfileResult : PlayFabResultCommon
    {
        public PlayerProfileModel PlayerProfile;
    }

    public class AndroidDevicePushNotificationRegistrationRequest : PlayFabRequestCommon
    {
        public string DeviceToken;
        public bool? SendPushNotificationConfirmation;
        public string ConfirmationMessage;
    }

    public class AndroidDevicePushNotificationRegistrationResult : PlayFabResultCommon
    {
    }

    // ---- user data and title data

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    public class GetUserDataRequest : PlayFabRequestCommon
    {
        public string PlayFabId;
        public List<string> Keys;
        public uint? IfChangedFromDataVersion;
    }

    public class GetUserDataResult : PlayFabResultCommon
    {
        public Dictionary<string, UserDataRecord> Data;
        public uint DataVersion;
    }

    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataResult : PlayFabResultCommon
    {
        public uint DataVersion;
    }

    public class GetTitleDataRequest : PlayFabRequestCommon
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data;
    }

    public class GetTimeRequest : PlayFabRequestCommon
    {
    }

    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    // ---- statistics and leaderboards

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
        public uint? Version;
    }

    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
        public uint Version;
    }

    public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult : PlayFabResultCommon
    {
    }

    public class GetPlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<string> StatisticNames;
    }

    public class GetPlayerStatisticsResult : PlayFabResultCommon
    {
        public List<StatisticValue> Statistics;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public int? Version;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public string PlayFabId;
        public int? MaxResultsCount;
        public int? Version;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public int? Version;
        public bool? IncludeFacebookFriends;
        public bool? IncludeSteamFriends;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
        public int Version;
        public DateTime? NextReset;
    }

    public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
        public int Version;
        public DateTime? NextReset;
    }

    // ---- friends

    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string Username;
        public string TitleDisplayName;
        public List<string> Tags;
        public PlayerProfileModel Profile;
        public UserFacebookInfo FacebookInfo;
    }

    public class GetFriendsListRequest : PlayFabRequestCommon
    {
        public bool? IncludeFacebookFriends;
        public bool? IncludeSteamFriends;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetFriendsListResult : PlayFabResultCommon
    {
        public List<FriendInfo> Friends;
    }

    public class AddFriendRequest : PlayFabRequestCommon
    {
        public string FriendPlayFabId;
        public string FriendUsername;
        public string FriendEmail;
        public string FriendTitleDisplayName;
    }

    public class AddFriendResult : PlayFabResultCommon
    {
        public bool Created;
    }

    public class RemoveFriendRequest : PlayFabRequestCommon
    {
        public string FriendPlayFabId;
    }

    public class RemoveFriendResult : PlayFabResultCommon
    {
    }

    // ---- cloud script and events

    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
        public int? SpecificRevision;
    }

    public class LogStatement
    {
        public string Level;
        public string Message;
        public object Data;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public string FunctionName;
        public int Revision;
        public object FunctionResult;
        public List<LogStatement> Logs;
        public double ExecutionTimeSeconds;
        public ScriptExecutionError Error;
    }

    public class WriteClientPlayerEventRequest : PlayFabRequestCommon
    {
        public string EventName;
        public Dictionary<string, object> Body;
        public DateTime? Timestamp;
    }

    public class WriteEventResponse : PlayFabResultCommon
    {
        public string EventId;
    }
}
