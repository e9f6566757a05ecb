// Stand-in for the PlayFab Unity SDK's PlayFab.PlayFabClientAPI: the client calls, answered by the local
// backend (LocalBackend.cs) on the next frame through the result or the error callback.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Local;

namespace PlayFab
{
    /// <summary>
    /// Calls never go over the network here. customData is not passed on, so the result's
    /// CustomData stays unset, and extraHeaders are ignored. The real SDK hands customData back on
    /// the result and sends extraHeaders with the request.
    /// </summary>
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return LocalBackend.SessionTicket != null;
        }

        public static void ForgetAllCredentials()
        {
            LocalBackend.SessionPlayFabId = null;
            LocalBackend.SessionTicket = null;
        }

        // ---- login and account

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // The request's InfoRequestParameters are ignored and null is passed on instead,
            // unlike the other logins here. The real service uses those parameters to fill
            // InfoResultPayload.
            LocalBackend.Call("LoginWithCustomID", resultCallback, errorCallback, false, () =>
                LoginWithId(request.CustomId, request.CreateAccount, null, p => p.CustomId, (p, id) => p.CustomId = id));
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithAndroidDeviceID", resultCallback, errorCallback, false, () =>
                LoginWithId(request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters, p => p.AndroidDeviceId, (p, id) => p.AndroidDeviceId = id));
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithPlayFab", resultCallback, errorCallback, false, () =>
                LoginWithPassword(LocalBackend.FindPlayer(p => p.Username != null && string.Equals(p.Username, request.Username, StringComparison.OrdinalIgnoreCase)),
                    request.Password, request.InfoRequestParameters));
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithEmailAddress", resultCallback, errorCallback, false, () =>
                LoginWithPassword(LocalBackend.FindPlayer(p => p.Email != null && string.Equals(p.Email, request.Email, StringComparison.OrdinalIgnoreCase)),
                    request.Password, request.InfoRequestParameters));
        }

        static LoginResult LoginWithId(string id, bool? createAccount, GetPlayerCombinedInfoRequestParams info, Func<LocalPlayer, string> idOf, Action<LocalPlayer, string> setId)
        {
            if (string.IsNullOrEmpty(id))
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
            LocalPlayer player = LocalBackend.FindPlayer(p => idOf(p) == id);
            bool created = false;
            if (player == null)
            {
                if (createAccount != true)
                    throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
                player = LocalBackend.CreatePlayer();
                setId(player, id);
                created = true;
            }
            return Login(player, created, info);
        }

        static LoginResult LoginWithPassword(LocalPlayer player, string password, GetPlayerCombinedInfoRequestParams info)
        {
            if (player == null)
                throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            if (player.Password != password)
                throw new LocalBackendException(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
            return Login(player, false, info);
        }

        static LoginResult Login(LocalPlayer player, bool created, GetPlayerCombinedInfoRequestParams info)
        {
            LocalBackend.StartSession(player);
            // The result carries no SessionTicket or EntityToken, both of which the real service
            // returns on login; the session exists only inside LocalBackend.
            LoginResult result = new LoginResult
            {
                PlayFabId = player.PlayFabId,
                NewlyCreated = created,
                InfoResultPayload = LocalBackend.CombinedInfo(player, info)
            };
            LocalBackend.Save();
            return result;
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddUsernamePassword", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (player.Username != null)
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "The account already has a username");
                CheckCredentials(player, request.Username, request.Email, request.Password);
                player.Username = request.Username;
                player.Email = request.Email;
                player.Password = request.Password;
                LocalBackend.Save();
                return new AddUsernamePasswordResult();
            });
        }

        static void CheckCredentials(LocalPlayer self, string username, string email, string password)
        {
            Dictionary<string, List<string>> details = new Dictionary<string, List<string>>();
            if (username == null || username.Length < 3 || username.Length > 20)
                details["Username"] = new List<string> { "Username must be between 3 and 20 characters." };
            if (email == null || !email.Contains("@") || email.StartsWith("@") || email.EndsWith("@"))
                details["Email"] = new List<string> { "Email address is not valid." };
            if (password == null || password.Length < 6 || password.Length > 100)
                details["Password"] = new List<string> { "Password must be between 6 and 100 characters." };
            if (details.Count > 0)
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters", details);
            if (!string.IsNullOrEmpty(username) && LocalBackend.FindPlayer(p => p != self && string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (!string.IsNullOrEmpty(email) && LocalBackend.FindPlayer(p => p != self && string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
        }

        static void CheckDisplayName(LocalPlayer self, string displayName)
        {
            if (displayName == null || displayName.Length < 3 || displayName.Length > 25)
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters",
                    new Dictionary<string, List<string>> { { "DisplayName", new List<string> { "DisplayName must be between 3 and 25 characters." } } });
            if (LocalBackend.FindPlayer(p => p != self && string.Equals(p.DisplayName, displayName, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.NameNotAvailable, "Name not available");
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // No email is sent: this only checks the address and that some account has it. The
            // real call mails an account recovery email to that address.
            LocalBackend.Call("SendAccountRecoveryEmail", resultCallback, errorCallback, false, () =>
            {
                if (string.IsNullOrEmpty(request.Email) || !request.Email.Contains("@"))
                    throw new LocalBackendException(PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid");
                if (LocalBackend.FindPlayer(p => string.Equals(p.Email, request.Email, StringComparison.OrdinalIgnoreCase)) == null)
                    throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
                return new SendAccountRecoveryEmailResult();
            });
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetAccountInfo", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player;
                // Only TitleDisplayName is looked up; PlayFabId, Username and Email on the request
                // are ignored and fall back to the current player. The real call can find an
                // account by any of them.
                if (!string.IsNullOrEmpty(request.TitleDisplayName))
                    player = LocalBackend.FindPlayer(p => string.Equals(p.DisplayName, request.TitleDisplayName, StringComparison.OrdinalIgnoreCase));
                else
                    player = LocalBackend.CurrentPlayer();
                if (player == null)
                    throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
                return new GetAccountInfoResult { AccountInfo = LocalBackend.AccountInfo(player, player.PlayFabId == LocalBackend.SessionPlayFabId) };
            });
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetPlayerCombinedInfo", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = string.IsNullOrEmpty(request.PlayFabId) ? LocalBackend.CurrentPlayer() : LocalBackend.PlayerOrError(request.PlayFabId);
                GetPlayerCombinedInfoResult result = new GetPlayerCombinedInfoResult
                {
                    PlayFabId = player.PlayFabId,
                    InfoResultPayload = LocalBackend.CombinedInfo(player, request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams())
                };
                LocalBackend.Save();
                return result;
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdateUserTitleDisplayName", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                CheckDisplayName(player, request.DisplayName);
                player.DisplayName = request.DisplayName;
                LocalBackend.Save();
                return new UpdateUserTitleDisplayNameResult();
            });
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            // Nothing is registered for push notifications; the token is only checked for being
            // non-empty. The real call registers the device with the title's push notification
            // setup.
            LocalBackend.Call("AndroidDevicePushNotificationRegistration", resultCallback, errorCallback, true, () =>
            {
                if (string.IsNullOrEmpty(request.DeviceToken))
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                LocalBackend.Save();
                return new AndroidDevicePushNotificationRegistrationResult();
            });
        }

        // ---- user data

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetUserReadOnlyData", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                return new GetUserDataResult { Data = LocalBackend.DataView(player.ReadOnlyData, request.Keys, true) };
            });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdateUserData", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                // request.KeysToRemove is ignored, so keys are never deleted here, and the result
                // carries no DataVersion; the real call handles both.
                if (request.Data != null)
                    foreach (KeyValuePair<string, string> pair in request.Data)
                        LocalBackend.SetRecord(player.Data, pair.Key, pair.Value, request.Permission);
                LocalBackend.Save();
                return new UpdateUserDataResult();
            });
        }

        // ---- catalog, stores, inventory, virtual currency

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetCatalogItems", resultCallback, errorCallback, true, () =>
                new GetCatalogItemsResult { Catalog = LocalBackend.Catalog() });
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetStoreItems", resultCallback, errorCallback, true, () =>
            {
                List<StoreItem> store;
                if (request.StoreId == null || !LocalBackend.Stores().TryGetValue(request.StoreId, out store))
                    throw new LocalBackendException(PlayFabErrorCode.StoreNotFound, "Store not found: " + request.StoreId);
                return new GetStoreItemsResult { StoreId = request.StoreId, Store = store };
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetUserInventory", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                GetUserInventoryResult result = new GetUserInventoryResult
                {
                    Inventory = LocalBackend.Copy(LocalBackend.Inventory(player)),
                    VirtualCurrency = new Dictionary<string, int>(player.VirtualCurrency),
                    VirtualCurrencyRechargeTimes = LocalBackend.RechargeTimes(player)
                };
                LocalBackend.Save();
                return result;
            });
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("PurchaseItem", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (LocalBackend.CatalogItem(request.ItemId) == null)
                    throw new LocalBackendException(PlayFabErrorCode.ItemNotFound, "Item not found: " + request.ItemId);
                Dictionary<string, uint> prices = LocalBackend.CatalogItem(request.ItemId).VirtualCurrencyPrices;
                if (!string.IsNullOrEmpty(request.StoreId))
                {
                    List<StoreItem> store;
                    if (!LocalBackend.Stores().TryGetValue(request.StoreId, out store))
                        throw new LocalBackendException(PlayFabErrorCode.StoreNotFound, "Store not found: " + request.StoreId);
                    StoreItem storeItem = store.Find(i => i.ItemId == request.ItemId);
                    if (storeItem == null)
                        throw new LocalBackendException(PlayFabErrorCode.ItemNotFound, "Item not in store: " + request.ItemId);
                    prices = storeItem.VirtualCurrencyPrices;
                }
                uint price;
                if (request.VirtualCurrency == null || prices == null || !prices.TryGetValue(request.VirtualCurrency, out price))
                    throw new LocalBackendException(PlayFabErrorCode.WrongVirtualCurrency, "Item has no price in " + request.VirtualCurrency);
                if (price != request.Price)
                    throw new LocalBackendException(PlayFabErrorCode.WrongPrice, "Price does not match: " + price);
                LocalBackend.ChangeCurrency(player, request.VirtualCurrency, -(int)price);
                LocalBackend.Grant(player, request.ItemId);
                LocalBackend.Save();
                // The result lists no granted items, whereas the real PurchaseItemResult returns
                // the new item instances in Items.
                return new PurchaseItemResult();
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("ConsumeItem", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                ItemInstance instance = LocalBackend.FindInstance(player, request.ItemInstanceId);
                if (instance == null)
                    throw new LocalBackendException(PlayFabErrorCode.ItemNotFound, "Item instance not found: " + request.ItemInstanceId);
                int remaining = LocalBackend.Consume(player, instance, request.ConsumeCount);
                LocalBackend.Save();
                return new ConsumeItemResult { ItemInstanceId = instance.ItemInstanceId, RemainingUses = remaining };
            });
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddUserVirtualCurrency", resultCallback, errorCallback, true, () =>
                ModifyCurrency(request.VirtualCurrency, request.Amount));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("SubtractUserVirtualCurrency", resultCallback, errorCallback, true, () =>
                ModifyCurrency(request.VirtualCurrency, -request.Amount));
        }

        static ModifyUserVirtualCurrencyResult ModifyCurrency(string code, int change)
        {
            LocalPlayer player = LocalBackend.CurrentPlayer();
            if (code == null)
                throw new LocalBackendException(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency");
            LocalBackend.ChangeCurrency(player, code, change);
            LocalBackend.Save();
            return new ModifyUserVirtualCurrencyResult { VirtualCurrency = code, Balance = player.VirtualCurrency[code] };
        }

        // ---- statistics and leaderboards

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdatePlayerStatistics", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (request.Statistics == null || request.Statistics.Count == 0)
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                foreach (StatisticUpdate update in request.Statistics)
                    player.Statistics[update.StatisticName] = new LocalStatistic { Value = update.Value, Updated = DateTime.UtcNow };
                LocalBackend.Save();
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetLeaderboard", resultCallback, errorCallback, true, () =>
            {
                List<PlayerLeaderboardEntry> ranking = LocalBackend.Ranking(request.StatisticName, LocalBackend.State.Players.Values, request.ProfileConstraints);
                return new GetLeaderboardResult { Leaderboard = LocalBackend.Page(ranking, request.StartPosition, request.MaxResultsCount), NextReset = LocalBackend.NextReset(request.StatisticName) };
            });
        }

        // ---- friends

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetFriendsList", resultCallback, errorCallback, true, () =>
            {
                List<FriendInfo> friends = new List<FriendInfo>();
                foreach (string friendId in LocalBackend.CurrentPlayer().Friends)
                {
                    LocalPlayer friend = LocalBackend.FindPlayer(friendId);
                    if (friend == null)
                        continue;
                    friends.Add(new FriendInfo
                    {
                        FriendPlayFabId = friend.PlayFabId,
                        Username = friend.Username,
                        TitleDisplayName = friend.DisplayName
                    });
                }
                return new GetFriendsListResult { Friends = friends };
            });
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddFriend", resultCallback, errorCallback, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                LocalPlayer friend;
                if (!string.IsNullOrEmpty(request.FriendPlayFabId))
                    friend = LocalBackend.FindPlayer(request.FriendPlayFabId);
                else if (!string.IsNullOrEmpty(request.FriendUsername))
                    friend = LocalBackend.FindPlayer(p => string.Equals(p.Username, request.FriendUsername, StringComparison.OrdinalIgnoreCase));
                else if (!string.IsNullOrEmpty(request.FriendTitleDisplayName))
                    friend = LocalBackend.FindPlayer(p => string.Equals(p.DisplayName, request.FriendTitleDisplayName, StringComparison.OrdinalIgnoreCase));
                else
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                if (friend == null || friend == player)
                    throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
                if (player.Friends.Contains(friend.PlayFabId))
                    throw new LocalBackendException(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
                player.Friends.Add(friend.PlayFabId);
                LocalBackend.Save();
                return new AddFriendResult();
            });
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("RemoveFriend", resultCallback, errorCallback, true, () =>
            {
                LocalBackend.CurrentPlayer().Friends.Remove(request.FriendPlayFabId);
                LocalBackend.Save();
                return new RemoveFriendResult();
            });
        }

        // ---- cloud script and events

        // The title's CloudScript is server logic that is not here: every function answers an empty result.
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("ExecuteCloudScript", resultCallback, errorCallback, true, () =>
                new ExecuteCloudScriptResult { FunctionResult = null });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("WritePlayerEvent", resultCallback, errorCallback, true, () =>
            {
                if (string.IsNullOrEmpty(request.EventName))
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                // The event is only checked for a name and then dropped, where the real call
                // writes it to the player's PlayStream.
                return new WriteEventResponse();
            });
        }
    }
}
