/*
 * Models the account's title data: network settings, version requirements, stores and event
 * collections, along with the event collection and configuration types that decide expiry and
 * access. OnTitleDataReceived fills in missing sections and pushes network settings into
 * PlayerAccount, NetworkManager and PhotonNetwork. An event collection expires when its own
 * ResetNext passes, or, if it has a reset time, when any of its configurations' leaderboard reset
 * times passes. Lock rules, evaluated against the player's rank or coins, decide whether a
 * collection is locked or disabled. Per-collection flags and last-played reset times persist in
 * GameEngineStorage under keys built from Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using PlayFab.ClientModels;
using UnityEngine;

public class GameEnginePlayerAccountTitleData
{
    public GameEnginePlayerAccountTitleDataNetwork Network;
    public GameEnginePlayerAccountTitleDataVersion Version;
    public List<string> Stores;
    public List<EventCollection> EventCollections;

    /// <summary>
    /// Meant to run after the fields are filled from received data; a null Network or Stores is
    /// replaced with defaults so the assignments below never read a missing section. The protocol
    /// is resolved through the platform and version filter, falling back to UDP.
    /// </summary>
    public virtual void OnTitleDataReceived()
    {
        if (Network == null)
        {
            Network = new GameEnginePlayerAccountTitleDataNetwork();
        }

        if (Stores == null)
        {
            Stores = new List<string>();
        }

        GameEngineSingleton<PlayerAccount>.Instance.loginSessionDurationInSeconds = Network.ReLoginTimeout;
        GameEngineSingleton<NetworkManager>.Instance.connectRegionCode = Network.PhotonCloudRegionCode;
        GameEngineSingleton<NetworkManager>.Instance.connectProtocol = GameEnginePlayerAccountAppSpecificData<ConnectionProtocol>.GetValue(Network.PhotonProtocol, ConnectionProtocol.Udp);
        PhotonNetwork.MaxResendsBeforeDisconnect = Network.PhotonMaxResendsBeforeDisconnect;
        PhotonNetwork.QuickResends = Network.PhotonQuickResends;
    }
}

public class GameEnginePlayerAccountTitleDataEventCollection
{
    public string Name;
    public string Info;
    public DateTime? ResetNext;
    public string Reset;

    public int DisableRankLower;
    public int DisableRankHigher;

    /// <summary>
    /// Starts true so that HasJustExpired reports the first expiry it sees exactly once per
    /// instance.
    /// </summary>
    private bool hasJustExpired;
    public bool hasChanged;

    public List<EventConfiguration> EventConfigurations;

    public bool HidePrizes;
    public bool HideLeaderboard;
    public bool HideChallenges;

    public List<LockRule> LockRules;

    public class LockRule
    {
        public string Family;
        public string Type;
        public string Condition;
        public int Value;
    }


    public GameEnginePlayerAccountTitleDataEventCollection()
    {
        hasJustExpired = true;
    }

    public bool HasResetTime()
    {
        // Only the exact string "Never" turns resets off; null or any other value counts as having
        // a reset time.
        if (Reset == "Never") return false;
        return true;
    }

    public bool HasEventCollectionExpired()
    {
        // Debug expire this event collection?
        if (GameEngineSingleton<PlayerAccount>.Instance.DEBUG_ExpireEvents.Contains(Name))
        {
            // Setting ResetNext to MinValue keeps the collection expired in later comparisons
            // against the current time.
            ResetNext = DateTime.MinValue;
            return true;
        }

        // With no reset time known, the collection never expires by time; a reset time equal to
        // now counts as expired.
        if (ResetNext == null) return false;

        if (ResetNext.Value.CompareTo(DateTime.UtcNow) <= 0) return true;
        return false;
    }

    public bool HasEventConfigurationExpired()
    {
        // Collections marked "Never" ignore configuration expiry, so only the debug list or
        // ResetNext can expire them.
        if (!HasResetTime())
        {
            return false;
        }

        foreach (EventConfiguration eventConfiguration in EventConfigurations)
        {
            if (eventConfiguration.HasExpired()) return true;
        }
        return false;
    }

    public bool HasExpired()
    {
        if (HasEventCollectionExpired() || HasEventConfigurationExpired()) return true;

        return false;
    }

    /// <summary>
    /// Returns true on the first call that finds the collection expired and false on every later
    /// call, because nothing here sets the flag back to true.
    /// </summary>
    public bool HasJustExpired()
    {
        if (HasExpired() == false) return false;

        if (hasJustExpired)
        {
            hasJustExpired = false;
            return true;
        }
        return false;
    }

    public double GetTimeUntilExpiration(DateTime? utcTime, out string timeRemaining)
    {
        return GameEngineMisc.GetTimeUntilString(utcTime, out timeRemaining);
    }

    /// <summary>
    /// Returns true when the rule's Type matches the requested type ("Lock" or "Disable" in this
    /// file) and its condition holds. Example: Family "Rank", Condition "Higher", Value 10 with a
    /// rank of 12 gives 12 &gt; 10, so true; with a rank of 10 it is false. Unknown families or
    /// conditions give false.
    /// </summary>
    public bool SolveRule(LockRule rule, string type)
    {
        var profile = GameEngineSingleton<PlayerAccount>.Instance.userProfile;

        int curValue = 0;

        if (rule.Type != type) return false;

        switch (rule.Family)
        {
            case "Rank":
                curValue = profile.rank;
                break;
            case "Coins":
                curValue = profile.coins;
                break;
            // With Generic the compared value is 0, so "Higher" and "Lower" compare 0 against
            // rule.Value.
            case "Generic":
                curValue = 0;
                break;
            default:
                return false;
        }

        switch (rule.Condition)
        {
            case "Higher":
                if (curValue > rule.Value) return true;
                break;
            case "Lower":
                if (curValue < rule.Value) return true;
                break;
            case "True":
                return true;
            case "False":
                return false;
            case "DebugBuild":
                // Compares the build flag with whether the current value is non-zero; for Generic
                // (0), this is true only in non-debug builds.
                return GameEngineSingleton<GameProfile>.Instance.isDebugBuild == Convert.ToBoolean(curValue);
            default:
                return false;
        }

        return false;
    }

    /// <summary>
    /// Both overloads return false in debug builds before any rule is checked.
    /// </summary>
    public bool IsLocked()
    {
        // Developer build override: not locked
        if (GameEngineSingleton<GameProfile>.Instance.isDebugBuild == true) return false;

        LockRule rule;
        return IsLocked(out rule);
    }

    public bool IsLocked(out LockRule ruleLocked)
    {
        ruleLocked = null;

        // Developer build override: not locked
        if (GameEngineSingleton<GameProfile>.Instance.isDebugBuild == true) return false;

        if (LockRules != null)
        {
            // The first matching Lock rule wins and is returned through ruleLocked; later rules
            // are not evaluated.
            foreach (LockRule rule in LockRules)
            {
                if (SolveRule(rule, "Lock"))
                {
                    ruleLocked = rule;
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsDisabled()
    {
        // Developer build override: not disabled
        if (GameEngineSingleton<GameProfile>.Instance.isDebugBuild == true) return false;

        LockRule rule;
        return IsDisabled(out rule);
    }

    public bool IsDisabled(out LockRule ruleDisabled)
    {
        ruleDisabled = null;

        // Developer build override: not disabled
        if (GameEngineSingleton<GameProfile>.Instance.isDebugBuild == true) return false;

        if (LockRules != null)
        {
            // The first matching Disable rule wins, in list order.
            foreach (LockRule rule in LockRules)
            {
                if (SolveRule(rule, "Disable"))
                {
                    ruleDisabled = rule;
                    return true;
                }
            }
        }
        return false;
    }

    public void SetCachedExpireTimeForEvents()
    {
        // Copies each configuration's leaderboard reset time from PlayerAccount's cache.
        foreach (EventConfiguration eventConfiguration in EventConfigurations)
        {
            eventConfiguration.SetCachedExpireTime();
        }
    }

    public bool IsNew()
    {
        // Reads a per-name flag that defaults to true, so a collection never marked counts as new;
        // SetNew writes the flag and saves storage immediately.
        return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("EventCollectionNew_" + Name, true);
    }

    public void SetNew(bool isNew)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("EventCollectionNew_" + Name, isNew);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Compares the stored last-played reset time, converted to UTC, with ResetNext; any
    /// difference, including a never-stored value that reads as MinValue, counts as newer.
    /// </summary>
    public bool IsNewerThanLastPlayedResetTime()
    {
        if (!HasResetTime()) return false;

        DateTime lastPlayedResetTime = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("EventCollectionLastPlayedResetTime_" + Name, DateTime.MinValue);
        lastPlayedResetTime = lastPlayedResetTime.ToUniversalTime();
        if (lastPlayedResetTime.CompareTo(ResetNext) != 0)
        {
            return true;
        }
        return false;
    }

    public void SetLastPlayedResetTime()
    {
        // When a reset time exists, ResetNext must have a value here, because .Value is read.
        if (!HasResetTime()) return;

        GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("EventCollectionLastPlayedResetTime_" + Name, ResetNext.Value.ToUniversalTime());
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }
}

public class GameEnginePlayerAccountTitleDataEventConfiguration
{
    public bool Disabled;
    public string Leaderboard;
    /// <summary>
    /// Null means the time is not yet known or the last fetch failed; HasExpired then treats the
    /// configuration as expired.
    /// </summary>
    private DateTime? leaderboardResetTime;
    public bool updatingLeaderboard;
    public EventCollection eventCollection;

    public virtual bool IsLocked()
    {
        return false;
    }

    public void FetchLeaderboard()
    {
        GameEngineSingleton<PlayerAccount>.Instance.ClearAndUpdateLederboard(Leaderboard);
    }

    public bool HasExpired()
    {
        // Debug expire this event configuration?
        if (GameEngineSingleton<PlayerAccount>.Instance.DEBUG_ExpireEvents.Contains(Leaderboard))
        {
            return true;
        }

        DateTime now = DateTime.UtcNow;

        // Only a reset time strictly in the future keeps the configuration live.
        if (leaderboardResetTime != null && leaderboardResetTime.Value.CompareTo(now) > 0) return false;
        return true;
    }

    public void UpdateLeaderboardResetTime()
    {
        // Prevents overlapping requests; both callbacks clear the flag, so a new request can start
        // after either result arrives.
        if (updatingLeaderboard) return;

        updatingLeaderboard = true;

        GameEngineSingleton<PlayerAccount>.Instance.GetResetTime(
            Leaderboard,
            (DateTime? result) =>
            {
                // Success
                updatingLeaderboard = false;
                leaderboardResetTime = result;
            },
            (GameEnginePlayerAccountError error) =>
            {
                // Failed
                updatingLeaderboard = false;
                // On failure the time is cleared, so HasExpired reports expired until a later
                // update or cache read sets it again.
                leaderboardResetTime = null;
            });
    }

    public void SetCachedExpireTime()
    {
        leaderboardResetTime = GameEngineSingleton<PlayerAccount>.Instance.GetCachedResetTime(Leaderboard);
    }
}
