/*
 * Holds one player's account snapshot: display name, picture, country, PlayFab account info,
 * currencies, statistics, user data and inventory. The constructor records whether the profile
 * belongs to the local user and calls Reset, which replaces every collection with an empty one so
 * later updates can write into them without null checks. For the local user, platform IDs come
 * from userAccountInfo; for other profiles only the Facebook ID is available, and it is read from
 * userData. The Is...Account checks build on those ID getters, and IsRegisteredAccount combines
 * them.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

public class GameEnginePlayerAccountProfile
{
    /// <summary>
    /// Decides where platform IDs are read from, and whether Reset hands this profile to
    /// PlayerAccount for a cached picture.
    /// </summary>
    public bool isLocalUser;

    public string userDisplayName;
    public string userPlayerAccountID;
    public Sprite userProfilePicture;
    public string userCountryCode;
    public UserAccountInfo userAccountInfo;
    public Dictionary<string, int> userVirtualCurrency;
    public Dictionary<string, VirtualCurrencyRechargeTime> userVirtualCurrencyRechargeTimes;
    public Dictionary<string, int> userStatistics;
    public Dictionary<string, string> userData;
    public Dictionary<string, string> userDataReadOnly;
    public List<ItemInstance> userInventory;
    public int userValueToDate;

    public List<PlayerAccountRewards> grantedRewardItems;


    public GameEnginePlayerAccountProfile(bool _isLocalUser = false)
    {
        isLocalUser = _isLocalUser;
        Reset();
    }

    public void Reset()
    {
        grantedRewardItems = new List<PlayerAccountRewards>();

        userDisplayName = string.Empty;
        // The default picture is assigned first, so the cached-picture lookup for the local user
        // runs with a sprite already in place.
        userProfilePicture = GameEngineSingleton<PlayerAccount>.Instance.userDefaultProfilePicture;

        if (isLocalUser)
        {
            GameEngineSingleton<PlayerAccount>.Instance.GetCachedProfilePicture(this);
        }

        userAccountInfo = new UserAccountInfo();
        userVirtualCurrency = new Dictionary<string, int>();
        userVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>();
        userStatistics = new Dictionary<string, int>();
        userData = new Dictionary<string, string>();
        userDataReadOnly = new Dictionary<string, string>();
        userInventory = new List<ItemInstance>();
    }

    /// <summary>
    /// Returns null unless an ID is found; for the local user, an empty ID or the value "0" also
    /// counts as no ID. Other profiles return the "FacebookID" user data entry as stored, without
    /// the "0" check.
    /// </summary>
    public string FacebookID()
    {
        if (isLocalUser)
        {
            if (userAccountInfo != null)
            {
                if (userAccountInfo.FacebookInfo != null)
                {
                    if (!string.IsNullOrEmpty(userAccountInfo.FacebookInfo.FacebookId))
                    {
                        if (userAccountInfo.FacebookInfo.FacebookId != "0")
                        {
                            return userAccountInfo.FacebookInfo.FacebookId;
                        }
                    }
                }
            }
            return null;
        }
        else
        {
            // other profile, use the user data
            if (userData != null)
            {
                if (userData.ContainsKey("FacebookID"))
                {
                    return userData["FacebookID"];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only the local user can yield an ID here; other profiles always get null, so
    /// IsGooglePlayAccount is false for them.
    /// </summary>
    public string GooglePlayID()
    {
        if (isLocalUser)
        {
            if (userAccountInfo != null)
            {
                if (userAccountInfo.GoogleInfo != null)
                {
                    if (!string.IsNullOrEmpty(userAccountInfo.GoogleInfo.GoogleId))
                    {
                        if (userAccountInfo.GoogleInfo.GoogleId != "0")
                        {
                            return userAccountInfo.GoogleInfo.GoogleId;
                        }
                    }
                }
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// As with Google Play, non-local profiles always get null here.
    /// </summary>
    public string GameCenterID()
    {
        if (isLocalUser)
        {
            if (userAccountInfo != null)
            {
                if (userAccountInfo.GameCenterInfo != null)
                {
                    if (!string.IsNullOrEmpty(userAccountInfo.GameCenterInfo.GameCenterId))
                    {
                        if (userAccountInfo.GameCenterInfo.GameCenterId != "0")
                        {
                            return userAccountInfo.GameCenterInfo.GameCenterId;
                        }
                    }
                }
            }
            return null;
        }
        return null;
    }

    public bool IsFacebookAccount()
    {
        string id = FacebookID();

        if (!string.IsNullOrEmpty(id))
        {
            return true;
        }
        return false;
    }

    public bool IsGooglePlayAccount()
    {
        string id = GooglePlayID();

        if (!string.IsNullOrEmpty(id))
        {
            return true;
        }
        return false;
    }

    public bool IsGameCenterAccount()
    {
        string id = GameCenterID();

        if (!string.IsNullOrEmpty(id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for a profile with no Facebook ID whose PrivateInfo carries a non-empty email; a
    /// Facebook account that also has an email still returns false.
    /// </summary>
    public bool IsZendatorAccount()
    {
        // First check if we're a Facebook account
        if (IsFacebookAccount()) return false;

        // If we're currently logged in but have no Facebook email it means we have an email/password account
        if (userAccountInfo != null && userAccountInfo.PrivateInfo != null)
        {
            if (!string.IsNullOrEmpty(userAccountInfo.PrivateInfo.Email))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks Facebook, then email, then Google Play, then Game Center; the first match returns
    /// true.
    /// </summary>
    public bool IsRegisteredAccount()
    {
        if (IsFacebookAccount()) return true;
        if (IsZendatorAccount()) return true;
        if (IsGooglePlayAccount()) return true;
        if (IsGameCenterAccount()) return true;

        return false;
    }

    public virtual void UpdateLocalUserData(Dictionary<string, UserDataRecord> _userData)
    {
        foreach (var record in _userData)
        {
            // Adds new keys or overwrites existing ones; keys missing from the incoming dictionary
            // keep their old values.
            userData[record.Key] = record.Value.Value;

            if (record.Key == "Location")
            {
                // A "Location" value such as "gb" becomes the country code "GB".
                userCountryCode = record.Value.Value.ToUpper();
            }
        }
    }

    public virtual void UpdateLocalUserReadOnly(Dictionary<string, UserDataRecord> _userReadOnlyData)
    {
        foreach (var record in _userReadOnlyData)
        {
            userDataReadOnly[record.Key] = record.Value.Value;
        }
    }
}
