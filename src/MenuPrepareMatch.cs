/*
 * Runs the versus screen shown before a match loads: both teams, plus either a price panel or, for
 * events, a fee/prize panel. One second after opening it either plays the fee payment
 * (StartFeeEvent) or shows a spinner (StartEvent), and both then call StartMatch. For logged-in
 * single-player games, StartMatch asks the player account to start the match; otherwise the match
 * is ready at once. StartGame is the shared gate: it loads the stadium level only once matchReady
 * is set, no payment is in progress and the menu is open. Whichever of the payment and the match
 * start finishes last triggers the load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPrepareMatch : Menu
{
	public Button buttonPrev;
	public Menu menuOnlineChallenges; 
	public PanelTeamLeagueSelectTeamNode teamLeft;
	public PanelTeamLeagueSelectTeamNode teamRight;
	public PanelPriceInfo panelPriceInfo;
	public PanelFeePrizeInfo panelFeePrizeInfo;

	/// <summary>
	/// True from opening, in the event case, until the first OnPayFeeFinished call; while it is
	/// set, StartGame does nothing.
	/// </summary>
	bool paymentInProgress = false;
	/// <summary>
	/// Set once the match is confirmed, and cleared just before loading so that a later StartGame
	/// call cannot load twice.
	/// </summary>
	private bool matchReady = false;

	#region Initialize/Uninitialize


	public override void OnMenuOpening ()
	{
		base.OnMenuOpening();

		// Reset fly coins.

		panelFeePrizeInfo.panelFeeInfo.coinMover.Reset();
		panelPriceInfo.		  coinMover.Reset();

		// Both price labels start hidden; OnMenuOpened tweens them with CanvasTo.
		panelFeePrizeInfo.panelFeeInfo.labelPrice.GetComponent<CanvasGroup>().alpha 	= 0;
		panelFeePrizeInfo.panelPrizeInfo.labelPrice.GetComponent<CanvasGroup>().alpha 	= 0;
	}

	public override void OnMenuOpen ()
	{
		base.OnMenuOpen();

		if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null)
		{
			panelPriceInfo.gameObject.SetActive(false);
			panelFeePrizeInfo.gameObject.SetActive(true);
			// Event panels start at zero, and the Pay calls in StartFeeEvent then show the fee and
			// prize.
			panelFeePrizeInfo.panelFeeInfo.SetPrice(0);
			panelFeePrizeInfo.panelPrizeInfo.SetPrice(0);

		}
		else
		{
			panelPriceInfo.gameObject.SetActive(true);
			panelFeePrizeInfo.gameObject.SetActive(false);
			panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
		}
	
		buttonPrev.gameObject.SetActive(false);

		// Multiplayer or logged-out games hide both panels, overriding the choice made above.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1 || !GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
		{
			panelFeePrizeInfo.gameObject.SetActive(false);
			panelPriceInfo.gameObject.SetActive(false);
		}

		teamLeft.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
		teamRight.SetTeam(GameEngineSingleton<GameProfile>.Instance.selectedTeam2);

		// Reset on every opening so that flags from an earlier visit do not carry over.
		paymentInProgress = false;
		matchReady = false;
		
		if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration!=null)
		{
			paymentInProgress = true;
			// The delay lets the screen show before payment or match start begins.
			Invoke(nameof(StartFeeEvent), 1f);
		}
		else
		{
			Invoke(nameof(StartEvent), 1f);
		}

		menuHeader.FadeOutPanel(0.4f);
	}

	public override void OnMenuOpened ()
	{
		base.OnMenuOpened();

		// Fly pay.
		iTween.CanvasTo(panelFeePrizeInfo.panelFeeInfo.labelPrice.gameObject, 1f, 0.2f);
		iTween.CanvasTo(panelFeePrizeInfo.panelPrizeInfo.labelPrice.gameObject, 1f, 0.2f);
	}
	#endregion
	/// <summary>
	/// Passed to both Pay calls, so it may run more than once; only the first call acts, as the
	/// later ones would find matchReady cleared by a load already started.
	/// </summary>
	public void OnPayFeeFinished()
	{
		if (!paymentInProgress) return;
		paymentInProgress = false;

		if (IsOpen)
		{
			// The spinner is needed only if the match is not confirmed yet; StartGame then waits
			// for matchReady.
			if (!matchReady) ShowSpinner("PREPARING...");

			StartGame();
		}

	}


	public void StartFeeEvent()
	{
		// Pay.
		panelFeePrizeInfo.panelFeeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Fee,    menuHeader, OnPayFeeFinished, true,  true, 2f, 1f);
		// StartMatch runs while the coins animate, so the match start and the payment finish in
		// either order.
		panelFeePrizeInfo.panelPrizeInfo.Pay(GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration.Prize, menuHeader, OnPayFeeFinished, false, false, 2f, 1f);

		StartMatch();
	}


	public void StartEvent ()
	{
		ShowSpinner("PREPARING...");

		StartMatch();
	}

	public void StartMatch()
	{
		// Logged-out and multiplayer games skip the account call and are ready at once.
		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1)
		{
			matchReady = true;
			StartGame();
		}
		else
		{
			GameEngineSingleton<PlayerAccount>.Instance.StartMatch(()=>{
				matchReady = true;
				StartGame();
			}, (int requiredCoins)=>{
				// This callback gets requiredCoins but does not use it. It leaves to the
				// challenges menu for events and goes back otherwise.
				HideSpinner();

				if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration!=null)
				{
					menuManager.ShowMenu(menuOnlineChallenges);
				}
				else 
				{
					menuManager.BackMenu();
				}
			}, (GameEnginePlayerAccountErrorExecuteCloudScript error)=>{
				// On a cloud-script error it restores the header and the Prev button, clears the
				// return target and shows the main menu.
				HideSpinner();

				menuHeader.FadeInPanel(1f);

				buttonPrev.gameObject.SetActive(true);

                GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = null;
                menuManager.ShowMenu(menuManager.menuMain);
            }
        );
		}
    }

	
	public void StartGame ()
	{
		if (matchReady && !paymentInProgress && IsOpen)
		{
			// While the fee coins still move, the check repeats every 0.2 s. For example, if the
			// match is ready at 1.5 s and the coins stop at 2.3 s, the checks run at 1.7, 1.9, 2.1
			// and 2.3 s, and the level loads at the first check that finds the coins stopped.
			if (panelFeePrizeInfo.panelFeeInfo.coinMover.IsActive())
			{
				Invoke(nameof(StartGame), 0.2f);
			}
			else
			{            
                // Cleared before loading, so a second OnPayFeeFinished call or a pending Invoke
                // finds the gate closed.
                matchReady = false;
				ShowSpinner("LOADING...");

                GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = "MenuMatchResult";
                menuManager.StartGame(this, "Level_Stadium1", false);
			}
		}
	}

	public void OnBackClicked()
	{
		menuManager.BackMenu();
	}

	public void OnHomeClicked()
	{
      	menuManager.ShowMenu(menuManager.menuGameMode);
	}
}
