/*
 * Shows a full-screen promotional newsfeed popup driven by remote app config. When the config
 * arrives, OnAppConfigDownloaded builds the feed list and loads each image from a local cache, or
 * downloads, resizes and caches it. Each finished download and each location change calls
 * OnShowNewsfeed again. OnShowNewsfeed checks the first feed, the image for the current
 * orientation, install-age pacing, the persisted next-show date and the show and hide location
 * lists before instantiating the menu prefab. Closing the popup calls OnCloseNewsfeed, which moves
 * the next-show date forward and saves it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameEngineNewsfeedFeed
{
	public bool         isEnabled;
	public string       name;
	public string       imageLocalFileNameLandscape;
	public string       imageLocalFilePathLandscape;
	public string       imageLocalFileNamePortrait;
	public string       imageLocalFilePathPortrait;
	public string       imageUrlLandscape;
	public string       imageUrlPortrait;
	public string       linkUrl;
	public string       linkAnalyticsUrl;

	public Texture2D    imageTextureLandscape;
	public Texture2D    imageTexturePortrait;
}

[PrefabAttribute]
public class GameEngineNewsfeed : GameEngineSingleton<GameEngineNewsfeed>
{
	/// <summary>
	/// Null until OnAppConfigDownloaded runs, which OnShowNewsfeed treats as nothing to show.
	/// </summary>
	ArrayList                   feeds;
	/// <summary>
	/// Defaults to 3600 seconds (one hour) between showings and can be overridden by
	/// ShowEverySeconds in config.
	/// </summary>
	int                         showEverySeconds = 60 * 60;
	public GameObject           gameEngineNewsFeedMenuPrefab;
	GameEngineNewsfeedMenu      gameEngineNewsFeedMenu;
	/// <summary>
	/// Earliest time the popup may appear again. It is persisted so the gap survives restarts, and
	/// DateTime.MinValue on a first run lets the first eligible check show.
	/// </summary>
	DateTime                    nextShowDate;
	/// <summary>
	/// Comma-separated location lists, matched against the current location and against the word
	/// All.
	/// </summary>
	string                      showLocations;
	string                      hideLocations;

	/// <summary>
	/// Set when the popup is instantiated and cleared by OnCloseNewsfeed, so a second popup cannot
	/// open over the first.
	/// </summary>
	[HideInInspector]
	public bool                 isShowing;

	/// <summary>
	/// When above zero, no popup is shown until this many minutes after the stored install date.
	/// </summary>
	public int                  pacingFirstInterstitialAfterMinutes;

	/// <summary>
	/// True while a download is in flight, so a missing image is not reported as an error while it
	/// is still arriving.
	/// </summary>
	public bool                 imageIsDownloadingPortrait;
	public bool                 imageIsDownloadingLandscape;

	/// <summary>
	/// Subscribes before the config can arrive and restores the persisted next-show date.
	/// </summary>
	void Awake()
	{
		GameEngineAppConfig.appConfigDownloadedEvent += OnAppConfigDownloaded;

		GameEngine.locationChangedEvent += OnLocationChanged;

		this.nextShowDate = GameEngineSingleton<GameEngineStorage>.Instance.plist.getDate( "NewsfeedNextShownDate", DateTime.MinValue );
	}

	/// <summary>
	/// The location argument is not passed on, so OnShowNewsfeed reads the current location from
	/// GameEngine instead.
	/// </summary>
	public void OnLocationChanged( string location )
	{
		OnShowNewsfeed();
	}
	
	/// <summary>
	/// Re-encodes the downloaded texture in the format the file name implies (.jpg gives JPEG,
	/// anything else PNG). It reloads the bytes into a new texture, scales that to 1024x1024 and
	/// writes the scaled bytes to filepath, so later runs load the resized image straight from the
	/// cache.
	/// </summary>
	public Texture2D DownloadNewsfeedImage( WWW www, string filename, string filepath )
	{
		Texture2D imageTexture = null;
		byte[] bytes;
		if ( filename.Contains( ".jpg" ) )
			bytes = www.texture.EncodeToJPG();
		else
			bytes = www.texture.EncodeToPNG();

		// The 4x4 size is only a starting value, because LoadImage replaces it with the image's
		// own dimensions.
		imageTexture = new Texture2D( 4, 4 );
		imageTexture.LoadImage( bytes );
		GameEngineTextureScale.Bilinear( imageTexture, 1024, 1024 );

		if ( filename.Contains( ".jpg" ) )
			bytes = imageTexture.EncodeToJPG();
		else
			bytes = imageTexture.EncodeToPNG();
			
		File.WriteAllBytes( filepath, bytes );
		Debug.Log( "GameEngineNewsfeed: Saving downloaded image " + filename + " to " + filepath );

		return imageTexture;
	}

	/// <summary>
	/// Coroutine started by name from OnAppConfigDownloaded. On success it stores the texture on
	/// the feed, clears the flag and calls OnShowNewsfeed again so the popup can appear once its
	/// image is ready. On failure it clears the flag and reports the error text to analytics.
	/// </summary>
	IEnumerator DownloadLandscapeNewsfeedImage( GameEngineNewsfeedFeed feed )
	{
		Debug.Log( "GameEngineNewsfeed: Downloading landscape newsfeed image " + feed.imageUrlLandscape );
		WWW www = new WWW( feed.imageUrlLandscape );
		yield return www;

		// WWW reports failure through a non-empty error string, not an exception.
		if ( string.IsNullOrEmpty( www.error ) )
		{
			feed.imageTextureLandscape = DownloadNewsfeedImage( www, feed.imageLocalFileNameLandscape, feed.imageLocalFilePathLandscape );
			this.imageIsDownloadingLandscape = false;
			if ( feed.imageTextureLandscape != null )
				OnShowNewsfeed();
			else
				GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:ImageFetchFailed:Unknown Error" );
		}
		else
		{
			this.imageIsDownloadingLandscape = false;
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:ImageFetchFailed:" + www.error );
			Debug.Log( "GameEngineNewsfeed: Failed to download landscape image " + www.error );
		}
	}

	/// <summary>
	/// Same flow as the landscape download, using the portrait URL, file, texture field and flag.
	/// </summary>
	IEnumerator DownloadPortraitNewsfeedImage( GameEngineNewsfeedFeed feed )
	{
		Debug.Log( "GameEngineNewsfeed: Downloading portrait newsfeed image " + feed.imageUrlPortrait );
		WWW www = new WWW( feed.imageUrlPortrait );
		yield return www;

		if ( string.IsNullOrEmpty( www.error ) )
		{
			feed.imageTexturePortrait = DownloadNewsfeedImage( www, feed.imageLocalFileNamePortrait, feed.imageLocalFilePathPortrait );
			this.imageIsDownloadingPortrait = false;
			if ( feed.imageTexturePortrait != null )
				OnShowNewsfeed();
			else
				GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:ImageFetchFailed:Unknown Error" );
		}
		else
		{
			this.imageIsDownloadingPortrait = false;
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:ImageFetchFailed:" + www.error );
			Debug.Log( "GameEngineNewsfeed: Failed to download portrait image " + www.error );
		}
	}

	void OnAppConfigDownloaded()
	{
		if ( GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig == null )
			return;
			
		// The list is replaced on every config download, so a missing or disabled Newsfeed section
		// leaves it empty and nothing is shown.
		this.feeds = new ArrayList();

		GameEnginePropertyList newsfeedConfig = (GameEnginePropertyList)GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath( "Newsfeed" );
		if ( newsfeedConfig != null && newsfeedConfig.getBool( "Enabled" ) )
		{
			// The current values serve as defaults, so a missing key keeps whatever was set
			// before.
			this.showLocations = newsfeedConfig.getString( "ShowLocations", this.showLocations );
			this.hideLocations = newsfeedConfig.getString( "HideLocations", this.hideLocations );
			this.showEverySeconds = newsfeedConfig.getInt( "ShowEverySeconds", this.showEverySeconds );

			GameEnginePropertyList pacingConfig = (GameEnginePropertyList)GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.GetValueForPath( "Newsfeed/Pacing" );
			if ( pacingConfig != null )
				this.pacingFirstInterstitialAfterMinutes = pacingConfig.getInt( "FirstNewsfeedAfterMinutes" );

			ArrayList feedsPropertyList = newsfeedConfig.GetValueForPath( "Feeds" ) as ArrayList;
			// Entries that are disabled or have no Link are skipped and never added to the list.
			foreach ( GameEnginePropertyList feedPropertyList in feedsPropertyList )
			{
				if ( !feedPropertyList.getBool( "Enabled" ) )
					continue;
					
				GameEngineNewsfeedFeed feed = new GameEngineNewsfeedFeed();

				feed.isEnabled = true;
				feed.name = feedPropertyList.getString( "Name", "Unknown" );

				feed.linkUrl = feedPropertyList.getString( "Link" );
				if ( feed.linkUrl == null )
					continue;

				feed.linkAnalyticsUrl = feedPropertyList.getString( "LinkAnalytics" );
				
				feed.imageLocalFileNameLandscape = feedPropertyList.getString( "ImageLocalFileNameLandscape" );
				feed.imageLocalFileNamePortrait = feedPropertyList.getString( "ImageLocalFileNamePortrait" );
				if ( feed.imageLocalFileNameLandscape != null )
				{
					// Images are cached under persistentDataPath/Newsfeed using the configured
					// file name; CreateDirectory does nothing if the folder already exists.
					string newsfeedPath = Path.Combine( Application.persistentDataPath, "Newsfeed" );
					Directory.CreateDirectory( newsfeedPath );
					newsfeedPath = Path.Combine( newsfeedPath, feed.imageLocalFileNameLandscape );
					feed.imageLocalFilePathLandscape = newsfeedPath;
				}
				else
				{
					feed.imageLocalFilePathLandscape = null;
				}
				if ( feed.imageLocalFileNamePortrait != null )
				{
					string newsfeedPath = Path.Combine( Application.persistentDataPath, "Newsfeed" );
					Directory.CreateDirectory( newsfeedPath );
					newsfeedPath = Path.Combine( newsfeedPath, feed.imageLocalFileNamePortrait );
					feed.imageLocalFilePathPortrait = newsfeedPath;
				}
				else
				{
					feed.imageLocalFilePathPortrait = null;
				}
				
				feed.imageUrlLandscape = feedPropertyList.getString( "ImageURLLandscape" );
				feed.imageUrlPortrait = feedPropertyList.getString( "ImageURLPortrait" );
				
				// The feed is added before its images load, so it becomes showable as soon as the
				// texture for the current orientation is present.
				this.feeds.Add( feed );

				if ( !string.IsNullOrEmpty( feed.imageLocalFilePathLandscape ) )
				{
					// If a file with this name already exists, it is loaded instead of being
					// downloaded, so a changed image needs a new file name.
					if ( File.Exists( feed.imageLocalFilePathLandscape ) )
					{
						Debug.Log( "GameEngineNewsfeed: Loading cached landscape image from " + feed.imageLocalFilePathLandscape );
						byte[] imageBytes = File.ReadAllBytes( feed.imageLocalFilePathLandscape );
						feed.imageTextureLandscape = new Texture2D( 4, 4 );
						feed.imageTextureLandscape.LoadImage( imageBytes );
					}
					else
					{
						this.imageIsDownloadingLandscape = true;
						// Starting by method name passes feed as the coroutine's single argument.
						StartCoroutine( "DownloadLandscapeNewsfeedImage", feed );
					}
				}

				if ( !string.IsNullOrEmpty( feed.imageLocalFilePathPortrait ) )
				{
					if ( File.Exists( feed.imageLocalFilePathPortrait ) )
					{
						Debug.Log( "GameEngineNewsfeed: Loading cached portrait image from " + feed.imageLocalFilePathPortrait );
						byte[] imageBytes = File.ReadAllBytes( feed.imageLocalFilePathPortrait );
						feed.imageTexturePortrait = new Texture2D( 4, 4 );
						feed.imageTexturePortrait.LoadImage( imageBytes );
					}
					else
					{
						this.imageIsDownloadingPortrait = true;
						StartCoroutine( "DownloadPortraitNewsfeedImage", feed );
					}
				}
			}
		}

		// Runs even when the newsfeed is disabled; with an empty list OnShowNewsfeed returns at
		// once.
		OnShowNewsfeed();
	}

	/// <summary>
	/// Awake runs during Instantiate and Start runs later, so the feed assigned here is set before
	/// the menu's Start reads it.
	/// </summary>
	void ShowNewsfeed( GameEngineNewsfeedFeed feed )
	{
		this.isShowing = true;
		
		GameObject gameEngineNewsFeedMenuObject = Instantiate( this.gameEngineNewsFeedMenuPrefab );
		this.gameEngineNewsFeedMenu = gameEngineNewsFeedMenuObject.GetComponent<GameEngineNewsfeedMenu>();
		gameEngineNewsFeedMenu.feed = feed;
	}

	public void SetNextShowDate()
	{
		// Example: with the default 3600 seconds, closing at time T blocks the popup until T plus
		// one hour. The date is saved immediately so the gap holds across restarts.
		this.nextShowDate = DateTime.Now.AddSeconds( this.showEverySeconds );
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setDate( "NewsfeedNextShownDate", this.nextShowDate );
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
	}

	public void OnCloseNewsfeed()
	{
		this.SetNextShowDate();
		this.isShowing = false;
	}

	/// <summary>
	/// Example: with 30 minutes and an install 10 minutes ago, the threshold is 20 minutes ahead,
	/// so Compare is positive and the popup is held back.
	/// </summary>
	public bool ShouldPace()
	{
		if ( pacingFirstInterstitialAfterMinutes > 0 )
		{
			DateTime pacingThreshold = GameEngineSingleton<GameEngineStorage>.Instance.installDate.AddMinutes( pacingFirstInterstitialAfterMinutes );
			if ( DateTime.Compare( pacingThreshold, DateTime.Now ) > 0 )
				return true;
		}	

		return false;
	}

	/// <summary>
	/// Runs its checks in order and returns at the first one that fails; only the first feed in the
	/// list is considered.
	/// </summary>
	public void OnShowNewsfeed( string location = null )
	{
		// A null argument falls back to the engine's current location, and with no location at all
		// nothing is shown.
		if ( location == null )
			location = GameEngineSingleton<GameEngine>.Instance.location;
		
		if ( location == null )
			return;

		if ( this.isShowing )
			return;
			
		if ( this.feeds == null || this.feeds.Count == 0 )
			return;
		
		GameEngineNewsfeedFeed feed = this.feeds[ 0 ] as GameEngineNewsfeedFeed;

		if ( !feed.isEnabled )
			return;
			
		// An Unknown orientation is reported and skipped, since neither image can be chosen for
		// it.
		ScreenOrientation orientation = Screen.orientation;
		if ( orientation == ScreenOrientation.Unknown )
		{
			GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:WrongOrientation" );
			return;
		}
		
		if ( orientation == ScreenOrientation.PortraitUpsideDown || Screen.orientation == ScreenOrientation.Portrait )
		{
			if ( feed.imageTexturePortrait == null )
			{
				Debug.Log( "GameEngineNewsfeed: No newsfeed image for portrait orientation" );
				// Reported only when no download is pending, because a pending download calls this
				// method again when it finishes.
				if ( !this.imageIsDownloadingPortrait )
					GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:WrongOrientation" );
				return;
			}
		}
		
		if ( orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.Landscape )
		{
			if ( feed.imageTextureLandscape == null )
			{
				Debug.Log( "GameEngineNewsfeed: No newsfeed image for landscape orientation" );
				if ( !this.imageIsDownloadingLandscape )
					GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Error:WrongOrientation" );
				return;
			}
		}

		// Pacing is checked after the image checks, so missing-image errors are still reported
		// during the pacing period.
		if ( this.ShouldPace() )
			return;

		// A DateTime.MinValue from a first run always passes this check.
		if ( DateTime.Now > this.nextShowDate )
		{
			// The hide list wins: the current location or All in hideLocations blocks the popup
			// even if showLocations names it. Otherwise the location or All must appear in
			// showLocations.
			if ( !GameEngineMisc.CommaSeparatedStringMatches( this.hideLocations, location ) && !GameEngineMisc.CommaSeparatedStringMatches( this.hideLocations, "All" ) )
			{
				if ( GameEngineMisc.CommaSeparatedStringMatches( this.showLocations, location ) || GameEngineMisc.CommaSeparatedStringMatches( this.showLocations, "All" ) )
					ShowNewsfeed( feed );
			}
		}
	}
}
