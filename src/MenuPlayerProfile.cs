/*
 * Shows the current player's profile and decides which account buttons are visible, based on
 * whether the account is a guest and whether it is already a Facebook account. OnMenuOpen records
 * the account ID, subscribes to the static login and account-info events, asks for fresh account
 * data and draws once. OnMenuClosed removes those handlers. Unlinking logs out behind a spinner,
 * and the later login event hides it. Going back compares the recorded ID with the current one to
 * choose where to return.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPlayerProfile : Menu
{

	public MenuLoginZendator menuLoginZendator;
	public Menu menuGameModeSelect;

	public Text labelSubTitle;
	public Button buttonLinkToFacebook;
	public Button buttonLinkZendatorID;
	public Button buttonUnlinkZendatorID;

	/// <summary>
	/// Account ID captured when the menu opens; OnBackClicked compares the current ID against it.
	/// </summary>
	public string lastLoggedInUserID;

	//Edit Profile
	public PanelProfile panelProfile;

	#region Initialize/Uninitialize

	public override void Awake ()
	{
		base.Awake();
	}

	public override void OnMenuOpen ()
	{
		base.OnMenuOpen();

        lastLoggedInUserID = GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.userProfile.userPlayerAccountID;

		// These are static events, so they keep a reference to this menu until OnMenuClosed
		// removes both handlers.
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin += OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated += UpdateProfile;

        // UpdateProfile below draws the cached data right away; if fresh data raises
        // onAccountInfoUpdated, UpdateProfile runs again.
        GameEngineSingleton<PlayerAccount>.Instance.UpdateAccountData();

		UpdateProfile();
	}

	public override void OnMenuClosed ()
	{
		GameEnginePlayerAccount<PlayerAccount>.onPlayerLogin -= OnPlayerLogin;
		GameEnginePlayerAccount<PlayerAccount>.onAccountInfoUpdated -= UpdateProfile;

		base.OnMenuClosed();
	}
#endregion

    public void OnBackClicked()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// A different account ID, for example after unlinking and logging in again, sends the
		// player to menuGameModeSelect instead of back.
		if (lastLoggedInUserID != GameEngineSingleton<GameEnginePlayerAccountPlayFab>.Instance.userProfile.userPlayerAccountID)
            menuManager.ShowMenu(menuGameModeSelect);
        else
            menuManager.BackMenu();
    }

	public void OnHomeClicked()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		menuManager.ShowMenu(menuManager.menuGameMode);
	}

	public void OnPlayerLogin()
	{
		// Hides the spinner shown by OnUnlinkZendatorID, whose LogOut success callback does not hide
		// it.
		HideSpinner();

		UpdateProfile();
	}

	/// <summary>
	/// Guests see only the link button. Other accounts see the unlink button, plus the Facebook
	/// link button only when the SDK is supported and the profile is not already a Facebook
	/// account.
	/// </summary>
	public void UpdateProfile ()
	{
        panelProfile.ShowProfile(GameEngineSingleton<PlayerAccount>.Instance.userProfile);

        if (GameEngineSingleton<PlayerAccount>.Instance.IsGuest())
		{     
			buttonLinkToFacebook.gameObject.SetActive(false);
			buttonLinkZendatorID.gameObject.SetActive(true);
			buttonUnlinkZendatorID.gameObject.SetActive(false);

			labelSubTitle.text = "LOGIN TO SAVE/RESTORE YOUR PROGRESS AND USE A PLAYER NAME AND AVATAR";	
		}
		else
		{			
			buttonLinkZendatorID.gameObject.SetActive(false);
			buttonUnlinkZendatorID.gameObject.SetActive(true);

			labelSubTitle.text = string.Empty;

			if (!GameEngine.buildConfiguration.isFacebookSDKSupported)
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}			
            else if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else
			{
				buttonLinkToFacebook.gameObject.SetActive(true);
			}
		}

        // Pending purchases are processed on every refresh, which includes each login and each
        // account-info update.
        GameEngineSingleton<GameEngineInAppPurchase>.Instance.ProcessPendingPurchases();
	}

    public void OnLinkZendatorID()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		menuManager.PushMenu(menuLoginZendator);
    }

    public void OnUnlinkZendatorID()
    {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// The LogOut success callback is empty, so this spinner stays until OnPlayerLogin or the
		// error callback hides it.
		ShowSpinner(null, -1);

        GameEngineSingleton<PlayerAccount>.Instance.LogOut((GameEnginePlayerAccountLogOutResult result)=> {
		}, (GameEnginePlayerAccountError error)=> {
			HideSpinner();
		});
	}

	/// <summary>
	/// Returning from a pushed menu such as menuLoginZendator redraws the profile, since the
	/// account may have changed there.
	/// </summary>
	public override void OnMenuPoped(GameEngineMenu popedMenu = null)
	{
		base.OnMenuPoped(popedMenu);

		UpdateProfile();
	}

	public void OnLinkToFacebook()
	{
		GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Pushes the login menu with two callbacks: one starts its Facebook login, and the last
		// sets this button from whether the profile is now a Facebook account.
		menuManager.PushMenu(menuLoginZendator, null, ()=>
		{
			menuLoginZendator.OnLoginFacebook();
		}, null, ()=>{ 
			if (GameEngineSingleton<PlayerAccount>.Instance.userProfile.IsFacebookAccount())
			{
				buttonLinkToFacebook.gameObject.SetActive(false);
			}
			else 
			{
				buttonLinkToFacebook.gameObject.SetActive(true);
			}
		});
	}
}
