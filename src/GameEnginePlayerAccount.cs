/*
 * Keeps one player's PlayFab session and a game-side mirror of it: the lazily made local profile,
 * the current title data, the catalog definitions, the loaded stores, the leaderboard cache and
 * the notification, reward, offer and spin state. A login is a chain of callbacks. The login
 * request fetches account info with title data, and ApplyAccountData fills the profile and title
 * data. Next come the version check, the catalog, then each store named by the title data, one at
 * a time. Only then is the inventory applied, the session marked live and the events raised. Later
 * refreshes and purchases go through UpdateAccountData or UpdateInventory, which rewrite balances
 * and item instances and raise the update events.
 */
using UnityEngine;

using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PlayFab.Json;
using Facebook.Unity;

public class GameEnginePlayerAccountUpdateAccountDataResult {
	
}

/// <summary>
/// errorMessage is the text for the player. playFabError is the raw PlayFab error and stays null
/// for errors made here, such as the Facebook, price and cloud script failures.
/// </summary>
public class GameEnginePlayerAccountError {
	public string errorMessage;
	public PlayFabError playFabError;
}

/// <summary>
/// The account layer over PlayFab: device and Zendator login, session, profile, currencies, catalog
/// and stores, purchases, inventory, leaderboards, friends, notifications, offers and the spin wheel.
/// The game's subclass supplies its profile and title data types (CreateProfile, CreateTitleData).
/// Results arrive on a later frame; the static events tell open menus what changed.
/// </summary>
public class GameEnginePlayerAccount<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T>
{
	/// <summary>
	/// Searched in list order by GetCurrencyConfiguration; the first entry with a matching
	/// shortName wins.
	/// </summary>
	public List<GameEnginePlayerAccountCurrencyConfiguration> currencyConfiguration;
	public Sprite userDefaultProfilePicture;

	[HideInInspector]
	public List<string> DEBUG_ExpireEvents = new List<string>();
	[HideInInspector]
	public int loginSessionDurationInSeconds = 14400;
	[HideInInspector]
	public bool invalidSession;
	[HideInInspector]
	public string requiredGameVersion;
	[HideInInspector]
	public string recommendedGameVersion;

	/// <summary>
	/// Receives the login stage texts "CONNECTING", "LOADING PROFILE" and "LOADING STORE".
	/// </summary>
	public event Action<string> onLoginStatusCallback;

	/// <summary>
	/// Raised for every failure reported by OnLoginFailed, including a too-old build, and for every
	/// completed OnLoggedIn.
	/// </summary>
	public static event Action<GameEnginePlayerAccountLoginResult> onPlayerLoginWithResult;
	public static event Action onPlayerLogin;
	public static event Action onAccountInfoUpdated;
	public static event Action onInventoryUpdated;
	/// <summary>
	/// Raised once per session by Update, and on every call of IsReLoginRequired that returns true
	/// with notify set.
	/// </summary>
	public static event Action onReLoginRequired;
	/// <summary>
	/// Raised at most once per ApplyInventory, however many offers became active.
	/// </summary>
	public static event Action onOfferReceived;
	public static event Action onRewardReceived;
	public static event Action<GameEnginePlayerAccountNotification> onNotificationReceived;
	public static event Action onSpinWheelConfigurationReceived;

	/// <summary>
	/// Storage key of the generated device id used for the device login. LogOut overwrites it with
	/// a new id.
	/// </summary>
	const string deviceIDKey = "PlayerAccount_DeviceID";
	/// <summary>
	/// Local user's avatar file: written by FillProfile, read by GetCachedProfilePicture and
	/// removed by LogOut.
	/// </summary>
	const string profilePictureFile = "PlayerAccount_ProfilePicture.png";
	/// <summary>
	/// Code of the cash currency, checked by CanPurchaseAnyItemWithCashVirtualCurrency.
	/// </summary>
	const string cashCurrency = "CA";

	/// <summary>
	/// Avatar sprites by URL, shared by all instances. Only successful downloads are stored, so a
	/// failed URL is fetched again next time.
	/// </summary>
	static Dictionary<string, Sprite> avatarCache = new Dictionary<string, Sprite>();

	/// <summary>
	/// Replaced as a whole by ApplyTitleData. LoadStores takes its store list from here, so title
	/// data must be applied before the stores load.
	/// </summary>
	protected GameEnginePlayerAccountTitleData accountTitleData;
	/// <summary>
	/// Backing field of localUserProfile, created on first use.
	/// </summary>
	GameEnginePlayerAccountProfile localUserProfile_;

	/// <summary>
	/// Set only at the very end of a login, after catalog and stores are loaded. IsUserLoggedIn
	/// stays false during loading even when PlayFab already accepted the login.
	/// </summary>
	bool loggedIn;
	/// <summary>
	/// Time.realtimeSinceStartup when the last login completed.
	/// </summary>
	float loginTime;
	/// <summary>
	/// Keeps Update from raising onReLoginRequired more than once; each login clears it.
	/// </summary>
	bool reLoginNotified;
	// A Zendator login is repeated by Login() for the rest of the session.
	string zendatorUser;
	string zendatorPassword;

	/// <summary>
	/// Stores by store id, rebuilt from scratch by each LoadStores run that starts at index 0.
	/// </summary>
	Dictionary<string, GameEngineStore> stores = new Dictionary<string, GameEngineStore>();
	/// <summary>
	/// Definitions that matched a catalog item at the last catalog load. ApplyInventory resets
	/// instances only on these.
	/// </summary>
	List<GameEngineItemDefinition> catalogDefinitions = new List<GameEngineItemDefinition>();
	/// <summary>
	/// The offer definitions among catalogDefinitions, in catalog order. ActiveOffers filters this
	/// list.
	/// </summary>
	List<GameEngineOfferItem> offerDefinitions = new List<GameEngineOfferItem>();
	/// <summary>
	/// Item ids of offers already returned by GetPopupableOffer. Nothing here clears it, so it
	/// lasts as long as this object.
	/// </summary>
	HashSet<string> offersShown = new HashSet<string>();
	/// <summary>
	/// Every notification and reward seen so far. CheckNotifications matches their Id to skip
	/// repeats.
	/// </summary>
	List<GameEnginePlayerAccountNotification> notifications = new List<GameEnginePlayerAccountNotification>();
	List<GameEnginePlayerAccountReward> rewards = new List<GameEnginePlayerAccountReward>();
	/// <summary>
	/// Last read top entries per statistic name, and the next reset time per statistic.
	/// </summary>
	Dictionary<string, GameEnginePlayerAccountLeaderboardResults> leaderboards = new Dictionary<string, GameEnginePlayerAccountLeaderboardResults>();
	Dictionary<string, DateTime?> leaderboardResetTimes = new Dictionary<string, DateTime?>();
	/// <summary>
	/// Starts empty, so the spin methods answer "cannot spin" until the server's configuration
	/// arrives.
	/// </summary>
	PlayerAccountSpinConfigurations spinConfigurations = new PlayerAccountSpinConfigurations();

	#region Game hooks

	/// <summary>
	/// isLocalUser is true only for the account owner; GetPlayerProfile passes false.
	/// GetPlayerProfile casts the result to PlayerAccountProfile, so an override must return
	/// objects of that type.
	/// </summary>
	protected virtual GameEnginePlayerAccountProfile CreateProfile(bool isLocalUser)
	{
		return new GameEnginePlayerAccountProfile(isLocalUser);
	}

	/// <summary>
	/// Called in Awake and again for every title data set applied. ApplyTitleData fills the new
	/// object's public fields by name.
	/// </summary>
	protected virtual GameEnginePlayerAccountTitleData CreateTitleData()
	{
		return new GameEnginePlayerAccountTitleData();
	}

	/// <summary>
	/// Runs after a login or account refresh has filled the local profile and title data, before
	/// the login events.
	/// </summary>
	protected virtual void OnAccountDataReceived(GetPlayerCombinedInfoResultPayload payload)
	{
	}

	/// <summary>
	/// For subclasses that change the balance themselves.
	/// </summary>
	protected void RaiseAccountInfoUpdated()
	{
		if (onAccountInfoUpdated != null)
		{
			onAccountInfoUpdated();
		}
	}

