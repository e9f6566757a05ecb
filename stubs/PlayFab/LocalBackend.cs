// Stand-in for the PlayFab service itself: a local backend that keeps the title's players in a folder
// (env PLAYFAB_DATA, else <EngineHost.DataPath>/playfab, file state.json) and reads the server content
// (catalog.json, stores.json, title_data.json, currencies.json, statistics.json) from PlayFab/Content beside the program.
// PlayFabClientAPI answers through it on the next frame; Offline (or env PLAYFAB_OFFLINE=1) makes it unreachable.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Local
{
    /// <summary>
    /// One currency's settings from currencies.json, keyed there by currency code: InitialDeposit
    /// is given once, the first time a player lacks the code, and recharge stops at RechargeMax; a
    /// RechargeRate of zero or less turns recharge off.
    /// </summary>
    public class LocalCurrency
    {
        public int InitialDeposit;
        public int RechargeRate;   // units per day
        public int RechargeMax;
    }

    /// <summary>
    /// Updated breaks ties between equal values in Ranking.
    /// </summary>
    public class LocalStatistic
    {
        public int Value;
        public DateTime Updated;
    }

    /// <summary>
    /// One player's stored record, written to state.json whole along with the rest of LocalState.
    /// </summary>
    public class LocalPlayer
    {
        public string PlayFabId;
        public string CustomId;
        public string AndroidDeviceId;
        public string Username;
        public string Email;
        public string Password;
        public string DisplayName;
        public string AvatarUrl;
        /// <summary>
        /// Data and ReadOnlyData hold records under keys; SetRecord writes them and DataView reads
        /// them.
        /// </summary>
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, LocalStatistic> Statistics = new Dictionary<string, LocalStatistic>();
        public List<string> Friends = new List<string>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        /// <summary>
        /// Per currency, the moment from which the next recharged unit is counted; UpdateCurrencies
        /// moves it forward.
        /// </summary>
        public Dictionary<string, DateTime> RechargeFrom = new Dictionary<string, DateTime>();
        public List<ItemInstance> Inventory = new List<ItemInstance>();
    }

    // A statistic's settings on the server: how often its leaderboard resets (Hour, Day, Week, Month).
    public class LocalStatisticDefinition
    {
        public string VersionChangeInterval;
    }

    /// <summary>
    /// The whole content of state.json. The two counters are saved with the players, so new ids go
    /// on from where they stopped after a restart.
    /// </summary>
    public class LocalState
    {
        public int NextPlayer = 1;
        public long NextItemInstance = 1;
        public Dictionary<string, LocalPlayer> Players = new Dictionary<string, LocalPlayer>();
    }

    /// <summary>
    /// Thrown inside a call's work; Call turns it into a PlayFabError with the same code, message
    /// and details. Other exception types are not caught there.
    /// </summary>
    public class LocalBackendException : Exception
    {
        public readonly PlayFabErrorCode Code;
        public readonly Dictionary<string, List<string>> Details;

        public LocalBackendException(PlayFabErrorCode code, string message, Dictionary<string, List<string>> details = null)
            : base(message)
        {
            Code = code;
            Details = details;
        }
    }

    public static class LocalBackend
    {
        /// <summary>
        /// offline is the flag set through Offline; loadedFolder is the folder that state was read
        /// from.
        /// </summary>
        static bool offline;
        static string loadedFolder;
        static LocalState state;

        static LocalBackend()
        {
            // Each boot clears the session and the cached state and switches the Offline flag off;
            // PLAYFAB_OFFLINE still applies.
            EngineHost.Booted += () => { Reset(); offline = false; };
        }

        // Makes every call fail as on a device without internet; env PLAYFAB_OFFLINE=1 does the same.
        public static bool Offline
        {
            // The environment is read on every access, so changing PLAYFAB_OFFLINE while running
            // takes effect on the next call.
            get { return offline || Environment.GetEnvironmentVariable("PLAYFAB_OFFLINE") == "1"; }
            set { offline = value; }
        }

        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PLAYFAB_DATA");
                // An unset or empty PLAYFAB_DATA falls back to the playfab folder under
                // EngineHost.DataPath.
                return string.IsNullOrEmpty(folder) ? Path.Combine(EngineHost.DataPath, "playfab") : folder;
            }
        }

        public static string ContentFolder
        {
            // AppContext.BaseDirectory is the program's own folder.
            get { return Path.Combine(AppContext.BaseDirectory, "PlayFab", "Content"); }
        }

        // The player of the current session (null when not logged in).
        public static string SessionPlayFabId { get; internal set; }
        /// <summary>
        /// Made by StartSession from the player's id, a dash and a new GUID written as 32 hex
        /// digits.
        /// </summary>
        public static string SessionTicket { get; internal set; }

        // Forgets the session and the loaded state (the next call reads the folder again).
        public static void Reset()
        {
            SessionPlayFabId = null;
            SessionTicket = null;
            loadedFolder = null;
            state = null;
        }

        // ---- the answer on the next frame

        internal static void Call<TResult>(string api, Action<TResult> resultCallback,
            Action<PlayFabError> errorCallback, bool needsLogin, Func<TResult> work)
            where TResult : class
        {
            // The work runs later, when EngineHost runs posted actions, never inside the caller.
            // In order, it checks the offline state, loads the folder, checks the login and then
            // runs work; exactly one of the two callbacks is called, if that callback is not null.
            // The callbacks run outside the try, so an exception from one of them is not turned
            // into a PlayFabError.
            EngineHost.Post(() =>
            {
                TResult result = null;
                PlayFabError error = null;
                try
                {
                    // Offline is checked first, so an unreachable backend reads no file.
                    if (Offline)
                        throw new LocalBackendException(PlayFabErrorCode.ServiceUnavailable, "Cannot resolve destination host");
                    Load();
                    // A session whose PlayFabId no longer exists in the loaded state counts as not
                    // logged in.
                    if (needsLogin && CurrentPlayerOrNull() == null)
                        throw new LocalBackendException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                    result = work();
                }
                catch (LocalBackendException e)
                {
                    state = null;   // a failed call changes nothing: the next call reads the folder again
                    // Changes that the work made in memory are dropped with the state, but
                    // anything it had already written with Save stays.
                    error = new PlayFabError
                    {
                        ApiEndpoint = "/Client/" + api,
                        Error = e.Code,
                        ErrorMessage = e.Message,
                        ErrorDetails = e.Details
                    };
                }
                if (error != null)
                {
                    if (errorCallback != null)
                        errorCallback(error);
                    return;
                }
                if (resultCallback != null)
                    resultCallback(result);
            });
        }

        // ---- state

        internal static LocalState State
        {
            // Loads on first use, so internal callers see the state of the current DataFolder.
            get { Load(); return state; }
        }

        static void Load()
        {
            string folder = DataFolder;
            // The cache is kept only while DataFolder is unchanged; pointing PLAYFAB_DATA
            // elsewhere makes the next access read the new folder.
            if (state != null && loadedFolder == folder)
                return;
            string file = Path.Combine(folder, "state.json");
            // A missing state.json gives an empty state with both counters at 1; no file is
            // written until Save.
            state = File.Exists(file) ? JsonConvert.DeserializeObject<LocalState>(File.ReadAllText(file)) : new LocalState();
            loadedFolder = folder;
        }

        internal static void Save()
        {
            // Load runs first so that loadedFolder and state are current; then the folder is
            // created if needed and the whole state is rewritten, indented.
            Load();
            Directory.CreateDirectory(loadedFolder);
            File.WriteAllText(Path.Combine(loadedFolder, "state.json"), JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        internal static T Copy<T>(T value)
        {
            // A deep copy made by a JSON round trip, so what is handed to the game cannot change
            // the stored state; null passes through.
            return value == null ? value : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        internal static LocalPlayer CurrentPlayerOrNull()
        {
            return SessionPlayFabId == null ? null : FindPlayer(SessionPlayFabId);
        }

        internal static LocalPlayer CurrentPlayer()
        {
            LocalPlayer player = CurrentPlayerOrNull();
            if (player == null)
                throw new LocalBackendException(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return player;
        }

        /// <summary>
        /// Every lookup by id also brings the player's currencies up to date (deposits and
        /// recharge), so reading a player can change its balances in memory.
        /// </summary>
        internal static LocalPlayer FindPlayer(string playFabId)
        {
            LocalPlayer player;
            if (playFabId == null || !State.Players.TryGetValue(playFabId, out player))
                return null;
            UpdateCurrencies(player);
            return player;
        }

        internal static LocalPlayer FindPlayer(Func<LocalPlayer, bool> match)
        {
            // The first match in the dictionary's order wins; it is then looked up again by id so
            // that its currencies are updated too.
            foreach (LocalPlayer player in State.Players.Values)
                if (match(player))
                    return FindPlayer(player.PlayFabId);
            return null;
        }

        internal static LocalPlayer PlayerOrError(string playFabId)
        {
            LocalPlayer player = FindPlayer(playFabId);
            if (player == null)
                throw new LocalBackendException(PlayFabErrorCode.AccountNotFound, "User not found");
            return player;
        }

        internal static LocalPlayer CreatePlayer()
        {
            LocalState s = State;
            LocalPlayer player = new LocalPlayer();
            // Ids are 0x5A000000 plus the counter, as 16 upper-case hex digits: with NextPlayer at
            // 1 the id is 000000005A000001 and the counter moves to 2.
            player.PlayFabId = (0x5A000000L + s.NextPlayer++).ToString("X16");
            s.Players[player.PlayFabId] = player;
            // A new player gets every currency's initial deposit at once.
            UpdateCurrencies(player);
            return player;
        }

        internal static void StartSession(LocalPlayer player)
        {
            SessionPlayFabId = player.PlayFabId;
            SessionTicket = player.PlayFabId + "-" + Guid.NewGuid().ToString("N");
        }

        internal static void SetRecord(Dictionary<string, UserDataRecord> data, string key, string value, UserDataPermission? permission)
        {
            // A null value deletes the key.
            if (value == null)
            {
                data.Remove(key);
                return;
            }
            // Otherwise the record is replaced whole; without a permission it becomes Private,
            // even where it was Public before.
            data[key] = new UserDataRecord { Value = value, Permission = permission ?? UserDataPermission.Private };
        }

        // ---- server content

        static T ReadContent<T>(string file) where T : new()
        {
            string path = Path.Combine(ContentFolder, file);
            if (!File.Exists(path))
                return new T();
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) ?? new T();
        }

        internal static List<CatalogItem> Catalog()
        {
            return ReadContent<List<CatalogItem>>("catalog.json");
        }

        /// <summary>
        /// Returns the first catalog item with that id, or null; each call reads catalog.json
        /// again.
        /// </summary>
        internal static CatalogItem CatalogItem(string itemId)
        {
            foreach (CatalogItem item in Catalog())
                if (item.ItemId == itemId)
                    return item;
            return null;
        }

        internal static Dictionary<string, List<StoreItem>> Stores()
        {
            return ReadContent<Dictionary<string, List<StoreItem>>>("stores.json");
        }

        internal static Dictionary<string, string> TitleData()
        {
            return ReadContent<Dictionary<string, string>>("title_data.json");
        }

        internal static Dictionary<string, LocalStatisticDefinition> Statistics()
        {
            return ReadContent<Dictionary<string, LocalStatisticDefinition>>("statistics.json");
        }

        // The next reset of a statistic with a reset interval, in UTC (weeks start on Monday), or null.
        internal static DateTime? NextReset(string statisticName)
        {
            LocalStatisticDefinition definition;
            if (statisticName == null || !Statistics().TryGetValue(statisticName, out definition))
                return null;
            DateTime now = DateTime.UtcNow;
            // For example at 14:35 UTC an Hour statistic resets at 15:00 the same day and a Day
            // one at the next midnight; an unknown interval gives null.
            switch (definition.VersionChangeInterval)
            {
                case "Hour":
                    return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddHours(1);
                case "Day":
                    return now.Date.AddDays(1);
                case "Week":
                    // (DayOfWeek + 6) % 7 counts days since Monday (DayOfWeek gives Sunday as 0,
                    // so Sunday yields 6): on a Wednesday that is 2, so 5 days are added to reach
                    // Monday; on a Monday it is 0, so 7 are added and the reset falls on the next
                    // Monday, not today.
                    return now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7);
                case "Month":
                    // The first of the current month plus one month, so any day in January gives 1
                    // February.
                    return new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
            }
            return null;
        }

        internal static Dictionary<string, LocalCurrency> Currencies()
        {
            return ReadContent<Dictionary<string, LocalCurrency>>("currencies.json");
        }

        // ---- virtual currency: initial deposit and recharge

        static void UpdateCurrencies(LocalPlayer player)
        {
            DateTime now = DateTime.UtcNow;
            foreach (KeyValuePair<string, LocalCurrency> pair in Currencies())
            {
                string code = pair.Key;
                LocalCurrency currency = pair.Value;
                if (!player.VirtualCurrency.ContainsKey(code))
                    player.VirtualCurrency[code] = currency.InitialDeposit;
                if (currency.RechargeRate <= 0)
                    continue;
                int balance = player.VirtualCurrency[code];
                DateTime from;
                // At or above the cap, or with no clock yet, the clock restarts at now, so time
                // spent full counts toward nothing.
                if (balance >= currency.RechargeMax || !player.RechargeFrom.TryGetValue(code, out from))
                {
                    player.RechargeFrom[code] = now;
                    continue;
                }
                double secondsPerUnit = 86400.0 / currency.RechargeRate;
                int units = (int)Math.Floor((now - from).TotalSeconds / secondsPerUnit);
                if (units <= 0)
                    continue;
                player.VirtualCurrency[code] = Math.Min(currency.RechargeMax, balance + units);
                player.RechargeFrom[code] = player.VirtualCurrency[code] >= currency.RechargeMax ? now : from.AddSeconds(units * secondsPerUnit);
            }
        }

        /// <summary>
        /// For each recharging currency, the time its next unit arrives: one period after
        /// RechargeFrom, or now when the balance is at the cap or has no clock.
        /// </summary>
        internal static Dictionary<string, VirtualCurrencyRechargeTime> RechargeTimes(LocalPlayer player)
        {
            Dictionary<string, VirtualCurrencyRechargeTime> times = new Dictionary<string, VirtualCurrencyRechargeTime>();
            DateTime now = DateTime.UtcNow;
            foreach (KeyValuePair<string, LocalCurrency> pair in Currencies())
            {
                if (pair.Value.RechargeRate <= 0)
                    continue;
                VirtualCurrencyRechargeTime time = new VirtualCurrencyRechargeTime { RechargeTime = now };
                DateTime from;
                int balance;
                // A missing balance reads as 0.
                player.VirtualCurrency.TryGetValue(pair.Key, out balance);
                if (balance < pair.Value.RechargeMax && player.RechargeFrom.TryGetValue(pair.Key, out from))
                    time.RechargeTime = from.AddSeconds(86400.0 / pair.Value.RechargeRate);
                times[pair.Key] = time;
            }
            return times;
        }

        /// <summary>
        /// An unknown code is an error, and a spend that would take the balance below zero fails
        /// without changing it; an addition is not capped at RechargeMax.
        /// </summary>
        internal static void ChangeCurrency(LocalPlayer player, string code, int amount)
        {
            if (!player.VirtualCurrency.ContainsKey(code))
                throw new LocalBackendException(PlayFabErrorCode.InvalidVirtualCurrency, "Invalid virtual currency " + code);
            if (player.VirtualCurrency[code] + amount < 0)
                throw new LocalBackendException(PlayFabErrorCode.InsufficientFunds, "Insufficient funds in " + code);
            player.VirtualCurrency[code] += amount;
        }

        // ---- inventory

        internal static List<ItemInstance> Inventory(LocalPlayer player)
        {
            DateTime now = DateTime.UtcNow;
            // Expired instances are removed from the stored list itself, and the live list is
            // returned, not a copy.
            player.Inventory.RemoveAll(i => i.Expiration != null && i.Expiration < now);
            return player.Inventory;
        }

        internal static ItemInstance FindInstance(LocalPlayer player, string itemInstanceId)
        {
            return Inventory(player).Find(i => i.ItemInstanceId == itemInstanceId);
        }

        // Adds one catalog item to the inventory (a bundle also adds its contents and currencies).
        internal static void Grant(LocalPlayer player, string itemId)
        {
            CatalogItem item = CatalogItem(itemId);
            if (item == null)
                throw new LocalBackendException(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemId);
            DateTime now = DateTime.UtcNow;
            // Uses come from the catalog's Consumable.UsageCount; an item without one has null
            // uses.
            int? uses = item.Consumable != null && item.Consumable.UsageCount != null ? (int?)item.Consumable.UsageCount : null;

            // A stackable item already held adds to that instance: its uses are added, or 1 where
            // the item has no count, so an item with UsageCount 3 added to one with 2 uses left
            // gives 5. Anything else gets a new instance.
            ItemInstance instance = item.IsStackable ? Inventory(player).Find(i => i.ItemId == itemId) : null;
            if (instance != null)
            {
                instance.RemainingUses = (instance.RemainingUses ?? 0) + (uses ?? 1);
            }
            else
            {
                instance = new ItemInstance
                {
                    ItemId = item.ItemId,
                    ItemInstanceId = (State.NextItemInstance++).ToString("X16"),
                    RemainingUses = uses
                };
                // Expiration is set only on a new instance; adding to a stack does not extend it.
                if (item.Consumable != null && item.Consumable.UsagePeriod != null)
                    instance.Expiration = now.AddSeconds(item.Consumable.UsagePeriod.Value);
                player.Inventory.Add(instance);
            }

            // A bundle's items are granted one by one through this same method, then its
            // currencies are added. An unknown item or currency throws after earlier parts were
            // already added; Call's reload of the state on that error drops them unless they were
            // already saved.
            if (item.Bundle != null)
            {
                if (item.Bundle.BundledItems != null)
                {
                    foreach (string content in item.Bundle.BundledItems)
                        Grant(player, content);
                }
                if (item.Bundle.BundledVirtualCurrencies != null)
                    foreach (KeyValuePair<string, uint> pair in item.Bundle.BundledVirtualCurrencies)
                        ChangeCurrency(player, pair.Key, (int)pair.Value);
            }
        }

        // Takes uses from an instance; it leaves the inventory when none are left. Returns the uses left.
        internal static int Consume(LocalPlayer player, ItemInstance instance, int count)
        {
            if (count <= 0)
                throw new LocalBackendException(PlayFabErrorCode.InvalidParams, "ConsumeCount must be positive");
            // An instance with no use count cannot be consumed. For example, 5 uses with count 2
            // leaves 3; count 3 then leaves 0, removes the instance and returns 0.
            if (instance.RemainingUses == null || instance.RemainingUses < count)
                throw new LocalBackendException(PlayFabErrorCode.NoRemainingUses, "Not enough uses left on " + instance.ItemInstanceId);
            instance.RemainingUses -= count;
            if (instance.RemainingUses == 0)
                player.Inventory.Remove(instance);
            return instance.RemainingUses.Value;
        }

        // ---- views of a player

        internal static PlayerProfileModel Profile(LocalPlayer player, PlayerProfileViewConstraints constraints)
        {
            // Null constraints give the display name only; avatar and statistics are added only
            // when asked for.
            PlayerProfileModel profile = new PlayerProfileModel { DisplayName = player.DisplayName };
            if (constraints == null)
                return profile;
            if (constraints.ShowAvatarUrl)
                profile.AvatarUrl = player.AvatarUrl;
            if (constraints.ShowStatistics)
            {
                profile.Statistics = new List<StatisticModel>();
                foreach (KeyValuePair<string, LocalStatistic> pair in player.Statistics)
                    profile.Statistics.Add(new StatisticModel { Name = pair.Key, Value = pair.Value.Value });
            }
            return profile;
        }

        internal static UserAccountInfo AccountInfo(LocalPlayer player, bool self)
        {
            UserAccountInfo info = new UserAccountInfo
            {
                PlayFabId = player.PlayFabId,
                TitleInfo = new UserTitleInfo
                {
                    DisplayName = player.DisplayName,
                    AvatarUrl = player.AvatarUrl
                }
            };
            // The email is shown only to the player themself.
            if (self)
                info.PrivateInfo = new UserPrivateAccountInfo { Email = player.Email };
            return info;
        }

        // Another player sees only the public records.
        internal static Dictionary<string, UserDataRecord> DataView(Dictionary<string, UserDataRecord> data, List<string> keys, bool self)
        {
            Dictionary<string, UserDataRecord> view = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, UserDataRecord> pair in data)
            {
                // Null or empty keys mean every key.
                if (keys != null && keys.Count > 0 && !keys.Contains(pair.Key))
                    continue;
                if (!self && pair.Value.Permission != UserDataPermission.Public)
                    continue;
                // Records are copied, so the caller cannot edit the stored ones.
                view[pair.Key] = Copy(pair.Value);
            }
            return view;
        }

        internal static List<StatisticValue> StatisticsView(LocalPlayer player)
        {
            List<StatisticValue> list = new List<StatisticValue>();
            foreach (KeyValuePair<string, LocalStatistic> pair in player.Statistics)
                list.Add(new StatisticValue { StatisticName = pair.Key, Value = pair.Value.Value });
            return list;
        }

        internal static GetPlayerCombinedInfoResultPayload CombinedInfo(LocalPlayer player, GetPlayerCombinedInfoRequestParams p)
        {
            // Null parameters give a null payload.
            if (p == null)
                return null;
            // Self means the player is the one of the current session; inventory and currencies
            // are filled only for self and stay null for anyone else.
            bool self = player.PlayFabId == SessionPlayFabId;
            GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
            if (p.GetUserAccountInfo)
                payload.AccountInfo = AccountInfo(player, self);
            if (p.GetUserInventory && self)
                payload.UserInventory = Copy(Inventory(player));
            if (p.GetUserVirtualCurrency && self)
            {
                // A new dictionary, so the stored balances cannot be changed through the result.
                payload.UserVirtualCurrency = new Dictionary<string, int>(player.VirtualCurrency);
                payload.UserVirtualCurrencyRechargeTimes = RechargeTimes(player);
            }
            if (p.GetUserData)
                payload.UserData = DataView(player.Data, null, self);
            if (p.GetUserReadOnlyData)
                payload.UserReadOnlyData = DataView(player.ReadOnlyData, null, self);
            // Title data is the same for every player.
            if (p.GetTitleData)
                payload.TitleData = TitleData();
            if (p.GetPlayerStatistics)
                payload.PlayerStatistics = StatisticsView(player);
            if (p.GetPlayerProfile)
                payload.PlayerProfile = Profile(player, p.ProfileConstraints);
            return payload;
        }

        // ---- leaderboards: players holding the statistic, highest first (earlier update first on ties)

        internal static List<PlayerLeaderboardEntry> Ranking(string statisticName, IEnumerable<LocalPlayer> players, PlayerProfileViewConstraints constraints)
        {
            List<LocalPlayer> ranked = new List<LocalPlayer>();
            foreach (LocalPlayer player in players)
                if (player.Statistics.ContainsKey(statisticName))
                    ranked.Add(player);
            // For example, C at 70, A at 50 updated Monday and B at 50 updated Tuesday rank C, A,
            // B at positions 0, 1 and 2; players without the statistic are left out.
            ranked.Sort((a, b) =>
            {
                LocalStatistic sa = a.Statistics[statisticName];
                LocalStatistic sb = b.Statistics[statisticName];
                return sa.Value != sb.Value ? sb.Value.CompareTo(sa.Value) : sa.Updated.CompareTo(sb.Updated);
            });
            List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>();
            foreach (LocalPlayer player in ranked)
                entries.Add(Entry(player, player.Statistics[statisticName].Value, entries.Count, constraints));
            return entries;
        }

        internal static PlayerLeaderboardEntry Entry(LocalPlayer player, int value, int position, PlayerProfileViewConstraints constraints)
        {
            return new PlayerLeaderboardEntry
            {
                PlayFabId = player.PlayFabId,
                DisplayName = player.DisplayName,
                StatValue = value,
                Position = position,
                Profile = Profile(player, constraints)
            };
        }

        internal static List<PlayerLeaderboardEntry> Page(List<PlayerLeaderboardEntry> entries, int start, int? maxResults)
        {
            // maxResults defaults to 10 and is held to 0..100, and a negative start counts as 0.
            // For example, with 25 entries, start 20 and maxResults 10 give entries 20 to 24, and
            // start 25 gives an empty list.
            int count = Math.Min(Math.Max(maxResults ?? 10, 0), 100);
            start = Math.Max(0, start);
            if (start >= entries.Count)
                return new List<PlayerLeaderboardEntry>();
            return entries.GetRange(start, Math.Min(count, entries.Count - start));
        }
    }
}
