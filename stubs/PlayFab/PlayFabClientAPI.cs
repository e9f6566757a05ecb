// Stand-in for the PlayFab Unity SDK's PlayFab.PlayFabClientAPI: the client calls, answered by the local
// backend (LocalBackend.cs) on the next frame through the result or the error callback.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Local;

namespace PlayFab
{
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
            LocalBackend.Call("LoginWithCustomID", request, resultCallback, errorCallback, customData, false, () =>
                LoginWithId(request.CustomId, request.CreateAccount, request.InfoRequestParameters, p => p.CustomId, (p, id) => p.CustomId = id));
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithAndroidDeviceID", request, resultCallback, errorCallback, customData, false, () =>
                LoginWithId(request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters, p => p.AndroidDeviceId, (p, id) => p.AndroidDeviceId = id));
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithIOSDeviceID", request, resultCallback, errorCallback, customData, false, () =>
                LoginWithId(request.DeviceId, request.CreateAccount, request.InfoRequestParameters, p => p.IosDeviceId, (p, id) => p.IosDeviceId = id));
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithPlayFab", request, resultCallback, errorCallback, customData, false, () =>
                LoginWithPassword(LocalBackend.FindPlayer(p => p.Username != null && string.Equals(p.Username, request.Username, StringComparison.OrdinalIgnoreCase)),
                    request.Password, request.InfoRequestParameters));
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("LoginWithEmailAddress", request, resultCallback, errorCallback, customData, false, () =>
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
            DateTime? lastLogin = player.LastLogin;
            LoginResult result = new LoginResult
            {
                PlayFabId = player.PlayFabId,
                SessionTicket = LocalBackend.StartSession(player),
                NewlyCreated = created,
                LastLoginTime = lastLogin,
                InfoResultPayload = LocalBackend.CombinedInfo(player, info)
            };
            LocalBackend.Save();
            return result;
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("RegisterPlayFabUser", request, resultCallback, errorCallback, customData, false, () =>
            {
                CheckCredentials(null, request.Username, request.Email, request.Password, request.RequireBothUsernameAndEmail ?? true);
                if (request.DisplayName != null)
                    CheckDisplayName(null, request.DisplayName);
                LocalPlayer player = LocalBackend.CreatePlayer();
                player.Username = request.Username;
                player.Email = request.Email;
                player.Password = request.Password;
                player.DisplayName = request.DisplayName;
                RegisterPlayFabUserResult result = new RegisterPlayFabUserResult
                {
                    PlayFabId = player.PlayFabId,
                    SessionTicket = LocalBackend.StartSession(player),
                    Username = player.Username
                };
                LocalBackend.Save();
                return result;
            });
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddUsernamePassword", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (player.Username != null)
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "The account already has a username");
                CheckCredentials(player, request.Username, request.Email, request.Password, true);
                player.Username = request.Username;
                player.Email = request.Email;
                player.Password = request.Password;
                LocalBackend.Save();
                return new AddUsernamePasswordResult { Username = player.Username };
            });
        }

        static void CheckCredentials(LocalPlayer self, string username, string email, string password, bool requireBoth)
        {
            Dictionary<string, List<string>> details = new Dictionary<string, List<string>>();
            if ((requireBoth || string.IsNullOrEmpty(email)) && (username == null || username.Length < 3 || username.Length > 20))
                details["Username"] = new List<string> { "Username must be between 3 and 20 characters." };
            if ((requireBoth || string.IsNullOrEmpty(username)) && (email == null || !email.Contains("@") || email.StartsWith("@") || email.EndsWith("@")))
                details["Email"] = new List<string> { "Email address is not valid." };
            if (password == null || password.Length < 6 || password.Length > 100)
                details["Password"] = new List<string> { "Password must be between 6 and 100 characters." };
            if (details.Count > 0)
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters", 400, details);
            if (!string.IsNullOrEmpty(username) && LocalBackend.FindPlayer(p => p != self && string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (!string.IsNullOrEmpty(email) && LocalBackend.FindPlayer(p => p != self && string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
        }

        static void CheckDisplayName(LocalPlayer self, string displayName)
        {
            if (displayName == null || displayName.Length < 3 || displayName.Length > 25)
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters", 400,
                    new Dictionary<string, List<string>> { { "DisplayName", new List<string> { "DisplayName must be between 3 and 25 characters." } } });
            if (LocalBackend.FindPlayer(p => p != self && string.Equals(p.DisplayName, displayName, StringComparison.OrdinalIgnoreCase)) != null)
                throw new LocalBackendException(PlayFabErrorCode.NameNotAvailable, "Name not available");
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("SendAccountRecoveryEmail", request, resultCallback, errorCallback, customData, false, () =>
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
            LocalBackend.Call("GetAccountInfo", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player;
                if (!string.IsNullOrEmpty(request.PlayFabId))
                    player = LocalBackend.FindPlayer(request.PlayFabId);
                else if (!string.IsNullOrEmpty(request.Username))
                    player = LocalBackend.FindPlayer(p => string.Equals(p.Username, request.Username, StringComparison.OrdinalIgnoreCase));
                else if (!string.IsNullOrEmpty(request.Email))
                    player = LocalBackend.FindPlayer(p => string.Equals(p.Email, request.Email, StringComparison.OrdinalIgnoreCase));
                else if (!string.IsNullOrEmpty(request.TitleDisplayName))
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
            LocalBackend.Call("GetPlayerCombinedInfo", request, resultCallback, errorCallback, customData, true, () =>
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

        public static void GetPlayerProfile(GetPlayerProfileRequest request, Action<GetPlayerProfileResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetPlayerProfile", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = string.IsNullOrEmpty(request.PlayFabId) ? LocalBackend.CurrentPlayer() : LocalBackend.PlayerOrError(request.PlayFabId);
                return new GetPlayerProfileResult { PlayerProfile = LocalBackend.Profile(player, request.ProfileConstraints) };
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdateUserTitleDisplayName", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                CheckDisplayName(player, request.DisplayName);
                player.DisplayName = request.DisplayName;
                LocalBackend.Save();
                return new UpdateUserTitleDisplayNameResult { DisplayName = player.DisplayName };
            });
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdateAvatarUrl", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalBackend.CurrentPlayer().AvatarUrl = request.ImageUrl;
                LocalBackend.Save();
                return new EmptyResponse();
            });
        }

        public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AndroidDevicePushNotificationRegistration", request, resultCallback, errorCallback, customData, true, () =>
            {
                if (string.IsNullOrEmpty(request.DeviceToken))
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                LocalBackend.CurrentPlayer().PushDeviceToken = request.DeviceToken;
                LocalBackend.Save();
                return new AndroidDevicePushNotificationRegistrationResult();
            });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetTime", request, resultCallback, errorCallback, customData, true, () => new GetTimeResult { Time = DateTime.UtcNow });
        }

        // ---- user data and title data

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetUserData", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = string.IsNullOrEmpty(request.PlayFabId) ? LocalBackend.CurrentPlayer() : LocalBackend.PlayerOrError(request.PlayFabId);
                return DataResult(player.Data, player.DataVersion, request, player.PlayFabId == LocalBackend.SessionPlayFabId);
            });
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetUserReadOnlyData", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = string.IsNullOrEmpty(request.PlayFabId) ? LocalBackend.CurrentPlayer() : LocalBackend.PlayerOrError(request.PlayFabId);
                return DataResult(player.ReadOnlyData, player.ReadOnlyDataVersion, request, player.PlayFabId == LocalBackend.SessionPlayFabId);
            });
        }

        static GetUserDataResult DataResult(Dictionary<string, UserDataRecord> data, uint version, GetUserDataRequest request, bool self)
        {
            GetUserDataResult result = new GetUserDataResult { DataVersion = version, Data = new Dictionary<string, UserDataRecord>() };
            if (request.IfChangedFromDataVersion == null || request.IfChangedFromDataVersion != version)
                result.Data = LocalBackend.DataView(data, request.Keys, self);
            return result;
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdateUserData", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (request.Data != null)
                    foreach (KeyValuePair<string, string> pair in request.Data)
                        LocalBackend.SetRecord(player.Data, pair.Key, pair.Value, request.Permission);
                if (request.KeysToRemove != null)
                    foreach (string key in request.KeysToRemove)
                        player.Data.Remove(key);
                player.DataVersion++;
                LocalBackend.Save();
                return new UpdateUserDataResult { DataVersion = player.DataVersion };
            });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetTitleData", request, resultCallback, errorCallback, customData, true, () =>
                new GetTitleDataResult { Data = LocalBackend.TitleDataView(request.Keys) });
        }

        // ---- catalog, stores, inventory, virtual currency

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetCatalogItems", request, resultCallback, errorCallback, customData, true, () =>
                new GetCatalogItemsResult { Catalog = LocalBackend.Catalog() });
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetStoreItems", request, resultCallback, errorCallback, customData, true, () =>
            {
                List<StoreItem> store;
                if (request.StoreId == null || !LocalBackend.Stores().TryGetValue(request.StoreId, out store))
                    throw new LocalBackendException(PlayFabErrorCode.StoreNotFound, "Store not found: " + request.StoreId);
                return new GetStoreItemsResult { StoreId = request.StoreId, CatalogVersion = request.CatalogVersion, Store = store };
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetUserInventory", request, resultCallback, errorCallback, customData, true, () =>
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
            LocalBackend.Call("PurchaseItem", request, resultCallback, errorCallback, customData, true, () =>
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
                List<ItemInstance> items = LocalBackend.Grant(player, request.ItemId, request.VirtualCurrency, price, null);
                LocalBackend.Save();
                return new PurchaseItemResult { Items = LocalBackend.Copy(items) };
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("ConsumeItem", request, resultCallback, errorCallback, customData, true, () =>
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

        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UnlockContainerInstance", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                return Unlock(player, LocalBackend.FindInstance(player, request.ContainerItemInstanceId), request.KeyItemInstanceId);
            });
        }

        public static void UnlockContainerItem(UnlockContainerItemRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UnlockContainerItem", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                return Unlock(player, LocalBackend.Inventory(player).Find(i => i.ItemId == request.ContainerItemId), null);
            });
        }

        static UnlockContainerItemResult Unlock(LocalPlayer player, ItemInstance container, string keyInstanceId)
        {
            if (container == null)
                throw new LocalBackendException(PlayFabErrorCode.ContainerNotOwned, "Container not owned");
            CatalogItem item = LocalBackend.CatalogItem(container.ItemId);
            if (item == null || item.Container == null)
                throw new LocalBackendException(PlayFabErrorCode.InvalidContainerItem, "Not a container: " + container.ItemId);
            UnlockContainerItemResult result = new UnlockContainerItemResult
            {
                UnlockedItemInstanceId = container.ItemInstanceId,
                GrantedItems = new List<ItemInstance>(),
                VirtualCurrency = new Dictionary<string, uint>()
            };
            if (!string.IsNullOrEmpty(item.Container.KeyItemId))
            {
                ItemInstance key = keyInstanceId != null
                    ? LocalBackend.FindInstance(player, keyInstanceId)
                    : LocalBackend.Inventory(player).Find(i => i.ItemId == item.Container.KeyItemId);
                if (key == null || key.ItemId != item.Container.KeyItemId)
                    throw new LocalBackendException(PlayFabErrorCode.KeyNotOwned, "Key not owned: " + item.Container.KeyItemId);
                result.UnlockedWithItemInstanceId = key.ItemInstanceId;
                RemoveOne(player, key);
            }
            RemoveOne(player, container);
            if (item.Container.ItemContents != null)
                foreach (string content in item.Container.ItemContents)
                    result.GrantedItems.AddRange(LocalBackend.Grant(player, content, null, 0, null));
            if (item.Container.VirtualCurrencyContents != null)
                foreach (KeyValuePair<string, uint> pair in item.Container.VirtualCurrencyContents)
                {
                    LocalBackend.ChangeCurrency(player, pair.Key, (int)pair.Value);
                    result.VirtualCurrency[pair.Key] = pair.Value;
                }
            LocalBackend.Save();
            result.GrantedItems = LocalBackend.Copy(result.GrantedItems);
            return result;
        }

        static void RemoveOne(LocalPlayer player, ItemInstance instance)
        {
            if (instance.RemainingUses != null)
                LocalBackend.Consume(player, instance, 1);
            else
                player.Inventory.Remove(instance);
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddUserVirtualCurrency", request, resultCallback, errorCallback, customData, true, () =>
                ModifyCurrency(request.VirtualCurrency, request.Amount));
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("SubtractUserVirtualCurrency", request, resultCallback, errorCallback, customData, true, () =>
                ModifyCurrency(request.VirtualCurrency, -request.Amount));
        }

        static ModifyUserVirtualCurrencyResult ModifyCurrency(string code, int change)
        {
            LocalPlayer player = LocalBackend.CurrentPlayer();
            if (code == null)
                throw new LocalBackendException(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency");
            LocalBackend.ChangeCurrency(player, code, change);
            LocalBackend.Save();
            return new ModifyUserVirtualCurrencyResult { PlayFabId = player.PlayFabId, VirtualCurrency = code, BalanceChange = change, Balance = player.VirtualCurrency[code] };
        }

        // ---- statistics and leaderboards

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("UpdatePlayerStatistics", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                if (request.Statistics == null || request.Statistics.Count == 0)
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                foreach (StatisticUpdate update in request.Statistics)
                    player.Statistics[update.StatisticName] = new LocalStatistic { Value = update.Value, Version = update.Version ?? 0, Updated = DateTime.UtcNow };
                LocalBackend.Save();
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetPlayerStatistics", request, resultCallback, errorCallback, customData, true, () =>
                new GetPlayerStatisticsResult { Statistics = LocalBackend.StatisticsView(LocalBackend.CurrentPlayer(), request.StatisticNames) });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetLeaderboard", request, resultCallback, errorCallback, customData, true, () =>
            {
                List<PlayerLeaderboardEntry> ranking = LocalBackend.Ranking(request.StatisticName, LocalBackend.State.Players.Values, request.ProfileConstraints);
                return new GetLeaderboardResult { Leaderboard = LocalBackend.Page(ranking, request.StartPosition, request.MaxResultsCount) };
            });
        }

        public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetFriendLeaderboard", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                List<LocalPlayer> players = new List<LocalPlayer> { player };
                foreach (string friendId in player.Friends)
                    if (LocalBackend.FindPlayer(friendId) != null)
                        players.Add(LocalBackend.FindPlayer(friendId));
                List<PlayerLeaderboardEntry> ranking = LocalBackend.Ranking(request.StatisticName, players, request.ProfileConstraints);
                return new GetLeaderboardResult { Leaderboard = LocalBackend.Page(ranking, request.StartPosition, request.MaxResultsCount) };
            });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetLeaderboardAroundPlayer", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = string.IsNullOrEmpty(request.PlayFabId) ? LocalBackend.CurrentPlayer() : LocalBackend.PlayerOrError(request.PlayFabId);
                List<PlayerLeaderboardEntry> ranking = LocalBackend.Ranking(request.StatisticName, LocalBackend.State.Players.Values, request.ProfileConstraints);
                int position = ranking.FindIndex(e => e.PlayFabId == player.PlayFabId);
                if (position < 0)
                {
                    // A player without the statistic stands last with 0.
                    position = ranking.Count;
                    ranking.Add(LocalBackend.Entry(player, 0, position, request.ProfileConstraints));
                }
                int count = Math.Min(Math.Max(request.MaxResultsCount ?? 10, 1), 100);
                int start = Math.Max(0, Math.Min(position - count / 2, ranking.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = LocalBackend.Page(ranking, start, count) };
            });
        }

        // ---- friends

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("GetFriendsList", request, resultCallback, errorCallback, customData, true, () =>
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
                        TitleDisplayName = friend.DisplayName,
                        Profile = LocalBackend.Profile(friend, request.ProfileConstraints)
                    });
                }
                return new GetFriendsListResult { Friends = friends };
            });
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("AddFriend", request, resultCallback, errorCallback, customData, true, () =>
            {
                LocalPlayer player = LocalBackend.CurrentPlayer();
                LocalPlayer friend;
                if (!string.IsNullOrEmpty(request.FriendPlayFabId))
                    friend = LocalBackend.FindPlayer(request.FriendPlayFabId);
                else if (!string.IsNullOrEmpty(request.FriendUsername))
                    friend = LocalBackend.FindPlayer(p => string.Equals(p.Username, request.FriendUsername, StringComparison.OrdinalIgnoreCase));
                else if (!string.IsNullOrEmpty(request.FriendEmail))
                    friend = LocalBackend.FindPlayer(p => string.Equals(p.Email, request.FriendEmail, StringComparison.OrdinalIgnoreCase));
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
                return new AddFriendResult { Created = true };
            });
        }

        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("RemoveFriend", request, resultCallback, errorCallback, customData, true, () =>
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
            LocalBackend.Call("ExecuteCloudScript", request, resultCallback, errorCallback, customData, true, () =>
                new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = null, Logs = new List<LogStatement>() });
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LocalBackend.Call("WritePlayerEvent", request, resultCallback, errorCallback, customData, true, () =>
            {
                if (string.IsNullOrEmpty(request.EventName))
                    throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                return new WriteEventResponse { EventId = Guid.NewGuid().ToString("N") };
            });
        }
    }
}
