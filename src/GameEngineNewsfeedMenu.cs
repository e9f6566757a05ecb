using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineNewsfeedMenu : MonoBehaviour
{
	AudioSource audioSource;
	public Image                newsFeedImage;
	public GameEngineNewsfeedFeed feed;

	public CanvasGroup          canvasGroupCloseButtonLeftLandscape;
	public Button               buttonCloseButtonLeftLandscape;
	public CanvasGroup          canvasGroupCloseButtonRightLandscape;
	public Button               buttonCloseButtonRightLandscape;
	public CanvasGroup          canvasGroupCloseButtonLeftPortrait;
	public Button               buttonCloseButtonLeftPortrait;
	public CanvasGroup          canvasGroupCloseButtonRightPortrait;
	public Button               buttonCloseButtonRightPortrait;
	public CanvasGroup          canvasGroupCloseButton;
	public Button               buttonCloseButton;
	public float                time = 0f;
	public float                timeCloseButtonDelay = 2f;
	public float                timeCloseButtonFadeIn = 1f;

	public void Awake()
	{
		GameEngineSingleton<GameEngineInput>.Instance.SendNavigationEvents( false );

		this.canvasGroupCloseButton.alpha = 0;
		this.time = 0;

		float closeButtonPosition = UnityEngine.Random.value;

		if ( GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig != null )
		{
			timeCloseButtonDelay = GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.getFloat( "Newsfeed/CloseButtonDelay", timeCloseButtonDelay * 1000 ) / 1000;
			timeCloseButtonFadeIn = GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.getFloat( "Newsfeed/CloseButtonFade", timeCloseButtonFadeIn * 1000 ) / 1000;
			string closeButtonPositionText = GameEngineSingleton<GameEngineAppConfig>.Instance.appConfig.getString( "Newsfeed/CloseButtonPosition" );
			if ( !String.IsNullOrEmpty( closeButtonPositionText ) )
			{
				if ( closeButtonPositionText.Equals( "Left", System.StringComparison.CurrentCultureIgnoreCase ) )
					closeButtonPosition = 0f;
				else if ( closeButtonPositionText.Equals( "Right", System.StringComparison.CurrentCultureIgnoreCase ) )
					closeButtonPosition = 1f;
			}
		}

		ScreenOrientation orientation = Screen.orientation;
		if ( orientation == ScreenOrientation.PortraitUpsideDown || orientation == ScreenOrientation.Portrait )
		{
			if ( closeButtonPosition > 0.5f )
			{
				this.buttonCloseButton = this.buttonCloseButtonRightPortrait;
				this.canvasGroupCloseButton = this.canvasGroupCloseButtonRightPortrait;
			}
			else
			{
				this.buttonCloseButton = this.buttonCloseButtonLeftPortrait;
				this.canvasGroupCloseButton = this.canvasGroupCloseButtonLeftPortrait;
			}
			this.buttonCloseButtonRightLandscape.gameObject.SetActive( false );
			this.canvasGroupCloseButtonRightLandscape.gameObject.SetActive( false );
			this.buttonCloseButtonLeftLandscape.gameObject.SetActive( false );
			this.canvasGroupCloseButtonLeftLandscape.gameObject.SetActive( false );
			this.buttonCloseButtonRightPortrait.gameObject.SetActive( true );
			this.canvasGroupCloseButtonRightPortrait.gameObject.SetActive( true );
			this.buttonCloseButtonLeftPortrait.gameObject.SetActive( true );
			this.canvasGroupCloseButtonLeftPortrait.gameObject.SetActive( true );
			this.buttonCloseButtonRightPortrait.interactable = false;
			this.buttonCloseButtonLeftPortrait.interactable = false;
			this.canvasGroupCloseButtonRightPortrait.alpha = 0;
			this.canvasGroupCloseButtonLeftPortrait.alpha = 0;
		}
		else
		{
			if ( closeButtonPosition > 0.5f )
			{
				this.buttonCloseButton = this.buttonCloseButtonRightLandscape;
				this.canvasGroupCloseButton = this.canvasGroupCloseButtonRightLandscape;
			}
			else
			{
				this.buttonCloseButton = this.buttonCloseButtonLeftLandscape;
				this.canvasGroupCloseButton = this.canvasGroupCloseButtonLeftLandscape;
			}
			this.buttonCloseButtonRightLandscape.gameObject.SetActive( true );
			this.canvasGroupCloseButtonRightLandscape.gameObject.SetActive( true );
			this.buttonCloseButtonLeftLandscape.gameObject.SetActive( true );
			this.canvasGroupCloseButtonLeftLandscape.gameObject.SetActive( true );
			this.buttonCloseButtonRightPortrait.gameObject.SetActive( false );
			this.canvasGroupCloseButtonRightPortrait.gameObject.SetActive( false );
			this.buttonCloseButtonLeftPortrait.gameObject.SetActive( false );
			this.canvasGroupCloseButtonLeftPortrait.gameObject.SetActive( false );
			this.buttonCloseButtonRightLandscape.interactable = false;
			this.buttonCloseButtonLeftLandscape.interactable = false;
			this.canvasGroupCloseButtonRightLandscape.alpha = 0;
			this.canvasGroupCloseButtonLeftLandscape.alpha = 0;
		}
	}

	public void Start()
	{
		audioSource = GetComponent<AudioSource>();
		this.OnScreenPropertiesChanged();
		this.transform.SetAsLastSibling();
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Show:" + this.feed.name  );

		GameEngineSingleton<GameEngineAds>.Instance.ForceHideBanner( true );
		GameEngine.screenPropertiesChanged += this.OnScreenPropertiesChanged;
		GameEngineSingleton<GameEngineAds>.Instance.WillShowInterstitial();

		this.buttonCloseButton.interactable = false;
	}

	public void OnScreenPropertiesChanged()
	{
		ScreenOrientation orientation = Screen.orientation;
		if ( this.feed != null )
		{
			if ( ( orientation == ScreenOrientation.PortraitUpsideDown || orientation == ScreenOrientation.Portrait ) && this.feed.imageTexturePortrait != null )
				this.newsFeedImage.sprite = Sprite.Create( this.feed.imageTexturePortrait, new Rect( 0.0f, 0.0f, this.feed.imageTexturePortrait.width, this.feed.imageTexturePortrait.height ), new Vector2( 0.5f, 0.5f ) );
			else if ( this.feed.imageTextureLandscape != null )
				this.newsFeedImage.sprite = Sprite.Create( this.feed.imageTextureLandscape, new Rect( 0.0f, 0.0f, this.feed.imageTextureLandscape.width, this.feed.imageTextureLandscape.height ), new Vector2( 0.5f, 0.5f ) );
		}
	}

	public void Update()
	{
		this.time += UnityEngine.Time.unscaledDeltaTime;
		if ( this.time > this.timeCloseButtonDelay )
		{
			this.buttonCloseButton.interactable = true;
			this.canvasGroupCloseButton.alpha = 1 - ( this.timeCloseButtonDelay + this.timeCloseButtonFadeIn - this.time ) / this.timeCloseButtonFadeIn;
			if ( this.canvasGroupCloseButton.alpha > 1 )
				this.canvasGroupCloseButton.alpha = 1;
		}

#if UNITY_ANDROID
		GameEngineSingleton<GameEngine>.Instance.UpdateAndroidEscapeButton();
#endif
	}

	private void Close()
	{
		GameEngineSingleton<GameEngineAds>.Instance.WillHideInterstitial();
		GameEngineSingleton<GameEngineNewsfeed>.Instance.OnCloseNewsfeed();
		GameEngineSingleton<GameEngineAds>.Instance.ForceHideBanner( false );
		GameEngine.screenPropertiesChanged -= this.OnScreenPropertiesChanged;
		GameEngineSingleton<GameEngineInput>.Instance.SendNavigationEvents( true );
		Destroy( this.gameObject );
	}

	IEnumerator callOnCloseDelayed()
	{
		float start = Time.realtimeSinceStartup;
		while ( Time.realtimeSinceStartup < start + 0.5f )
		{
			yield return null;
		}

		this.Close();
	}
	
	public void OnCloseClicked()
	{
		audioSource.Play();
		StartCoroutine( callOnCloseDelayed() );
	}
	
	IEnumerator OpenAnalyticsURL( string url )
	{
		WWW www = new WWW( url );
		yield return www;
	}

	public void OnImageClicked()
	{
		audioSource.Play();
		if ( this.feed.linkAnalyticsUrl != null )
			StartCoroutine( OpenAnalyticsURL( this.feed.linkAnalyticsUrl ) );
		GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent( "Newsfeed:Click:" + this.feed.name  );
		Application.OpenURL( GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink( this.feed.linkUrl ) );
	}
}