	/// <summary>
	/// Built on first use through the virtual CreateProfile, so the subclass's profile type is
	/// used.
	/// </summary>
	protected GameEnginePlayerAccountProfile localUserProfile
	{
		get
		{
			if (localUserProfile_ == null)
			{
				localUserProfile_ = CreateProfile(true);
			}
			return localUserProfile_;
		}
	}

	#endregion

	#region Unity

	public virtual void Awake()
	{
		// Set before any PlayFab call, since every request below reads PlayFabSettings.TitleId.
		PlayFabSettings.TitleId = GameEngine.buildConfiguration.titleID;
		// Empty until the first login replaces it.
		accountTitleData = CreateTitleData();
		requiredGameVersion = GameEngine.buildConfiguration.gameVersion;
		recommendedGameVersion = GameEngine.buildConfiguration.gameVersion;
	}

	/// <summary>
	/// Raises onReLoginRequired once when the session has run longer than the title data allows.
	/// </summary>
	public virtual void Update()
	{
		// The logged-in test comes first, so no event is raised while nobody is logged in.
		if (IsUserLoggedIn() && !reLoginNotified && IsSessionExpired())
		{
			reLoginNotified = true;
			if (onReLoginRequired != null)
			{
				onReLoginRequired();
			}
		}
	}

	#endregion

	#region Login and session

	public bool IsUserLoggedIn()
	{
		// Needs both the local flag set by a completed login and PlayFab's client state.
		// Forgetting credentials clears the second.
		return loggedIn && PlayFabClientAPI.IsClientLoggedIn();
	}

	public bool IsGuest()
	{
		return !localUserProfile.IsRegisteredAccount();
	}

	bool IsSessionExpired()
	{
		// With loginTime 100 s and 14600 s since startup, 14500 is more than 14400, so the session
		// is expired.
		return invalidSession || Time.realtimeSinceStartup - loginTime > loginSessionDurationInSeconds;
	}

	/// <summary>
	/// True when a new login is needed: the session expired or was invalidated, or (unless
	/// ignoreNotLoggedIn) there is no login at all. With notify the onReLoginRequired event is raised.
	/// </summary>
	public bool IsReLoginRequired(bool ignoreNotLoggedIn, bool notify = true)
	{
		bool required;
		// When nobody is logged in the session age does not matter; only ignoreNotLoggedIn
		// decides.
		if (!IsUserLoggedIn())
		{
			required = !ignoreNotLoggedIn;
		}
		else
		{
			required = IsSessionExpired();
		}

		if (required && notify && onReLoginRequired != null)
		{
			onReLoginRequired();
		}
		return required;
	}

	/// <summary>
	/// Back to the menu that logs in (the title menu logs in when it opens).
	/// </summary>
	public void Relogin(GameEngineMenuManager menuManager, GameEngineMenu returnMenu)
	{
		menuManager.ShowMenu(returnMenu);
	}

	public void InvalidateSession()
	{
		// The session stays invalid until the next completed login clears the flag.
		PlayFabClientAPI.ForgetAllCredentials();
		loggedIn = false;
		invalidSession = true;
	}

