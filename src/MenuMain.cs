/*
 * Drives the title screen's startup sequence. Opening the menu checks a patched minimum version,
 * then logs in while a spinner shows login status. A successful login leads through an optional
 * update prompt and an optional privacy policy to showing the main buttons. A failed login offers
 * retry or offline play. OnMenuOpen subscribes to the static login events and OnMenuOpened to the
 * instance status callback. RemoveDelegates must run before the menu goes away, so no handler
 * fires on a closed menu. The play, tutorial, settings, more-games, autoplay and quit buttons
 * route into other menus or dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using PlayFab;

public class MenuMain : Menu
{
	public Dialog prefabDialog;
	public Dialog prefabDialogScroll;
	public GameEngineMoreGamesMenu menuMoreGames;
	public MenuGameMode menuGameMode;
	public Background background;
	/// <summary>
	/// Candidate menus to jump back to after a game; each is matched by GameObject name against the
	/// profile's returnToMenuAfterGame.
	/// </summary>
	public Menu[] backToMenus;
	public Button buttonPlay;
    public Button buttonAutoPlay;
	public Button buttonMoreGames;
    public Button buttonSettings;
	public Button buttonTutorial;
    public bool quitDialogOpen = false;

	public bool loginAfterDisconnect = false;

	public Text labelVersion;

	/// <summary>
	/// Every toggleable main-menu button; UpdateButtons(false) hides all of them at once.
	/// </summary>
	public Button[] buttons;

	public Animator animator;
	/// <summary>
	/// Reward item whose unlocked state decides whether the full button set or only the tutorial
	/// button is offered.
	/// </summary>
	public GameEngineItemDefinition rewardPlayedTutorial;
	bool firstShow = true;

	public RectTransform panelPrivacyPolicyHint;

	/// <summary>
	/// The engine and patch singletons are initialized before base.Awake runs, then music starts at
	/// full volume on an unblurred main-menu background.
	/// </summary>
	public override void Awake ()
	{
		GameEngineSingleton<GameEngine>.Initialize ();
		GameEngineSingleton<GameEnginePatch>.Initialize ();
		base.Awake ();

		GameEngineSingleton<GameEngineAudio>.Instance.PlayBackgroundMusic ();
		GameEngineSingleton<GameEngineAudio>.Instance.audioSourceBackground.volume = 1f;

		background.ShowBlurred (false);
		background.ShowMainMenu (true);

		panelPrivacyPolicyHint.gameObject.SetActive (false);
	}

	/// <summary>
	/// With show false, every entry in buttons is hidden. With show true, nothing is hidden first,
	/// so it relies on the earlier hide in OnMenuOpening. Once the tutorial reward is unlocked (or
	/// cached offline), Play and Settings appear, plus Autoplay when allowed and More Games when
	/// supported and not on Android TV; otherwise only Tutorial appears.
	/// </summary>
	public void UpdateButtons(bool show)
	{
		if (!show) {
			foreach (Button button in buttons) {
				button.gameObject.SetActive (false);
			}
		} else if(rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked){

			if (GameEngine.buildConfiguration.moreGamesSupported && !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV()) {
				buttonMoreGames.gameObject.SetActive (true);
			}

            if(GameEngineSingleton<Autoplay>.Instance.canAutoplayBeEnabled)
            {
                buttonAutoPlay.gameObject.SetActive(true);
            }


            buttonPlay.gameObject.SetActive (true);
            buttonSettings.gameObject.SetActive (true);
        }
		else
		{			
			buttonTutorial.gameObject.SetActive (true);
		}
	}

	public override void OnMenuOpening ()
	{
        ActivityTicker.InializeActivityTicker();
        UpdateButtons(false);
		background.ShowInlay (true);

		base.OnMenuOpening ();
		background.ShowMainMenu (true);
				
		GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
		// When a game recorded a menu to return to, the matching entry in backToMenus is shown
		// directly and this menu deactivates itself. The name is cleared whether or not a match is
		// found, so the redirect happens once.
		if (gameProfile.returnToMenuAfterGame != string.Empty) {
			
			foreach (Menu menu in backToMenus) {
				if (menu.name == gameProfile.returnToMenuAfterGame) {
					// The offerwall is only unpaused for a logged-in user, mirroring OnVersionOk
					// and OnPlayerReady.
					if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn ()) {
						GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;
					}
					gameProfile.returnToMenuAfterGame = null;
					background.ShowMainMenu (false);
					menuManager.ShowMenu (menu, true);
					gameObject.SetActive (false);
					return;
				}
			}
			gameProfile.returnToMenuAfterGame = null;

		}
	}

    public override void Update()
    {
        base.Update();       
    }


    public override void OnMenuClosed ()
	{
		base.OnMenuClosed ();

		background.ShowBlurred (false);
		background.ShowInlay (false);
	}

	public override void OnMenuOpen ()
	{
        
        base.OnMenuOpen ();
		// Static login events are subscribed here and removed in RemoveDelegates; subscribing
		// again without removing would call the handlers twice.
		labelVersion.text = "Version " + GameEngine.buildConfiguration.gameVersion;

		PlayerAccount.onPlayerLoginWithResult += OnPlayerLoginWithResult;
		PlayerAccount.onReLoginRequired += OnReLoginRequired;
	}


	public void OnPlayerLoginWithResult (GameEnginePlayerAccountLoginResult result)
	{
        // An error is treated as failure even if the account reports a login, and a missing login
        // is a failure even without an error.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || result.error != null)
        {
            OnConnectionFailed(result, null);
        }
        else
        {
            OnConnectionSuccess();
        }
    }

    /// <summary>
    /// Sends exactly one analytics event for an invalid-version result and stops there. Otherwise
    /// it sends one event for the result's error, choosing Banned, the PlayFab error code, the
    /// error message or Unknown in that order, plus a second event for the disconnect cause if one
    /// is given.
    /// </summary>
    public void LogLoginError(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause)
    {
        if (result != null && result.IsInvalidVersion())
        {
            GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:RequiredVersion_" + GameEngineSingleton<PlayerAccount>.Instance.requiredGameVersion);
            return;
        }
        
        if(result != null || cause.HasValue)
        {            

            if (result != null && result.error != null)
            {
                if(result.error.playFabError != null && result.error.playFabError.Error == PlayFabErrorCode.AccountBanned)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:Banned");
                }
                else if (result.error.playFabError != null)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + result.error.playFabError.Error);
                }
                else if(result.error.errorMessage != null)
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + result.error.errorMessage);
                }
                else
                {
                    GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:Unknown");
                }
            }

            if (cause.HasValue)
            {
                // ToString on the nullable enum yields the enum member's name, for example
                // "Login:Failed:" followed by the cause's name.
                GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Login:Failed:" + cause.ToString());
            }

        }
    }

    public void OnConnectionFailed(GameEnginePlayerAccountLoginResult result, DisconnectCause? cause)
	{
        LogLoginError(result, cause);

		HideSpinner ();
		
		// An outdated version gets the blocking update dialog instead of the retry/offline choice.
		if(result != null && result.IsInvalidVersion())
        {
            ShowInvalidVersion(GameEngineSingleton<PlayerAccount>.Instance.requiredGameVersion);
            return;
        }

		Dialog dialog = Instantiate<GameObject> (prefabDialog.gameObject).GetComponent<Dialog> ();
		dialog.labelHeader.text = "NO INTERNET CONNECTION";
		dialog.labelButtonLeft.text = "PLAY OFFLINE";
		dialog.labelButtonRight.text = "TRY AGAIN";
		dialog.labelTitle.text = "Your internet connection is slower than usual or not working.";


        // Technical details are appended to the generic text: the error message in red and the
        // disconnect cause in yellow.
        if (result != null || cause.HasValue)
        {
            if (result != null && result.error != null)
            {
                dialog.labelTitle.text +=  "\n<color=red>" + result.error.errorMessage + "</color>";
            }

            if (cause.HasValue)
            {
                dialog.labelTitle.text += "\n<color=yellow>" + cause.ToString() + "</color>";
            }
        }

		dialog.labelText.text = string.Empty;
		dialog.onRightButton = OnLoginTryAgain;
		dialog.onLeftButton = OnPlayOffline;
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		// Closing the dialog counts as the right button, so dismissing it retries the login.
		dialog.onCloseIsRight = true;

        // A banned account reuses the same buttons and handlers, but the header and body text are
        // replaced entirely.
        if(result != null && result.error != null && result.error.playFabError != null && result.error.playFabError.Error == PlayFabErrorCode.AccountBanned)
        {
            dialog.labelHeader.text = "YOUR ACCOUNT HAS BEEN BANNED";
            dialog.labelButtonLeft.text = "PLAY OFFLINE";
            dialog.labelButtonRight.text = "TRY AGAIN";
            dialog.labelTitle.text = "You have been <color=red>suspected for cheating and are TEMPORARLY banned.</color> If you think this happend by accident please contact us at <color=teal>support@zendator.example</color>";
        }

		menuManager.PushMenu (dialog);
        

        // Under autoplay the retry button is clicked automatically after a random 2 to 4 second
        // delay, so unattended runs keep retrying.
        if (GameEngineSingleton < Autoplay>.Instance.isAutoplayActive)
        {
            dialog.Invoke("OnRightButtonClicked", Random.Range(2f, 4f));
        }

        GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = true;        
    }

    /// <summary>
    /// Each autoplay update tries to enable autoplay; OnAutoPlayClicked starts play only if
    /// enabling succeeds.
    /// </summary>
    public override void UpdateAutoplay()
    {
        base.UpdateAutoplay();

        OnAutoPlayClicked();
    }

    public void OnConnectionSuccess()
	{
		HideSpinner ();
		

		string recommendedGameVersion = GameEngineSingleton<PlayerAccount>.Instance.recommendedGameVersion;

		// System.Version compares components numerically, so a current "1.2" against a recommended
		// "1.10" gives -1 and shows the optional update dialog. Both strings must parse as
		// versions or the constructor throws.
		System.Version version = new System.Version(recommendedGameVersion);

		System.Version currentVersion = new System.Version(GameEngine.buildConfiguration.gameVersion);
	
		if (currentVersion.CompareTo(version) == -1) {
			Dialog dialog = Instantiate<GameObject> (prefabDialog.gameObject).GetComponent<Dialog> ();
			dialog.labelHeader.text = "NEW VERSION AVAILABLE";
			dialog.labelButtonRight.text = "UPDATE";
			dialog.labelButtonLeft.text = "SKIP";
            
			dialog.labelTitle.text = "Please download the newest version '" + recommendedGameVersion + "' from the store.";
            
            dialog.labelText.text = string.Empty;
			dialog.onRightButton = OnDownloadNewVersion;
			dialog.onLeftButton = OnVersionOk;
			dialog.initialSelectedGameObject = dialog.panelButtonRight;
			// UPDATE keeps the dialog open so the player can still choose SKIP, which continues
			// via OnVersionOk.
			dialog.dontCloseOnRightClick = true;

			menuManager.PushMenu (dialog);
		} else {
			OnVersionOk (null);
		}

		
	}

	/// <summary>
	/// For a logged-in user, this shows the policy hint panel per title data (never on Android TV).
	/// It opens the full policy only when title data requires it and this policy version has not
	/// been accepted. Offline or logged-out players skip straight to OnPlayerReady.
	/// </summary>
	public void OnVersionOk(Dialog dialog)
	{
		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn ()) {
			GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;

			if (GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV ()) {
				panelPrivacyPolicyHint.gameObject.SetActive (false);
			} else {
				panelPrivacyPolicyHint.gameObject.SetActive (GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.ShowHint);
			}
			if (GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Show
				&& !GameEngineSingleton<GameEngineStorage>.Instance.plist.getBool ("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version, false)) {
				ShowPolicy ();
				return;
			}
		}


		OnPlayerReady();
	}

	public void ShowPolicy()
	{
		Dialog dialog = Instantiate<GameObject> (prefabDialogScroll.gameObject).GetComponent<Dialog> ();
		dialog.labelHeader.text = "PRIVACY POLICY";
		dialog.labelButtonRight.text = "ACCEPT";
		// When acceptance is mandatory there are three buttons, and refusing leads to
		// OnDontAccept. Otherwise the left button only opens the policy page and, with
		// dontCloseOnLeftClick, leaves the dialog up.
		if (GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.MustAccept) {
			dialog.labelButtonLeft.text = "DON'T ACCEPT";
			dialog.labelButtonMiddle.text = "LEARN MORE";
			dialog.onMiddleButton = dialog_ => {
				Application.OpenURL("http://www.zendator.example/privacy-policy");
			};
			dialog.onLeftButton = OnDontAccept;
			dialog.dontCloseOnMiddleClick = true;
		} else {
			dialog.labelButtonLeft.text = "LEARN MORE";
			dialog.onLeftButton = dialog_ => {
				Application.OpenURL("http://www.zendator.example/privacy-policy");
			};
			dialog.dontCloseOnLeftClick = true;
		}
		dialog.labelTitle.text = GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Text;
		dialog.labelText.text = string.Empty;
		// ACCEPT passes the dialog to OnPlayerReady, and that non-null argument is what records
		// acceptance.
		dialog.onRightButton = OnPlayerReady;
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		dialog.onCloseIsRight = true;

		// The scroll view is reset to the top once the dialog has opened; in Unity a vertical
		// normalized position of 1 is the top.
		menuManager.PushMenu (dialog, onMenuOpened: () => {
			dialog.scrollRect.verticalNormalizedPosition = 1.0f;
		});
	}

	/// <summary>
	/// After refusal, OK reopens the policy, so a mandatory policy loops until it is accepted.
	/// </summary>
	public void OnDontAccept(Dialog dialog_ = null)
	{
		Dialog dialog = Instantiate<GameObject> (prefabDialogScroll.gameObject).GetComponent<Dialog> ();
		dialog.labelHeader.text = "PRIVACY POLICY";
		dialog.labelButtonRight.text = "OK";
		dialog.labelTitle.text = "You must accept the privacy policy in order to play " + GameEngine.buildConfiguration.appName;
		dialog.onRightButton = dialog__ => {
			ShowPolicy();
		};
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		dialog.onCloseIsRight = true;

		menuManager.PushMenu (dialog);
	}


	/// <summary>
	/// A non-null dialog means the policy was accepted, and acceptance of the current version is
	/// persisted. Push notification registration and the button reveal happen on every path that
	/// reaches this point.
	/// </summary>
	public void OnPlayerReady(Dialog dialog = null)
	{		
		if (dialog != null) {
			GameEngineSingleton<GameEngineStorage>.Instance.plist.setBool ("PolicyAccepted_Version" + GameEngineSingleton<PlayerAccount>.Instance.titleData.PrivacyPolicy.Version, true);
		}

		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn ()) {
			GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = false;
		}

		// Notifications are enabled only after the tutorial has been played; the reward comes from
		// the MenuManager, not this menu's field.
		if (((MenuManager)GameEngineMenuManager.menuManager).rewardPlayedTutorial.unlockedOrOfflineCacheUnlocked) {
			notificationsEnabled = true;
		}

		GameEngineSingleton<GameEnginePushNotification>.Instance.RegisterPushNotifications ();
		UpdateButtons (true);

        animator.Play ("ShowButtons");
	}
		
	/// <summary>
	/// Pauses the offerwall and notifications while login is pending. Results arrive through the
	/// subscribed handlers, and status updates go to OnLoginStatusCallback.
	/// </summary>
	public void TryLogin()
	{
		GameEngineSingleton<GameEngineAds>.Instance.pauseOfferwall = true;
		ShowSpinner("CONNECTING...");
		notificationsEnabled = false;
		GameEngineSingleton<PlayerAccount>.Instance.Login();

	}

	public void OnLoginTryAgain(Dialog dialog)
	{
		TryLogin ();
	}

	/// <summary>
	/// The session is invalidated and its invalid flag cleared before continuing. OnVersionOk then
	/// skips the policy checks unless the account still reports a login.
	/// </summary>
	public void OnPlayOffline(Dialog dialog)
	{
		GameEngineSingleton<PlayerAccount>.Instance.InvalidateSession ();
		GameEngineSingleton<PlayerAccount>.Instance.invalidSession = false;
		OnVersionOk (null);
	}

	public void ShowInvalidVersion(string requiredVersion)
    {
		Dialog dialog = Instantiate<GameObject> (prefabDialog.gameObject).GetComponent<Dialog> ();
		dialog.labelHeader.text = "NEW VERSION AVAILABLE";
		dialog.labelButtonRight.text = "UPDATE";
		dialog.labelTitle.text = "Please download the newest version '" + requiredVersion + "' from the store.";
        dialog.labelText.text = string.Empty;
		dialog.onRightButton = OnDownloadNewVersion;			
		
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		// No button closes this dialog and there is no alternative button, so an outdated build
		// cannot proceed past it.
		dialog.dontCloseOnButtonClick = true;
		menuManager.PushMenu (dialog);
	}

	public override void OnMenuOpened ()
	{
		base.OnMenuOpened ();
		GameEngineSingleton<PlayerAccount>.Instance.onLoginStatusCallback += OnLoginStatusCallback;

		// With no patched minimum for this platform, the default is the build's own version; they
		// compare equal and login proceeds.
		System.Version requiredVersion = new System.Version (GameEngineSingleton<GameEnginePatch>.Instance.plist.getString ("Global/LatestVersion_" + GameEngineSingleton<GameEngineDevice>.Instance.platformReadableName, GameEngine.buildConfiguration.gameVersion));

		System.Version currentVersion = new System.Version (GameEngine.buildConfiguration.gameVersion);

		if (currentVersion.CompareTo (requiredVersion) == -1) {
			ShowInvalidVersion(requiredVersion.ToString());
		} else {
			TryLogin ();
		}
	}

    public void RemoveDelegates()
    {
        GameEngineSingleton<PlayerAccount>.Instance.onLoginStatusCallback -= OnLoginStatusCallback;
        PlayerAccount.onPlayerLoginWithResult -= OnPlayerLoginWithResult;
        PlayerAccount.onReLoginRequired -= OnReLoginRequired;
    }

	/// <summary>
	/// Blurs the background and drops all login subscriptions as the menu closes.
	/// </summary>
	public override void OnMenuClosing ()
	{
		base.OnMenuClosing ();

		background.ShowBlurred (true);

        RemoveDelegates();		
	}

	public void OnLoginStatusCallback(string status)
	{
		ShowSpinner (status + "...");
	}

	public void OnDownloadNewVersion(Dialog dialog)
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
		string url = GameEngine.buildConfiguration.appStoreURL;
		if (url == null || url == string.Empty) {
			return;
		}

		if (Application.isEditor && url.Contains ("market://")) {
			url = url.Replace ("market://", "https://play.google.com/store/apps/");
		}

		Application.OpenURL (GameEngineSingleton<GameEngine>.Instance.MakeAffiliateLink (url));
	}

	public void OnMoreGamesClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		menuManager.PushMenu (menuMoreGames);
	}

	public void OnSettingsClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
        menuManager.ShowMenu(menuManager.menuOptions);
    }

	public void OnPlayClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		menuManager.ShowMenu (menuGameMode, true);
	}

	public void OnTutorialClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
        // Delegates are removed here because starting the tutorial leaves this menu without going
        // through OnMenuClosing.
        RemoveDelegates();
        ((MenuManager)GameEngineMenuManager.menuManager).StartTutorial ("MenuGameMode");
	}

	public void OnBackClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    }

	public void OnAskQuit()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click (false);
		Dialog dialog = Instantiate<GameObject> (prefabDialog.gameObject).GetComponent<Dialog> ();
		dialog.labelTitle.text = "Exit " + GameEngine.buildConfiguration.appName + "?";
		dialog.labelText.text = "Are you sure you want to close " + GameEngine.buildConfiguration.appName + "?";
		dialog.labelButtonLeft.text = "QUIT";
		dialog.onLeftButton = OnQuit;
		dialog.labelButtonRight.text = "ABORT";
		dialog.onRightButton = OnQuitCancel;
		dialog.initialSelectedGameObject = dialog.panelButtonRight;
		// Stays true until QUIT or ABORT is chosen.
		quitDialogOpen = true;
        
        
        menuManager.PushMenu (dialog);
	}

	public void OnQuit(Dialog dialog)
	{
		quitDialogOpen = false;
		Application.Quit ();
	}

	public void OnQuitCancel(Dialog dialog)
	{
		quitDialogOpen = false;
	}

	public void OnAutoPlayClicked()
	{
      

        if (GameEngineSingleton<Autoplay>.Instance.EnableAutoplay())
        {
            OnPlayClicked();
        }
    }

	public void OnReLoginRequired()
	{
		// Re-login runs only while this menu is open, on top of the stack and the account still
		// reports a login.
		if (IsOpen && menuManager.CurrentMenu == this && GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
            notificationsEnabled = false;
            TryLogin ();
		}
	}

    public void OnPrivacyPolicyClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        Application.OpenURL("http://www.zendator.example/privacy-policy");
    }
}
