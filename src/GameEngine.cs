using System;
using UnityEngine;

/// <summary>
/// Engine hub: the active build configuration, the current location (the place in the game that
/// menus report), screen change events, rate-app and store links.
/// </summary>
public class GameEngine : GameEngineSingleton<GameEngine>
{
	static GameEngineBuildConfiguration _buildConfiguration;

	public static bool isQuitting = false;

	public static event Action<string> locationChangedEvent;
	public static event Action screenPropertiesChanged;

	// Appended as "at=" to App Store links by MakeAffiliateLink; empty means links stay as they are.
	public string affiliateToken;

	string _location;

	int screenWidth;
	int screenHeight;
	ScreenOrientation screenOrientation;

	/// <summary>
	/// The configuration named by activeConfigurationName in the GameEngineBuildSettings prefab,
	/// looked up once.
	/// </summary>
	public static GameEngineBuildConfiguration buildConfiguration
	{
		get
		{
			if (_buildConfiguration == null)
			{
				GameEngineBuildSettings buildSettings = GameEngineBuildSettings.getPrefab();
				buildSettings.activeConfiguration = buildSettings.GetActiveConfiguration();
				if (buildSettings.activeConfiguration == null)
				{
					Debug.LogError("GameEngine: Build error. No configuration active or missing. Built with: '" + buildSettings.activeConfigurationName + "'");
				}
				_buildConfiguration = buildSettings.activeConfiguration;
			}
			return _buildConfiguration;
		}
	}

	public string location
	{
		get
		{
			return _location;
		}

		set
		{
			if (_location == value)
				return;
			_location = value;
			if (locationChangedEvent != null)
				locationChangedEvent(_location);
		}
	}

	void Awake()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		screenOrientation = Screen.orientation;
	}

	void Update()
	{
		if (Screen.width != screenWidth || Screen.height != screenHeight || Screen.orientation != screenOrientation)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			screenOrientation = Screen.orientation;
			if (screenPropertiesChanged != null)
				screenPropertiesChanged();
		}
	}

	void OnApplicationQuit()
	{
		isQuitting = true;
	}

	public string MakeAffiliateLink(string link)
	{
		if (string.IsNullOrEmpty(affiliateToken) || link == null)
			return link;
		if (!link.Contains("itunes.apple.com") && !link.Contains("apps.apple.com"))
			return link;
		return link + (link.Contains("?") ? "&" : "?") + "at=" + affiliateToken;
	}

	/// <summary>
	/// Opens the store page of the game. Without force it asks only once per version
	/// (ResetAskToRateApp runs on a version upgrade).
	/// </summary>
	public void AskToRateApp(bool force)
	{
		if (!buildConfiguration.ratingSupported)
			return;

		GameEnginePropertyList plist = GameEngineSingleton<GameEngineStorage>.Instance.plist;
		if (!force && plist.getBool("AskedToRateApp", false))
			return;

		string url = buildConfiguration.appStoreURL;
		if (string.IsNullOrEmpty(url))
			return;

		plist.setBool("AskedToRateApp", true);
		Application.OpenURL(MakeAffiliateLink(url));
	}

	public static void ResetAskToRateApp()
	{
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool("AskedToRateApp", false);
	}
}
