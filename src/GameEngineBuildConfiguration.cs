/*
 * Holds the serialized per-build settings edited in the Unity inspector: target, versions, store
 * metadata, app-config location, backend and SDK options, and feature flags. Most feature flags
 * are private serialized fields exposed through properties. Some of these getters return false on
 * an Android TV device whatever the stored value, and the others pass the field through. The
 * Facebook SDK flag resolves title-data overrides from the player account before falling back to a
 * stored TV or non-TV flag. Copy transfers a subset of settings from another configuration,
 * reading them through these properties.
 */
using System;

using UnityEngine;


using Facebook.Unity.Settings;
 
[Serializable]
public class GameEngineBuildConfiguration
{
	/// <summary>
	/// Inspector-selectable build target; the app-config URL is chosen from
	/// GameEngineDevice.Platform at runtime, not from this enum.
	/// </summary>
	public enum ZendatorBuildTarget
	{
		Android,
		Amazon,
		iOS,
		MacOS,
		Windows10,
		XboxOne,
	}

	[Header("Build Target")]
	
	public string configurationName = "New configuration";
	public ZendatorBuildTarget buildTarget;
	public string buildDefines;
	
	[Header("Version")]
	
	public string gameVersion = "0.0.0";
	public string gameVersionMultiplayerBase = "0.0.0";
	
	[Header("Metadata")]

	public string appName;
	public string appDisplayName;
	public string appStoreID;
	public string appStoreURL;
	public string bundleID;
	public string bundleVersionCode;
	
	[Header("AppConfig")]
	
	public string appConfigBucket;
	public string appConfigVersion;
	
	[Header("Photon")]

	public bool usesPhoton;
	
	[Header("PlayFAB")]
	
	public string titleID;
	public PlayFabSharedSettings playfabSharedSettings;

  public TextAsset[] cloudscriptFiles;
  public CloudScriptVariables[] cloudscriptVariables;

  [Header("In App Products")]
	
	public GameEngineInAppProductDefinition[] inAppProducts;

  [Header("Libraries")]
	
	public bool includeAdColony;
	public bool includeAdmob;
	public bool includeAppLovin;
	public bool includeLeadbolt;
	public bool includeChartboost;
	public bool includeFyberExchange;
	public bool includeFacebook;
  public bool includeFacebookAudienceNetwork;
  public bool includeIronSource;
	public bool includeUnityAds;
	public bool includeVungle;
	
	[Header("Game Center")]
	
	public string[] leaderboards;
	public string[] achievements;
	
	/// <summary>
	/// Platform-specific identifiers are hidden from the default inspector but are still
	/// serialized, because they are public fields.
	/// </summary>
	[HideInInspector]
	public string amazon_gameCircleApiKey;
	
	[HideInInspector]
	public string android_googleLicenseKey;
	[HideInInspector]
	public string android_googlePlayServicesId;
  [HideInInspector]
  public string android_googlePlayWebClientID;
  [HideInInspector]
	public string android_apiConsoleProjectID;
	
	[HideInInspector]
	public string macos_appStoreCategory;
	[HideInInspector]
	public bool macos_signApplication;

	[HideInInspector]
	public string xboxone_titleId;
	[HideInInspector]
	public string xboxone_scId;
	[HideInInspector]
	public string xboxone_sandboxId;
	[HideInInspector]
	public string xboxone_presenceId;
	
	[Header("References")]
	
	public string unityID;
	
	[Header("Facebook")]
	
	public FacebookSettings facebookSettings;
	public string facebookInviteURL;
	public string facebookInvitePreviewURL;
	public string facebookID;
	
	[Header("Features")]
	
	[SerializeField]
	bool IsMoreGamesSupported;
	[SerializeField]
	bool IsInAppSupported;
	[SerializeField]
	bool IsTouchSupported;
	[SerializeField]
	bool IsMouseSupported;
	[SerializeField]
	bool IsKeyboardSupported;
	[SerializeField]
	bool IsPatchDownloadSupported;
	[SerializeField]
	bool IsVideoSupported;
	[SerializeField]
	bool IsRatingSupported;
	[SerializeField]
	bool IsLeaderboardSupported;
	[SerializeField]
	bool IsAchievementSupported;
	[SerializeField]
	bool IsShareSupported;
	[SerializeField]
	bool IsWebBrowserSupported;
	[SerializeField]
	bool IsAudioSettingSupported;
	[SerializeField]
	bool IsCameraAccessSupported;
	[SerializeField]
	bool IsFacebookSDKSupported;
	[SerializeField]
	bool IsFacebookSDK_TVSupported;
	[SerializeField]
	bool IsPushNotificationSupported;
	
