/*
 * Fetches a remote property-list config and exposes it as appConfig, limited to one request per
 * hour once a download has succeeded. Awake builds the URL from the build configuration and device
 * platform, then calls CheckForDownload. CheckForDownload starts the DownloadAppConfig coroutine,
 * which passes a successful response to AppConfigDownloaded. That method replaces appConfig,
 * notifies storage and then every subscriber of appConfigDownloadedEvent. The hasDownloaded and
 * isDownloading flags and a stored last-request date are shared across these steps to stop
 * overlapping or too-frequent requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Prefab]
public class GameEngineAppConfig : GameEngineSingleton<GameEngineAppConfig>
{
	/// <summary>
	/// Full request URL, set in Awake; while it is null, CheckForDownload returns without doing
	/// anything.
	/// </summary>
	public string appConfigFile;
	public GameEnginePropertyList appConfig;
	/// <summary>
	/// Set only after a successful download and never cleared, so it both turns on the hourly limit
	/// and makes new event subscribers fire at once.
	/// </summary>
	public bool hasDownloaded = false;
	/// <summary>
	/// Set before the coroutine starts and cleared when it ends, whether or not the request failed.
	/// </summary>
	public bool isDownloading = false;
	
	IEnumerator DownloadAppConfig()
	{
		WWW download = new WWW(appConfigFile);
		
		yield return download;
		if (string.IsNullOrEmpty(download.error))
		{
			AppConfigDownloaded(download);
		}
		else
		{
      // On failure appConfig and hasDownloaded are left unchanged, so a later CheckForDownload
      // retries at once unless an earlier success has turned on the hourly limit.
      GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("App:AppConfig:Download:Fail:" + download.error);
			Debug.Log("GameEngineAppConfig: Failed to download appconfig, " + download.error);
		}
		
		isDownloading = false;
	}
	
	public delegate void AppConfigDownloadedDelegate();
  /// <summary>
  /// Backing multicast delegate; the public event below wraps it.
  /// </summary>
  static event AppConfigDownloadedDelegate _appConfigDownloadedEvent;
  public static event AppConfigDownloadedDelegate appConfigDownloadedEvent
  {
    add
    {
      _appConfigDownloadedEvent += value;

      // A subscriber added after a successful download is registered and also invoked at once, so
      // listeners that subscribe late still see the current config.
      if (GameEngineSingleton<GameEngineAppConfig>.Instance.hasDownloaded)
      {
        value();
      }
    }

    remove
    {
      _appConfigDownloadedEvent -= value;
    }
  }

  /// <summary>
  /// reason is used only in the analytics event name.
  /// </summary>
  public void CheckForDownload(string reason)
	{
    if (appConfigFile == null)
    {
      return;
    }

    if (isDownloading)
		{
			// In progress
			return;
		}

		// The hour limit applies only after a success; before that, every call that is not blocked
		// by a running request starts a new one.
		if (hasDownloaded)
		{
			// Check app config download time limit
			
			DateTime LastDate = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate("AppConfigLastDownloadDate", DateTime.MinValue);
			if (LastDate == DateTime.MinValue)
			{
				LastDate = DateTime.MinValue;
				GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AppConfigLastDownloadDate", LastDate);
			}
			
			// With no stored date the MinValue default gives a delta of thousands of years, so the
			// request goes ahead; a request stored 20 minutes ago gives 1200 seconds and returns
			// early.
			double LastDeltaSeconds = DateTime.Now.Subtract(LastDate).TotalSeconds;
			
			if (LastDeltaSeconds < 3600)
			{
				Debug.Log("GameEngineAppConfig: don't downloaded appconfig, too early");
				return;
			}
		}
		
		isDownloading = true;
		
		// The date is stored before the download runs, so the hour counts from the request, not
		// from its completion.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate("AppConfigLastDownloadDate", DateTime.Now);		
    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("App:AppConfig:Download:Request:" + reason);

    // Started by name, so DownloadAppConfig must stay a parameterless IEnumerator method on this
    // component.
    StartCoroutine("DownloadAppConfig");
	}
	
	// Use this for initialization
	void Awake ()
	{
		// Create Config

		appConfig = new GameEnginePropertyList();
		
		// Download Config
		
		switch(GameEngineSingleton<GameEngineDevice>.Instance.platform)
		{
		// Android, Amazon and MacOS put the device platformName in the file name, WSA, WebGL and
		// XboxOne use fixed suffixes, and other platforms get none, e.g. version 3 on an unlisted
		// platform gives appconfig_v3.plist.
		case GameEngineDevice.Platform.Android:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
            break;
		case GameEngineDevice.Platform.Amazon:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
            break;
        case GameEngineDevice.Platform.WSA:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".windows.plist";
            break;
		case GameEngineDevice.Platform.MacOS:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + "." + GameEngineSingleton<GameEngineDevice>.Instance.platformName + ".plist";
            break;
        case GameEngineDevice.Platform.WebGL:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".webgl.plist";
            return;
		case GameEngineDevice.Platform.XboxOne:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".xboxone.plist";
            break;
		default:
            appConfigFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/appconfig_v" + GameEngine.buildConfiguration.appConfigVersion + ".plist";
            break;
		}

		//add seconds since epoch
		TimeSpan t = DateTime.Now.Subtract( new DateTime( 1970, 1, 1, 0, 0, 0 ) );
		// Seconds since 1970 on the local clock give each start a distinct URL, so caches are
		// bypassed.
		appConfigFile = appConfigFile + "?nocache=" + t.TotalSeconds;
		
		CheckForDownload("App Start");
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Called only for a response with no error.
	/// </summary>
	void AppConfigDownloaded(WWW www)
	{
		hasDownloaded = true;
		
		// A new list replaces the old one rather than merging into it, so keys that are missing
		// from the new file disappear.
		appConfig = new GameEnginePropertyList();
		appConfig.LoadFromString(www.text);
		
		// Storage is notified before event subscribers run.
		GameEngineSingleton<GameEngineStorage>.Instance.OnAppConfigDownloaded();

    // The null check is needed because invoking an event that has no subscribers throws.
    if (_appConfigDownloadedEvent != null)
      _appConfigDownloadedEvent();

    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("App:AppConfig:Download:Success");
  }
}