	/// <summary>
	/// Logs in with this device (a new device creates a new guest account), or again with the
	/// Zendator account used in this session. Always answers with onPlayerLoginWithResult.
	/// </summary>
	public void Login()
	{
		LoginStatus("CONNECTING");

		// zendatorUser is set only after a Zendator login or AddZendatorID succeeded, and LogOut
		// clears it.
		if (zendatorUser != null)
		{
			PlayFabClientAPI.LoginWithPlayFab(new LoginWithPlayFabRequest
			{
				TitleId = PlayFabSettings.TitleId,
				Username = zendatorUser,
				Password = zendatorPassword,
				InfoRequestParameters = InfoRequest(true)
			}, result => OnLoggedIn(result, null), OnLoginFailed);
		}
		else
		{
			// CreateAccount makes a new guest account for an unknown device id. Title data is
			// requested here because OnLoggedIn needs its version and store list before the stores
			// load.
			PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest
			{
				TitleId = PlayFabSettings.TitleId,
				AndroidDeviceId = DeviceID(),
				OS = "Android",
				CreateAccount = true,
				InfoRequestParameters = InfoRequest(true)
			}, result => OnLoggedIn(result, null), OnLoginFailed);
		}
	}

	/// <summary>
	/// Reports only through the static event. A LoginWithZendatorID caller hears failures after
	/// PlayFab accepted the login, such as an old version or a failed catalog or store read, only
	/// through that event.
	/// </summary>
	void OnLoginFailed(PlayFabError error)
	{
		Debug.LogWarning("GameEnginePlayerAccount: login failed: " + error.GenerateErrorReport());
		loggedIn = false;
		if (onPlayerLoginWithResult != null)
		{
			onPlayerLoginWithResult(new GameEnginePlayerAccountLoginResult(error));
		}
	}

	public void LoginWithZendatorID(string user, string password, Action<GameEnginePlayerAccountLoginResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// The credentials are kept only on success, so a failed attempt leaves any earlier
		// Zendator login in place for Login.
		Action<LoginResult> onLoggedIn = result =>
		{
			zendatorUser = user;
			zendatorPassword = password;
			OnLoggedIn(result, onResult);
		};
		Action<PlayFabError> onFailed = error =>
		{
			if (onError != null)
			{
				onError(FormatError(error));
			}
		};

		// An address logs in by e-mail, anything else by user name.
		if (user != null && user.Contains("@"))
		{
			PlayFabClientAPI.LoginWithEmailAddress(new LoginWithEmailAddressRequest
			{
				TitleId = PlayFabSettings.TitleId,
				Email = user,
				Password = password,
				InfoRequestParameters = InfoRequest(true)
			}, onLoggedIn, onFailed);
		}
		else
		{
			PlayFabClientAPI.LoginWithPlayFab(new LoginWithPlayFabRequest
			{
				TitleId = PlayFabSettings.TitleId,
				Username = user,
				Password = password,
				InfoRequestParameters = InfoRequest(true)
			}, onLoggedIn, onFailed);
		}
	}

	/// <summary>
	/// Adds user name, password and e-mail to the account logged in now (the guest keeps its
	/// progress), with the user name as display name.
	/// </summary>
	public void AddZendatorID(string user, string password, string email, Action<GameEnginePlayerAccountAddZendatorIDResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// If setting the display name fails, that is only logged; both paths refresh the account
		// and report success. UpdateAccountData(onDone) runs its callback even when the refresh
		// fails.
		PlayFabClientAPI.AddUsernamePassword(new AddUsernamePasswordRequest { Username = user, Password = password, Email = email }, result =>
		{
			zendatorUser = user;
			zendatorPassword = password;
			PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = user }, nameResult =>
			{
				UpdateAccountData(() => onResult(new GameEnginePlayerAccountAddZendatorIDResult()));
			}, nameError =>
			{
				Debug.LogWarning("GameEnginePlayerAccount: display name not set: " + nameError.GenerateErrorReport());
				UpdateAccountData(() => onResult(new GameEnginePlayerAccountAddZendatorIDResult()));
			});
		}, error =>
		{
			onError(FormatError(error));
		});
	}

	public void SendRecoveryMail(string email, Action<GameEnginePlayerAccountSendRecoveryMailResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		PlayFabClientAPI.SendAccountRecoveryEmail(new SendAccountRecoveryEmailRequest { TitleId = PlayFabSettings.TitleId, Email = email }, result =>
		{
			onResult(new GameEnginePlayerAccountSendRecoveryMailResult());
		}, error =>
		{
			onError(FormatError(error));
		});
	}

	/// <summary>
	/// Leaves the account: the device gets a new id, so the next login is a new guest account.
	/// </summary>
	public void LogOut(Action<GameEnginePlayerAccountLogOutResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Credentials and Zendator login go first, so the Login call at the end takes the device
		// path with the new id.
		PlayFabClientAPI.ForgetAllCredentials();
		if (FB.IsLoggedIn)
		{
			FB.LogOut();
		}
		loggedIn = false;
		zendatorUser = null;
		zendatorPassword = null;

		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(deviceIDKey, NewDeviceID());
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		// The cached avatar and the local profile are cleared so the old player's data does not
		// carry over into the next account.
		GameEngineMisc.RemoveTexture(profilePictureFile);
		localUserProfile.Reset();

		if (onResult != null)
		{
			onResult(new GameEnginePlayerAccountLogOutResult());
		}
		Login();
	}

	public void LoginWithFacebook(Action<GameEnginePlayerAccountLoginResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Cancellation, a Facebook error and a completed Facebook login all answer through
		// onError, each with its own message.
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, result =>
		{
			if (result.Cancelled)
			{
				onError(new GameEnginePlayerAccountError { errorMessage = "Facebook login cancelled" });
			}
			else if (!string.IsNullOrEmpty(result.Error))
			{
				onError(new GameEnginePlayerAccountError { errorMessage = result.Error });
			}
			else
			{
				// The PlayFab Facebook login is not part of this backend.
				onError(new GameEnginePlayerAccountError { errorMessage = "Facebook login is not available" });
			}
		});
	}

	public void LoginWithGooglePlay(Action<GameEnginePlayerAccountLoginResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Both paths end in onError. The message tells whether the player was not signed in at
		// all.
		if (!GameEngineSingleton<GameEngineGameCenter>.Instance.IsAuthenticated())
		{
			onError(new GameEnginePlayerAccountError { errorMessage = "Not signed in to Google Play Games" });
			return;
		}
		// The PlayFab Google login is not part of this backend.
		onError(new GameEnginePlayerAccountError { errorMessage = "Google Play Games login is not available" });
	}

	/// <summary>
	/// After PlayFab accepted the login: fills profile and title data, checks the version, reads
	/// catalog and stores, applies the inventory, then reports the login.
	/// </summary>
	void OnLoggedIn(LoginResult loginResult, Action<GameEnginePlayerAccountLoginResult> onResult)
	{
		GameEnginePlayerAccountLoginResult result = new GameEnginePlayerAccountLoginResult();
		result.newPlayerAccount = loginResult.NewlyCreated;

		LoginStatus("LOADING PROFILE");
		// Runs before the version check and the store load, because both read the title data this
		// applies.
		ApplyAccountData(loginResult.PlayFabId, loginResult.InfoResultPayload);

		// A build older than the minimum is logged out again and reported with VersionNotFound.
		if (!IsGameVersionSupported())
		{
			PlayFabClientAPI.ForgetAllCredentials();
			loggedIn = false;
			PlayFabError versionError = new PlayFabError
			{
				Error = PlayFabErrorCode.VersionNotFound,
				ErrorMessage = "Version " + GameEngine.buildConfiguration.gameVersion + " is outdated, version " + requiredGameVersion + " is required"
			};
			OnLoginFailed(versionError);
			return;
		}

		// Catalog and store failures also forget the credentials. loggedIn is still false at this
		// point, so the half-loaded login does not count.
		Action<PlayFabError> onFailed = error =>
		{
			PlayFabClientAPI.ForgetAllCredentials();
			OnLoginFailed(error);
		};

		LoginStatus("LOADING STORE");
		// Catalog first: ApplyInventory only resets instances on definitions that LoadCatalog
		// listed.
		LoadCatalog(() =>
		{
			LoadStores(0, () =>
			{
				// Uses the inventory sent with the login rather than reading it again. A missing
				// payload applies an empty inventory.
				List<ItemInstance> inventory = loginResult.InfoResultPayload != null ? loginResult.InfoResultPayload.UserInventory : null;
				loggedIn = true;
				invalidSession = false;
				reLoginNotified = false;
				loginTime = Time.realtimeSinceStartup;
				ApplyInventory(inventory ?? new List<ItemInstance>());

				// The direct callback runs before the static events.
				if (onResult != null)
				{
					onResult(result);
				}
				if (onPlayerLoginWithResult != null)
				{
					onPlayerLoginWithResult(result);
				}
				if (onPlayerLogin != null)
				{
					onPlayerLogin();
				}
				if (onAccountInfoUpdated != null)
				{
					onAccountInfoUpdated();
				}
				if (onInventoryUpdated != null)
				{
					onInventoryUpdated();
				}

				// Spin configuration and pending in-app purchases wait until after login. Errors
				// from the spin request are ignored here.
				SpinUpdateConfigurations(() => { }, error => { });
				GameEngineSingleton<GameEngineInAppPurchase>.Instance.ProcessPendingPurchases();
			}, onFailed);
		}, onFailed);
	}

	bool IsGameVersionSupported()
	{
		// Both strings must parse as System.Version. Parts compare as numbers, so "1.10" counts as
		// newer than "1.9", and equal versions pass.
		return new Version(GameEngine.buildConfiguration.gameVersion).CompareTo(new Version(requiredGameVersion)) >= 0;
	}

	void LoginStatus(string status)
	{
		if (onLoginStatusCallback != null)
		{
			onLoginStatusCallback(status);
		}
	}

	/// <summary>
	/// Title data is fetched only for logins. Refreshes leave it out, and ApplyAccountData keeps
	/// the current title data when the payload has none.
	/// </summary>
	GetPlayerCombinedInfoRequestParams InfoRequest(bool titleData)
	{
		return new GetPlayerCombinedInfoRequestParams
		{
			GetUserAccountInfo = true,
			GetUserInventory = true,
			GetUserVirtualCurrency = true,
			GetUserData = true,
			GetUserReadOnlyData = true,
			GetTitleData = titleData,
			GetPlayerStatistics = true,
			GetPlayerProfile = true,
			ProfileConstraints = ProfileView()
		};
	}

	/// <summary>
	/// The same profile fields are used by account info, leaderboard and friends requests.
	/// </summary>
	static PlayerProfileViewConstraints ProfileView()
	{
		return new PlayerProfileViewConstraints { ShowDisplayName = true, ShowAvatarUrl = true, ShowCreated = true, ShowLastLogin = true, ShowStatistics = true };
	}

	/// <summary>
	/// Made once and saved; a missing or empty stored id is replaced by a new one.
	/// </summary>
	string DeviceID()
	{
		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		string id = plist.getString(deviceIDKey, null);
		if (string.IsNullOrEmpty(id))
		{
			id = NewDeviceID();
			plist.setString(deviceIDKey, id);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();
		}
		return id;
	}

	static string NewDeviceID()
	{
		// "N" gives 32 hex digits without hyphens.
		return Guid.NewGuid().ToString("N");
	}

	#endregion

	#region Profile and account data

	/// <summary>
	/// Reads the account again (profile, currencies, statistics, data, inventory).
	/// </summary>
	public void UpdateAccountData()
	{
		UpdateAccountData(null);
	}

	/// <summary>
	/// onDone always runs: when the client is not logged in, after a refresh, and after a failed
	/// one. The test is PlayFab's client state, not loggedIn, so it works while a login is still
	/// loading.
	/// </summary>
	void UpdateAccountData(Action onDone)
	{
		if (!PlayFabClientAPI.IsClientLoggedIn())
		{
			if (onDone != null)
			{
				onDone();
			}
			return;
		}

		PlayFabClientAPI.GetPlayerCombinedInfo(new GetPlayerCombinedInfoRequest { InfoRequestParameters = InfoRequest(false) }, result =>
		{
			ApplyAccountData(result.PlayFabId, result.InfoResultPayload);
			// A payload without inventory counts as empty, which removes all item instances.
			ApplyInventory(result.InfoResultPayload.UserInventory ?? new List<ItemInstance>());
			if (onAccountInfoUpdated != null)
			{
				onAccountInfoUpdated();
			}
			if (onInventoryUpdated != null)
			{
				onInventoryUpdated();
			}
			if (onDone != null)
			{
				onDone();
			}
		}, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccount: account update failed: " + error.GenerateErrorReport());
			if (onDone != null)
			{
				onDone();
			}
		});
	}

	void ApplyAccountData(string playFabId, GetPlayerCombinedInfoResultPayload payload)
	{
		// Reset first, so fields missing from the payload do not keep the previous values.
		localUserProfile.Reset();
		// The subclass hook runs after profile and title data are in place.
		FillProfile(localUserProfile, playFabId, payload);

		if (payload != null && payload.TitleData != null)
		{
			ApplyTitleData(payload.TitleData);
		}

		OnAccountDataReceived(payload);
	}

	/// <summary>
	/// Display name comes from the account's title info, else from the player profile if still
	/// empty. Avatar URL follows the same order. Currency dictionaries are copied rather than
	/// shared with the payload.
	/// </summary>
	void FillProfile(GameEnginePlayerAccountProfile profile, string playFabId, GetPlayerCombinedInfoResultPayload payload)
	{
		profile.userPlayerAccountID = playFabId;
		if (payload == null)
		{
			return;
		}

		if (payload.AccountInfo != null)
		{
			profile.userAccountInfo = payload.AccountInfo;
			if (payload.AccountInfo.TitleInfo != null && payload.AccountInfo.TitleInfo.DisplayName != null)
			{
				profile.userDisplayName = payload.AccountInfo.TitleInfo.DisplayName;
			}
		}
		if (payload.PlayerProfile != null && string.IsNullOrEmpty(profile.userDisplayName) && payload.PlayerProfile.DisplayName != null)
		{
			profile.userDisplayName = payload.PlayerProfile.DisplayName;
		}

		if (payload.UserVirtualCurrency != null)
		{
			profile.userVirtualCurrency = new Dictionary<string, int>(payload.UserVirtualCurrency);
		}
		if (payload.UserVirtualCurrencyRechargeTimes != null)
		{
			profile.userVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>(payload.UserVirtualCurrencyRechargeTimes);
		}

		// PlayerStatistics is preferred, and the profile's statistics are used only without it.
		// Values go in by name, so a repeated name keeps the last value.
		if (payload.PlayerStatistics != null)
		{
			foreach (StatisticValue statistic in payload.PlayerStatistics)
			{
				profile.userStatistics[statistic.StatisticName] = statistic.Value;
			}
		}
		else if (payload.PlayerProfile != null && payload.PlayerProfile.Statistics != null)
		{
			foreach (StatisticModel statistic in payload.PlayerProfile.Statistics)
			{
				profile.userStatistics[statistic.Name] = statistic.Value;
			}
		}

		profile.UpdateLocalUserData(payload.UserData ?? new Dictionary<string, UserDataRecord>());
		profile.UpdateLocalUserReadOnly(payload.UserReadOnlyData ?? new Dictionary<string, UserDataRecord>());

		if (payload.UserInventory != null)
		{
			profile.userInventory = payload.UserInventory;
		}

		string avatarURL = null;
		if (payload.AccountInfo != null && payload.AccountInfo.TitleInfo != null)
		{
			avatarURL = payload.AccountInfo.TitleInfo.AvatarUrl;
		}
		if (string.IsNullOrEmpty(avatarURL) && payload.PlayerProfile != null)
		{
			avatarURL = payload.PlayerProfile.AvatarUrl;
		}
		// The avatar arrives on a later frame. Only the local user's picture is also saved to the
		// avatar file.
		if (!string.IsNullOrEmpty(avatarURL))
		{
			GetAvatarFromURL(avatarURL, sprite =>
			{
				if (sprite != null)
				{
					profile.userProfilePicture = sprite;
					if (profile.isLocalUser)
					{
						GameEngineMisc.SaveTextureToFile(sprite.texture, profilePictureFile);
					}
				}
			});
		}
	}

	/// <summary>
	/// Each title data key names a public field of the title data object and holds its JSON (a
	/// string field may hold plain text). Keys without a field are skipped.
	/// </summary>
	void ApplyTitleData(Dictionary<string, string> data)
	{
		GameEnginePlayerAccountTitleData titleData = CreateTitleData();

		foreach (KeyValuePair<string, string> entry in data)
		{
			// Only public instance fields of the runtime title data type can be filled.
			FieldInfo field = titleData.GetType().GetField(entry.Key, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
			{
				continue;
			}

			// A string field takes a value verbatim unless it starts with a quote: Hello stays
			// Hello, while "Hello" is JSON-decoded to Hello. Every other field type is decoded
			// from JSON.
			if (field.FieldType == typeof(string) && !entry.Value.StartsWith("\""))
			{
				field.SetValue(titleData, entry.Value);
			}
			else
			{
				field.SetValue(titleData, PlayFabSimpleJson.DeserializeObject(entry.Value, field.FieldType));
			}
		}

		// Swapped in only after every key is applied, so readers never see a half-filled object.
		accountTitleData = titleData;
		titleData.OnTitleDataReceived();

		// Versions fall back to the build's version when the title data has no Version entry or
		// GetValue finds no value for it.
		string gameVersion = GameEngine.buildConfiguration.gameVersion;
		requiredGameVersion = gameVersion;
		recommendedGameVersion = gameVersion;
		if (titleData.Version != null)
		{
			requiredGameVersion = GameEnginePlayerAccountAppSpecificData<string>.GetValue(titleData.Version.MinimumRequiredGameVersion, gameVersion);
			recommendedGameVersion = GameEnginePlayerAccountAppSpecificData<string>.GetValue(titleData.Version.RecommendedGameVersion, gameVersion);
		}
	}

	public void GetPlayerProfile(string playerId, Action<PlayerAccountProfile> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Another player's profile is read without inventory or balances.
		GetPlayerCombinedInfoRequestParams info = new GetPlayerCombinedInfoRequestParams
		{
			GetUserAccountInfo = true,
			GetUserData = true,
			GetUserReadOnlyData = true,
			GetPlayerStatistics = true,
			GetPlayerProfile = true,
			ProfileConstraints = ProfileView()
		};

		PlayFabClientAPI.GetPlayerCombinedInfo(new GetPlayerCombinedInfoRequest { PlayFabId = playerId, InfoRequestParameters = info }, result =>
		{
			// Made as a non-local profile, so FillProfile does not write its avatar to the local
			// file.
			GameEnginePlayerAccountProfile profile = CreateProfile(false);
			FillProfile(profile, result.PlayFabId, result.InfoResultPayload);
			onResult((PlayerAccountProfile)profile);
		}, error =>
		{
			onError(FormatError(error));
		});
	}

	public void GetCachedProfilePicture(GameEnginePlayerAccountProfile profile)
	{
		// Loads the avatar FillProfile saved. Without a file the profile's picture stays
		// unchanged.
		Texture2D texture = GameEngineMisc.LoadTextureFromFile(profilePictureFile);
		if (texture != null)
		{
			profile.userProfilePicture = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}

	public int GetPlayerStatisticValue(string statistic, int defaultValue, GameEnginePlayerAccountProfile profile)
	{
		int value;
		// A null profile or a missing statistic both give defaultValue.
		if (profile != null && profile.userStatistics.TryGetValue(statistic, out value))
		{
			return value;
		}
		return defaultValue;
	}

	public string GetLocalReadOnlyUserData(string key, GameEnginePlayerAccountProfile profile)
	{
		string value;
		if (profile != null && profile.userDataReadOnly.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Keeps the value in the local profile and writes it to the player's public data.
	/// </summary>
	public void UpdatePlayerData(string key, string value)
	{
		// Written locally first, even when offline. A failed server write is only logged, and the
		// local value stays.
		localUserProfile.userData[key] = value;

		if (!IsUserLoggedIn())
		{
			return;
		}

		PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest
		{
			Data = new Dictionary<string, string> { { key, value } },
			Permission = UserDataPermission.Public
		}, result => { }, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccount: player data not saved: " + error.GenerateErrorReport());
		});
	}

	public static void GetAvatarFromURL(string url, Action<Sprite> callback)
	{
		// Empty URLs and cache hits answer at once. A download answers on a later frame through a
		// coroutine on the singleton instance.
		if (string.IsNullOrEmpty(url))
		{
			callback(null);
			return;
		}

		Sprite sprite;
		if (avatarCache.TryGetValue(url, out sprite) && sprite != null)
		{
			callback(sprite);
			return;
		}

		Instance.StartCoroutine(DownloadAvatar(url, callback));
	}

	public static void GetUserFacebookAvatar(string facebookID, Action<Sprite> callback)
	{
		// Builds the square picture URL for the Facebook id and goes through the same cache.
		GetAvatarFromURL("https://graph.facebook.com/" + facebookID + "/picture?type=square&width=128&height=128", callback);
	}

	static IEnumerator DownloadAvatar(string url, Action<Sprite> callback)
	{
		WWW www = new WWW(url);
		yield return www;

		Sprite sprite = null;
		// A failed download calls back with null and leaves the cache untouched.
		if (string.IsNullOrEmpty(www.error))
		{
			Texture2D texture = www.texture;
			sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			avatarCache[url] = sprite;
		}
		callback(sprite);
	}

	#endregion

	#region Errors

	public GameEnginePlayerAccountError FormatError(PlayFabError error)
	{
		return FormatError<GameEnginePlayerAccountError>(error);
	}

	/// <summary>
	/// The message is the error's detail lines when it has some (e.g. "Password must be between 6
	/// and 100 characters."), otherwise its error message.
	/// </summary>
	TError FormatError<TError>(PlayFabError error) where TError : GameEnginePlayerAccountError, new()
	{
		TError result = new TError();
		result.playFabError = error;
		result.errorMessage = error.ErrorMessage;

		// All detail lists are joined with line breaks in dictionary order. Details "a", "b" under
		// one key and "c" under another give "a\nb\nc".
		if (error.ErrorDetails != null && error.ErrorDetails.Count > 0)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, List<string>> detail in error.ErrorDetails)
			{
				lines.AddRange(detail.Value);
			}
			result.errorMessage = string.Join("\n", lines.ToArray());
		}
		return result;
	}

	GameEnginePlayerAccountErrorPurchase FormatPurchaseError(PlayFabError error)
	{
		GameEnginePlayerAccountErrorPurchase result = FormatError<GameEnginePlayerAccountErrorPurchase>(error);
		// Only PlayFab's InsufficientFunds code sets the flag. The local balance check in
		// PurchaseItem sets it directly.
		result.insufficientFunds = error.Error == PlayFabErrorCode.InsufficientFunds;
		return result;
	}

	#endregion

	#region Currencies

	public GameEnginePlayerAccountCurrencyConfiguration GetCurrencyConfiguration(string currencyCode)
	{
		if (currencyConfiguration == null)
		{
			return null;
		}
		foreach (GameEnginePlayerAccountCurrencyConfiguration configuration in currencyConfiguration)
		{
			if (configuration.shortName == currencyCode)
			{
				return configuration;
			}
		}
		return null;
	}

	/// <summary>
	/// profile defaults to the local user. A null or unknown currency reads as a balance of 0.
	/// </summary>
	public int GetVirtualCurrencyBalance(string currency, GameEnginePlayerAccountProfile profile = null)
	{
		if (profile == null)
		{
			profile = localUserProfile;
		}

		int balance;
		if (currency != null && profile.userVirtualCurrency.TryGetValue(currency, out balance))
		{
			return balance;
		}
		return 0;
	}

	public bool IsItemFundable(GameEngineItemDefinition item, GameEngineStoreItemPrices prices)
	{
		if (prices == null)
		{
			prices = item.catalogPrices;
		}

		// A virtual price is checked first: a balance of 250 cannot fund a price of 300. Otherwise
		// the item is fundable only if it sells for real money.
		if (prices.purchaseWithVirtualCurrency)
		{
			return GetVirtualCurrencyBalance(prices.purchaseCurrencyID) >= prices.purchasePrice;
		}
		return prices.purchaseWithRealCurrency;
	}

	public bool CanPurchaseAnyItemWithCashVirtualCurrency(List<string> storeIds)
	{
		foreach (string storeId in storeIds)
		{
			GameEngineStore store = GetStore(storeId);
			// Stops at the first store with an item affordable in cash. Unknown store ids are
			// skipped.
			if (store != null && store.CanPurchaseAnyItemWithVirtualCurrency(null, new List<string> { cashCurrency }))
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Catalog, stores and inventory

	public GameEngineStore GetStore(string storeId)
	{
		GameEngineStore store;
		// Null for a null or unknown id, as well as before the stores have loaded.
		if (storeId != null && stores.TryGetValue(storeId, out store))
		{
			return store;
		}
		return null;
	}

	/// <summary>
	/// Hands every catalog item to the item definition with the same id.
	/// </summary>
	void LoadCatalog(Action onDone, Action<PlayFabError> onFailed)
	{
		PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), result =>
		{
			// Both lists are rebuilt on every catalog load. Catalog items with no local definition
			// are left out.
			catalogDefinitions.Clear();
			offerDefinitions.Clear();

			foreach (CatalogItem catalogItem in result.Catalog)
			{
				GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(catalogItem.ItemId);
				if (itemDefinition == null)
				{
					continue;
				}

				itemDefinition.OnCatalogItemReceived(catalogItem);
				catalogDefinitions.Add(itemDefinition);

				GameEngineOfferItem offerItem = itemDefinition as GameEngineOfferItem;
				if (offerItem != null)
				{
					offerDefinitions.Add(offerItem);
				}
			}
			onDone();
		}, onFailed);
	}

	/// <summary>
	/// Reads the stores that the title data lists, one after the other.
	/// </summary>
	void LoadStores(int index, Action onDone, Action<PlayFabError> onFailed)
	{
		List<string> storeIds = accountTitleData != null ? accountTitleData.Stores : null;
		// Index 0 clears the old stores. Each answer requests the next store, so stores load in
		// list order, one request at a time.
		if (index == 0)
		{
			stores.Clear();
		}
		// Without a store list, or past its end, loading is finished. A failure stops the chain
		// and keeps the stores read so far.
		if (storeIds == null || index >= storeIds.Count)
		{
			onDone();
			return;
		}

		PlayFabClientAPI.GetStoreItems(new GetStoreItemsRequest { StoreId = storeIds[index] }, result =>
		{
			GameEngineStore store = new GameEngineStore();
			store.storeID = result.StoreId;
			store.storeItems = new List<GameEngineStoreItem>();

			foreach (StoreItem storeItem in result.Store)
			{
				GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(storeItem.ItemId);
				if (itemDefinition != null)
				{
					// Store items with no local definition are dropped.
					store.storeItems.Add(new GameEngineStoreItem(store, storeItem, itemDefinition));
				}
			}

			stores[store.storeID] = store;
			LoadStores(index + 1, onDone, onFailed);
		}, onFailed);
	}

	/// <summary>
	/// Replaces the instances of every catalog item with the inventory's. A newly owned offer
	/// raises onOfferReceived.
	/// </summary>
	void ApplyInventory(List<ItemInstance> inventory)
	{
		// Active offers are taken before the instances are replaced, so new ones can be found by
		// comparison afterwards.
		List<GameEngineOfferItem> offersBefore = ActiveOffers();

		foreach (GameEngineItemDefinition itemDefinition in catalogDefinitions)
		{
			// Only catalog definitions are reset; instances on other definitions stay. Inventory
			// items without a definition are ignored.
			itemDefinition.RemoveAllInstances();
		}

		foreach (ItemInstance itemInstance in inventory)
		{
			GameEngineItemDefinition itemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemInstance.ItemId);
			if (itemDefinition != null)
			{
				itemDefinition.AddInstance(itemInstance);
			}
		}

		localUserProfile.userInventory = inventory;

		foreach (GameEngineOfferItem offer in ActiveOffers())
		{
			if (!offersBefore.Contains(offer))
			{
				if (onOfferReceived != null)
				{
					onOfferReceived();
				}
				// One event is enough, so the loop stops at the first new offer.
				break;
			}
		}
	}

	/// <summary>
	/// Reads inventory and balances again and raises the update events.
	/// </summary>
	void UpdateInventory(Action onDone)
	{
		PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), result =>
		{
			// Balances come from the inventory answer. onDone also runs after a failure, which is
			// only logged.
			localUserProfile.userVirtualCurrency = new Dictionary<string, int>(result.VirtualCurrency);
			localUserProfile.userVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>(result.VirtualCurrencyRechargeTimes);
			ApplyInventory(result.Inventory);

			if (onInventoryUpdated != null)
			{
				onInventoryUpdated();
			}
			if (onAccountInfoUpdated != null)
			{
				onAccountInfoUpdated();
			}
			onDone();
		}, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccount: inventory update failed: " + error.GenerateErrorReport());
			onDone();
		});
	}

	public void PurchaseItem(GameEngineStoreItem storeItem, Action<GameEnginePurchaseItemResult> onResult, Action<GameEnginePlayerAccountErrorPurchase> onError)
	{
		// Store purchases use the store's own prices and id. The catalog variant below passes
		// catalog prices and no store.
		string storeId = storeItem.store != null ? storeItem.store.storeID : null;
		PurchaseItem(storeItem.itemDefinition, storeItem.prices, storeId, onResult, onError);
	}

	public void PurchaseItem(GameEngineItemDefinition item, Action<GameEnginePurchaseItemResult> onResult, Action<GameEnginePlayerAccountErrorPurchase> onError)
	{
		PurchaseItem(item, item.catalogPrices, null, onResult, onError);
	}

	/// <summary>
	/// Real money goes through the in-app store; a virtual price is paid from the balance, which
	/// must cover it (else the error has insufficientFunds).
	/// </summary>
	void PurchaseItem(GameEngineItemDefinition item, GameEngineStoreItemPrices prices, string storeId, Action<GameEnginePurchaseItemResult> onResult, Action<GameEnginePlayerAccountErrorPurchase> onError)
	{
		// Real money comes first, even if a virtual price is also set. onResult follows the in-app
		// store's answer; the inventory is read again by ValidateInAppPurchase.
		if (prices.purchaseWithRealCurrency)
		{
			GameEngineSingleton<GameEngineInAppPurchase>.Instance.PurchaseProduct(item.GetInAppItem(), purchase =>
			{
				onResult(new GameEnginePurchaseItemResult());
			}, reason =>
			{
				onError(new GameEnginePlayerAccountErrorPurchase { errorMessage = reason });
			});
			return;
		}

		if (!prices.purchaseAble || !prices.purchaseWithVirtualCurrency)
		{
			onError(new GameEnginePlayerAccountErrorPurchase { errorMessage = "Item " + item.itemID + " has no price" });
			return;
		}

		// Checked locally before asking the server, so a price of 300 against a balance of 250
		// fails without a request.
		if (!IsItemFundable(item, prices))
		{
			onError(new GameEnginePlayerAccountErrorPurchase { errorMessage = "Insufficient funds in " + prices.purchaseCurrencyID, insufficientFunds = true });
			return;
		}

		PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest
		{
			ItemId = item.itemID,
			VirtualCurrency = prices.purchaseCurrencyID,
			Price = prices.purchasePrice,
			StoreId = storeId
		}, result =>
		{
			// After a server purchase the inventory and balances are read again before onResult
			// runs.
			UpdateInventory(() => onResult(new GameEnginePurchaseItemResult()));
		}, error =>
		{
			onError(FormatPurchaseError(error));
		});
	}

	/// <summary>
	/// A free item (virtual price 0) is taken through a purchase; anything else is granted by the
	/// server's "GrantItem" function.
	/// </summary>
	public void GrantItem(GameEngineItemDefinition item, Action<GameEnginePlayerAccountGrantItemResult> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Only a purchasable virtual price of exactly 0 takes the purchase path.
		if (item.catalogPrices.purchaseAble && item.catalogPrices.purchaseWithVirtualCurrency && item.catalogPrices.purchasePrice == 0)
		{
			PurchaseItem(item, item.catalogPrices, null, result => onResult(new GameEnginePlayerAccountGrantItemResult()), error => onError(error));
			return;
		}

		ExecuteCloudScript("GrantItem", new Dictionary<string, object> { { "ItemId", item.itemID } }, (result, arguments) =>
		{
			// The grant is followed by an inventory read, so the granted item is in place when
			// onResult runs.
			UpdateInventory(() => onResult(new GameEnginePlayerAccountGrantItemResult()));
		}, error =>
		{
			onError(error);
		});
	}

	public void ConsumeItem(GameEngineItemInstance instance, Action<object> onSuccess, Action<GameEnginePlayerAccountError> onError)
	{
		// Consumes one use. The entry leaves the local inventory list only when the server reports
		// 0 uses left, so an item with 2 left stays.
		PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest { ItemInstanceId = instance.instanceId, ConsumeCount = 1 }, result =>
		{
			// The definition drops the instance right away; the inventory list follows the
			// server's count.
			instance.itemDefinition.ConsumeInstance(instance);
			localUserProfile.userInventory.RemoveAll(i => i.ItemInstanceId == result.ItemInstanceId && result.RemainingUses == 0);
			if (onInventoryUpdated != null)
			{
				onInventoryUpdated();
			}
			if (onSuccess != null)
			{
				onSuccess(result);
			}
		}, error =>
		{
			if (onError != null)
			{
				onError(FormatError(error));
			}
		});
	}

	/// <summary>
	/// Called by GameEngineInAppPurchase for a paid store purchase: the server's
	/// "ValidateInAppPurchase" function checks the receipt and grants the item.
	/// </summary>
	public void ValidateInAppPurchase(GameEngineInAppPurchaseProductResult purchase, Action onDone, Action<string> onFailed)
	{
		string itemId = purchase.productId;
		// Finds the catalog item sold under this product id. Without a match the product id itself
		// is sent as ItemId.
		foreach (GameEngineItemDefinition itemDefinition in catalogDefinitions)
		{
			if (itemDefinition.GetInAppItem() == purchase.productId)
			{
				itemId = itemDefinition.itemID;
				break;
			}
		}

		Dictionary<string, object> arguments = new Dictionary<string, object>
		{
			{ "ItemId", itemId },
			{ "ProductId", purchase.productId },
			{ "Receipt", purchase.product != null ? purchase.product.receipt : null }
		};

		ExecuteCloudScript("ValidateInAppPurchase", arguments, (result, resultArguments) =>
		{
			// Only an explicit false "Result" fails. An answer without "Result" counts as valid,
			// and the inventory is read again.
			if (resultArguments.ContainsKey("Result") && !Convert.ToBoolean(resultArguments["Result"]))
			{
				onFailed("Purchase not valid");
				return;
			}
			UpdateInventory(onDone);
		}, error =>
		{
			onFailed(error.errorMessage);
		});
	}

	public void WritePurchaseEvent(bool success, string productId, string info)
	{
		// Logged as a player event through the PlayFab singleton, with a success or failure name.
		GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.WritePlayerEvent(success ? "player_purchase_succeeded" : "player_purchase_failed",
			new Dictionary<string, object> { { "ProductId", productId }, { "Info", info } });
	}

	#endregion

	#region Cloud script

	public void ExecuteCloudScript(string functionName, Dictionary<string, object> args, Action<GameEnginePlayerAccountExecuteCloudScriptResult, Dictionary<string, object>> onResult, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError)
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = functionName,
			FunctionParameter = args,
			GeneratePlayStreamEvent = true
		}, result =>
		{
			// A script error inside a successful call is reported as an error, with the script's
			// error and message joined.
			if (result.Error != null)
			{
				if (onError != null)
				{
					onError(new GameEnginePlayerAccountErrorExecuteCloudScript { errorMessage = result.Error.Error + ": " + result.Error.Message });
				}
				return;
			}
			if (onResult != null)
			{
				onResult(new GameEnginePlayerAccountExecuteCloudScriptResult(), ResultArguments(result.FunctionResult));
			}
		}, error =>
		{
			if (onError != null)
			{
				onError(FormatError<GameEnginePlayerAccountErrorExecuteCloudScript>(error));
			}
		});
	}

	static Dictionary<string, object> ResultArguments(object functionResult)
	{
		// Callers always get a dictionary: null becomes empty, a dictionary is used as is, and any
		// other object is turned into one through a JSON round trip.
		if (functionResult == null)
		{
			return new Dictionary<string, object>();
		}
		Dictionary<string, object> arguments = functionResult as Dictionary<string, object>;
		if (arguments != null)
		{
			return arguments;
		}
		return PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(PlayFabSimpleJson.SerializeObject(functionResult)) ?? new Dictionary<string, object>();
	}

	#endregion

	#region Leaderboards

	/// <summary>
	/// Drops the cached entries and reads the top of the leaderboard again into the cache.
	/// </summary>
	public void ClearAndUpdateLederboard(string leaderboard)
	{
		// The cache entry is removed before the request, so GetCachedLeaderboardEntries gives null
		// until the answer arrives, and stays null after a failure.
		leaderboards.Remove(leaderboard);

		PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest
		{
			StatisticName = leaderboard,
			StartPosition = 0,
			MaxResultsCount = 100,
			ProfileConstraints = ProfileView()
		}, result =>
		{
			GameEnginePlayerAccountLeaderboardResults results = new GameEnginePlayerAccountLeaderboardResults();
			results.entries = new List<GameEnginePlayerAccountLeaderboardEntry>();
			results.nextReset = result.NextReset;
			results.timeCached = DateTime.UtcNow;

			foreach (PlayerLeaderboardEntry entry in result.Leaderboard)
			{
				GameEnginePlayerAccountLeaderboardEntry leaderboardEntry = LeaderboardEntry(entry);
				results.entries.Add(leaderboardEntry);
				// playerEntry is set only when the local player is among the top 100 read.
				if (leaderboardEntry.playerID == localUserProfile.userPlayerAccountID)
				{
					results.playerEntry = leaderboardEntry;
				}
			}

			leaderboards[leaderboard] = results;
			leaderboardResetTimes[leaderboard] = result.NextReset;
		}, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccount: leaderboard " + leaderboard + " not read: " + error.GenerateErrorReport());
		});
	}

	public GameEnginePlayerAccountLeaderboardResults GetCachedLeaderboardEntries(string leaderboard)
	{
		GameEnginePlayerAccountLeaderboardResults results;
		if (leaderboard != null && leaderboards.TryGetValue(leaderboard, out results))
		{
			return results;
		}
		return null;
	}

	public void GetResetTime(string leaderboard, Action<DateTime?> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		// Reads a single entry only to learn the next reset time, which also goes into the cache.
		PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = leaderboard, StartPosition = 0, MaxResultsCount = 1 }, result =>
		{
			leaderboardResetTimes[leaderboard] = result.NextReset;
			onResult(result.NextReset);
		}, error =>
		{
			onError(FormatError(error));
		});
	}

	/// <summary>
	/// Null both for an unknown leaderboard and for one cached without a reset time.
	/// </summary>
	public DateTime? GetCachedResetTime(string leaderboard)
	{
		DateTime? resetTime;
		if (leaderboard != null && leaderboardResetTimes.TryGetValue(leaderboard, out resetTime))
		{
			return resetTime;
		}
		return null;
	}

	/// <summary>
	/// Positions are 1-based here (PlayFab counts from 0).
	/// </summary>
	static GameEnginePlayerAccountLeaderboardEntry LeaderboardEntry(PlayerLeaderboardEntry entry)
	{
		GameEnginePlayerAccountLeaderboardEntry leaderboardEntry = new GameEnginePlayerAccountLeaderboardEntry();
		leaderboardEntry.playerID = entry.PlayFabId;
		leaderboardEntry.userDisplayName = entry.DisplayName;
		leaderboardEntry.value = entry.StatValue;
		// PlayFab position 0 becomes 1.
		leaderboardEntry.position = entry.Position + 1;
		if (entry.Profile != null)
		{
			leaderboardEntry.avatarURL = entry.Profile.AvatarUrl;
			// The entry's own display name wins; the profile's name fills in only when it is null.
			if (leaderboardEntry.userDisplayName == null)
			{
				leaderboardEntry.userDisplayName = entry.Profile.DisplayName;
			}
		}
		return leaderboardEntry;
	}

	#endregion

	#region Friends

	public void GetFriendsList(Action<GameEnginePlayerAccountFriendsListResults> onResult, Action<GameEnginePlayerAccountError> onError)
	{
		PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = true, ProfileConstraints = ProfileView() }, result =>
		{
			GameEnginePlayerAccountFriendsListResults results = new GameEnginePlayerAccountFriendsListResults();
			results.entries = new List<GameEnginePlayerAccountFriendsListEntry>();

			foreach (FriendInfo friend in result.Friends)
			{
				GameEnginePlayerAccountFriendsListEntry entry = new GameEnginePlayerAccountFriendsListEntry();
				entry.playerID = friend.FriendPlayFabId;
				// Name falls back from title display name to user name to player id.
				entry.userDisplayName = friend.TitleDisplayName ?? friend.Username ?? friend.FriendPlayFabId;
				entry.facebookID = friend.FacebookInfo != null ? friend.FacebookInfo.FacebookId : null;
				results.entries.Add(entry);
			}
			onResult(results);
		}, error =>
		{
			onError(FormatError(error));
		});
	}

	/// <summary>
	/// The friend is looked up as player id, then as user name, then as display name.
	/// </summary>
	public void AddFriend(string usernameOrId, Action onSuccess, Action<PlayFabError> onError)
	{
		List<AddFriendRequest> requests = new List<AddFriendRequest>
		{
			new AddFriendRequest { FriendPlayFabId = usernameOrId },
			new AddFriendRequest { FriendUsername = usernameOrId },
			new AddFriendRequest { FriendTitleDisplayName = usernameOrId }
		};
		AddFriend(requests, 0, onSuccess, onError);
	}

	/// <summary>
	/// Moves to the next lookup only on AccountNotFound. Any other error, or failing the last
	/// lookup, goes to onError.
	/// </summary>
	void AddFriend(List<AddFriendRequest> requests, int index, Action onSuccess, Action<PlayFabError> onError)
	{
		PlayFabClientAPI.AddFriend(requests[index], result =>
		{
			onSuccess();
		}, error =>
		{
			if (error.Error == PlayFabErrorCode.AccountNotFound && index + 1 < requests.Count)
			{
				AddFriend(requests, index + 1, onSuccess, onError);
			}
			else
			{
				onError(error);
			}
		});
	}

	public void RemoveFriend(string playerId, Action onSuccess, Action<PlayFabError> onError)
	{
		PlayFabClientAPI.RemoveFriend(new RemoveFriendRequest { FriendPlayFabId = playerId }, result =>
		{
			onSuccess();
		}, error =>
		{
			onError(error);
		});
	}

	public void InviteFacebookFriends()
	{
		// A failed invite is only logged.
		FB.AppRequest("Come and play " + GameEngine.buildConfiguration.appName + " with me!", null, null, null, null, string.Empty, GameEngine.buildConfiguration.appName, result =>
		{
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.LogWarning("GameEnginePlayerAccount: Facebook invite failed: " + result.Error);
			}
		});
	}

	#endregion

	#region Notifications and rewards

	/// <summary>
	/// Reads the notifications and rewards that the server put into the player's read-only data
	/// ("Notifications", "Rewards") and raises an event for each new one.
	/// </summary>
	public void CheckNotifications()
	{
		// Does nothing while not logged in. Repeated calls raise events only for ids not seen
		// before.
		if (!IsUserLoggedIn())
		{
			return;
		}

		PlayFabClientAPI.GetUserReadOnlyData(new GetUserDataRequest { Keys = new List<string> { "Notifications", "Rewards" } }, result =>
		{
			UserDataRecord record;
			if (result.Data.TryGetValue("Notifications", out record))
			{
				List<GameEnginePlayerAccountNotification> received = PlayFabSimpleJson.DeserializeObject<List<GameEnginePlayerAccountNotification>>(record.Value) ?? new List<GameEnginePlayerAccountNotification>();
				foreach (GameEnginePlayerAccountNotification notification in received)
				{
					if (notifications.Exists(n => n.Id == notification.Id))
					{
						continue;
					}
					ResolveNotification(notification);
					notifications.Add(notification);
					// Completed notifications are stored but raise no event.
					if (!notification.IsComplete() && onNotificationReceived != null)
					{
						onNotificationReceived(notification);
					}
				}
			}

			if (result.Data.TryGetValue("Rewards", out record))
			{
				List<GameEnginePlayerAccountReward> received = PlayFabSimpleJson.DeserializeObject<List<GameEnginePlayerAccountReward>>(record.Value) ?? new List<GameEnginePlayerAccountReward>();
				foreach (GameEnginePlayerAccountReward reward in received)
				{
					if (rewards.Exists(r => r.Id == reward.Id))
					{
						continue;
					}
					rewards.Add(reward);
					// Rewards already shown on this device are stored without an event.
					if (!IsRewardShown(reward) && onRewardReceived != null)
					{
						onRewardReceived();
					}
				}
			}
		}, error =>
		{
			Debug.LogWarning("GameEnginePlayerAccount: notifications not read: " + error.GenerateErrorReport());
		});
	}

	/// <summary>
	/// Links the notification's item, reward item and store item by id. The store item is looked up
	/// only when both store and item id are set.
	/// </summary>
	void ResolveNotification(GameEnginePlayerAccountNotification notification)
	{
		if (!string.IsNullOrEmpty(notification.ItemId))
		{
			notification.ItemDefinition = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(notification.ItemId);
		}
		if (!string.IsNullOrEmpty(notification.RewardItemId))
		{
			notification.RewardItem = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(notification.RewardItemId) as GameEngineRewardItem;
		}
		GameEngineStore store = GetStore(notification.StoreId);
		if (store != null && !string.IsNullOrEmpty(notification.ItemId))
		{
			notification.StoreItem = store.GetStoreItem(notification.ItemId);
		}
		if (!string.IsNullOrEmpty(notification.ImageURL))
		{
			// The image arrives on a later frame; texture stays unset until then, and after a
			// failed download.
			StartCoroutine(DownloadNotificationImage(notification));
		}
	}

	IEnumerator DownloadNotificationImage(GameEnginePlayerAccountNotification notification)
	{
		WWW www = new WWW(notification.ImageURL);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			notification.texture = www.texture;
		}
	}

	/// <summary>
	/// The first notification of one of the given types that is not completed yet.
	/// </summary>
	public GameEnginePlayerAccountNotification GetNotificationForTypes(GameEnginePlayerAccountNotification.NotificationType types)
	{
		foreach (GameEnginePlayerAccountNotification notification in notifications)
		{
			// Types combine as bit flags, so passing two types joined by | matches a notification
			// of either.
			if ((notification.Type & types) != 0 && !notification.IsComplete())
			{
				return notification;
			}
		}
		return null;
	}

	public List<GameEnginePlayerAccountNotification> GetMessageCenterNotifications()
	{
		// Returns a new list; changing it does not change the stored notifications.
		return notifications.FindAll(n => n.CanShowInMessageCenter());
	}

	/// <summary>
	/// Each reward is handed out once; the first item of the reward that is a reward item becomes
	/// its itemDefinition.
	/// </summary>
	public GameEnginePlayerAccountReward GetPopupableReward()
	{
		foreach (GameEnginePlayerAccountReward reward in rewards)
		{
			if (IsRewardShown(reward))
			{
				continue;
			}

			// Marked shown and saved before it is returned, so each reward pops up once per
			// device, across runs too.
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("PlayerAccountRewardShown_" + reward.Id, true);
			GameEngineSingleton<GameEngineStorage>.Instance.Save();

			if (reward.Items != null)
			{
				// itemDefinition stays unset when none of the reward's items is a reward item.
				foreach (string itemId in reward.Items)
				{
					GameEngineRewardItem rewardItem = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(itemId) as GameEngineRewardItem;
					if (rewardItem != null)
					{
						reward.itemDefinition = rewardItem;
						break;
					}
				}
			}
			return reward;
		}
		return null;
	}

	bool IsRewardShown(GameEnginePlayerAccountReward reward)
	{
		// Flag key is "PlayerAccountRewardShown_" followed by the reward id.
		return GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool("PlayerAccountRewardShown_" + reward.Id, false);
	}

	#endregion

	#region Offers

	/// <summary>
	/// Offers the player owns an unexpired instance of, in catalog order.
	/// </summary>
	List<GameEngineOfferItem> ActiveOffers()
	{
		// A new list on every call, rebuilt from the current instances.
		return offerDefinitions.FindAll(o => o.IsEgliable());
	}

	public int GetCountOffers()
	{
		return ActiveOffers().Count;
	}

	/// <summary>
	/// Each active offer pops up by itself once a session.
	/// </summary>
	public GameEngineOfferItem GetPopupableOffer()
	{
		foreach (GameEngineOfferItem offer in ActiveOffers())
		{
			if (!offersShown.Contains(offer.itemID))
			{
				// Marked before it is returned, so the next call moves on to the next unshown
				// offer.
				offersShown.Add(offer.itemID);
				return offer;
			}
		}
		return null;
	}

	public GameEngineOfferItem GetNextOffer(GameEngineOfferItem current)
	{
		List<GameEngineOfferItem> offers = ActiveOffers();
		if (offers.Count == 0)
		{
			return null;
		}
		// Wraps around: with 3 offers and current at index 2 the next is index 0. An offer not in
		// the list gives IndexOf -1, which picks the first.
		int index = offers.IndexOf(current);
		return offers[(index + 1) % offers.Count];
	}

	public GameEngineOfferItem GetPrevOffer(GameEngineOfferItem current)
	{
		List<GameEngineOfferItem> offers = ActiveOffers();
		if (offers.Count == 0)
		{
			return null;
		}
		int index = offers.IndexOf(current);
		// An offer not in the list gives the last one. Otherwise it wraps: index 0 of 3 gives (0 -
		// 1 + 3) % 3 = 2.
		if (index < 0)
		{
			return offers[offers.Count - 1];
		}
		return offers[(index - 1 + offers.Count) % offers.Count];
	}

	#endregion

	#region Spin wheel

	/// <summary>
	/// Asks the server's "GetSpinConfigurations" function for the free and premium wheels.
	/// </summary>
	public void SpinUpdateConfigurations(Action onResult, Action<GameEnginePlayerAccountErrorExecuteCloudScript> onError)
	{
		// Called with no parameters. Errors go straight to onError and leave the current
		// configuration as it was.
		ExecuteCloudScript("GetSpinConfigurations", null, (result, arguments) =>
		{
			if (arguments.Count > 0)
			{
				// The answer is passed through JSON to fill the typed configuration. An empty or
				// undecodable answer gives an empty one.
				spinConfigurations = PlayFabSimpleJson.DeserializeObject<PlayerAccountSpinConfigurations>(PlayFabSimpleJson.SerializeObject(arguments)) ?? new PlayerAccountSpinConfigurations();
			}
			else
			{
				spinConfigurations = new PlayerAccountSpinConfigurations();
			}

			if (onSpinWheelConfigurationReceived != null)
			{
				onSpinWheelConfigurationReceived();
			}
			onResult();
		}, onError);
	}

	/// <summary>
	/// The premium wheel when it can spin, else the free one when it can, else null.
	/// </summary>
	public PlayerAccountSpinConfiguration SpinGetSpinnable()
	{
		if (spinConfigurations.Premium != null && spinConfigurations.Premium.CanSpin)
		{
			return spinConfigurations.Premium;
		}
		if (spinConfigurations.Free != null && spinConfigurations.Free.CanSpin)
		{
			return spinConfigurations.Free;
		}
		return null;
	}

	/// <summary>
	/// min and max are the lowest and highest pie values of the wheel that can spin.
	/// </summary>
	public bool SpinCanSpin(out int min, out int max)
	{
		// min and max are 0 when no wheel can spin. A spinnable wheel without pies also keeps them
		// at 0 yet returns true.
		min = 0;
		max = 0;

		PlayerAccountSpinConfiguration configuration = SpinGetSpinnable();
		if (configuration == null)
		{
			return false;
		}

		if (configuration.Pies != null && configuration.Pies.Count > 0)
		{
			min = int.MaxValue;
			max = int.MinValue;
			// Pies of 10, 50 and 25 give min 10 and max 50.
			foreach (PlayerAccountSpinConfigurationPie pie in configuration.Pies)
			{
				min = Math.Min(min, pie.Value);
				max = Math.Max(max, pie.Value);
			}
		}
		return true;
	}

	#endregion
}