	/// <summary>
	/// On Android TV this getter returns false whatever the field holds, while the setter still
	/// writes the field; touch, mouse, keyboard, video, rating, leaderboard, share and web-browser
	/// follow the same pattern.
	/// </summary>
	public bool moreGamesSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsMoreGamesSupported;
		}

		set
		{
			IsMoreGamesSupported = value;
		}
	}
	
	/// <summary>
	/// Passes the field through on every device, as do patch download, achievements, audio setting
	/// and camera access.
	/// </summary>
	public bool inAppSupported
	{
		get
		{
			return IsInAppSupported;
		}

		set
		{
			IsInAppSupported = value;
		}
	}
	
	public bool touchSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsTouchSupported;
		}

		set
		{
			IsTouchSupported = value;
		}
	}
	
	public bool mouseSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsMouseSupported;
		}

		set
		{
			IsMouseSupported = value;
		}
	}
	
	public bool keyboardSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsKeyboardSupported;
		}

		set
		{
			IsKeyboardSupported = value;
		}
	}
	
	public bool supportsPatchDownload
	{
		get
		{
			return IsPatchDownloadSupported;
		}

		set
		{
			IsPatchDownloadSupported = value;
		}
	}

  public bool videosSupported
  {
    get
    {
      if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
      {
        return false;
      }

      return IsVideoSupported;
    }

    set
    {
      IsVideoSupported = value;
    }
  }

	public bool ratingSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsRatingSupported;
		}

		set
		{
			IsRatingSupported = value;
		}
	}

	public bool leaderboardsSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsLeaderboardSupported;
		}

		set
		{
			IsLeaderboardSupported = value;
		}
	}
	
	public bool achievementsSupported
	{
		get
		{
			return IsAchievementSupported;
		}

		set
		{
			IsAchievementSupported = value;
		}
	}
	
	public bool isShareSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsShareSupported;
		}

		set
		{
			IsShareSupported = value;
		}
	}
	
	public bool isWebBrowserSupported
	{
		get
		{
			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
			{
				return false;
			}

      return IsWebBrowserSupported;
		}

		set
		{
			IsWebBrowserSupported = value;
		}
	}
	
	public bool audioSettingSupported
	{
		get
		{
			return IsAudioSettingSupported;
		}

		set
		{
			IsAudioSettingSupported = value;
		}
	}
	
	public bool cameraAccessSupported
	{
		get
		{
			return IsCameraAccessSupported;
		}

		set
		{
			IsCameraAccessSupported = value;
		}
	}
	
	/// <summary>
	/// Read-only; on each device class an enable override is checked first, then a disable
	/// override, then the stored flag, so if title data sets both, enable wins; a null titleData or
	/// GameConfiguration skips both overrides.
	/// </summary>
	public bool isFacebookSDKSupported
	{
	get
    {
      // Android TV uses its own override pair and falls back to IsFacebookSDK_TVSupported, never
      // consulting IsFacebookSDKSupported.
      if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV())
      {
        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null &&
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ForceFacebookSDKAndroidTVEnable)
        {
          return true;
        }

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null &&
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
            GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ForceFacebookSDKAndroidTVDisable)
        {
          return false;
        }

        return IsFacebookSDK_TVSupported;
      }

      // On all other devices the non-TV override pair is used and falls back to
      // IsFacebookSDKSupported.
      if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null &&
          GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
          GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ForceFacebookSDKEnable)
      {
        return true;
      }

      if (GameEngineSingleton<PlayerAccount>.Instance.titleData != null &&
          GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration != null &&
          GameEngineSingleton<PlayerAccount>.Instance.titleData.GameConfiguration.ForceFacebookSDKDisable)
      {
        return false;
      }

      return IsFacebookSDKSupported;
    }
	}
	
	/// <summary>
	/// A plain public field with no device override, unlike the flags above.
	/// </summary>
	public bool HasFriendSupport = true;
	
	/// <summary>
	/// Has a getter only, so this flag can be set only through serialization.
	/// </summary>
	public bool isPushNotificationSupported
	{
		get
		{
			return IsPushNotificationSupported;
		}
	}

  [Header("Game specific")]
  public GameConfiguration gameConfiguration;

  /// <summary>
  /// Copies identity, store metadata, version, app-config and ten feature flags; fields not listed
  /// keep this instance's values, including buildDefines, library switches, platform IDs, PlayFab,
  /// Facebook and product settings, and the share, web-browser, audio, camera, Facebook and push
  /// flags.
  /// </summary>
  public void Copy(GameEngineBuildConfiguration from)
	{
		configurationName = from.configurationName;
		buildTarget = from.buildTarget;
		
		appName = from.appName;
		appDisplayName = from.appDisplayName;
		appStoreID = from.appStoreID;
		appStoreURL = from.appStoreURL;
		bundleID = from.bundleID;
		
		gameVersion = from.gameVersion;
		gameVersionMultiplayerBase = from.gameVersionMultiplayerBase;
		
		appConfigBucket = from.appConfigBucket;
		appConfigVersion = from.appConfigVersion;
		
		// Reads go through the getters, so on an Android TV device the TV-forced flags arrive as
		// false and are written into this instance's fields even where the source stores true.
		moreGamesSupported = from.moreGamesSupported;
		inAppSupported = from.inAppSupported;
		touchSupported = from.touchSupported;
		mouseSupported = from.mouseSupported;
		keyboardSupported = from.keyboardSupported;
		supportsPatchDownload = from.supportsPatchDownload;
		videosSupported = from.videosSupported;
		ratingSupported = from.ratingSupported;
		leaderboardsSupported = from.leaderboardsSupported;
		achievementsSupported = from.achievementsSupported;
		
		// bundleVersionCode is copied here, separately from the other metadata above.
		bundleVersionCode = from.bundleVersionCode;
		
		unityID = from.unityID;
	}
}
