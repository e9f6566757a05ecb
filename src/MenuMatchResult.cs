/*
 * Shows the end-of-match screen from the shared match results in GameProfile. OnMenuOpening sets
 * up the header and the team manager button, then OnMenuOpen sets up the price panel and fills
 * score, stats and top-scorer cards through BuildResults. The didAccount flag on matchResults
 * gates every one-time step (price setup, payout animation, analytics events and SubmitResult), so
 * later openings for the same match skip them and only redraw. Next and team manager stay locked
 * while submitResultInProgress is set or the price panel is busy, and UpdateInteractability is
 * called as each finishes. A repeating Scroll invoke cycles the top-player pages; each page change
 * restarts it, and closing the menu cancels it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MenuMatchResult : Menu {
	public Menu menuSeason;
	public Menu menuQuickGame;
	public Menu menuOnlineChallenges;
	public Button buttonNext;
	public Button buttonTeamManager;
	public Image imageTeamLogoLeft;
	public Image imageTeamLogoRight;
	public Text labelTeamNameLeft;
	public Text labelTeamNameRight;
	public Text labelScore;
	public Text labelResult;
	public Text labelHeaderCenter;
	public RectTransform panelResultsScore;
	public RectTransform panelResultsStats;
	public RectTransform panelContent;
	public PanelResultsStat resultStatGoals;
	public PanelResultsStat resultStatPossession;
	public PanelResultsStat resultStatShots;
	public PanelResultsStat resultStatPasses;
	public PanelResultsStat resultStatPassesCompleted;
	public PanelResultsStat resultStatCorners;
	public PanelResultsStat resultStatPenalties;
	public ParticleSystem particleSystemWon;
	public ParticleSystem particleSystemStars;

	bool submitResultInProgress;
	bool menuHeaderEnabled;
	public PanelTeachSwipe panelTeachSwipe;
	public PanelPriceInfo panelPriceInfo;
	public PanelResultsTopPlayer prefabTopPlayer;
	public GameEngineSnapScrollView scrollView;
	int priceMoney;

	public override void OnMenuOpening () {
		base.OnMenuOpening();
		// Removes top-player cards left from an earlier opening, because BuildTopPlayers adds new
		// instances under panelContent every time.
		GameEngineMisc.DestroyChildGameObjectsOfType(panelContent.transform, typeof(PanelResultsTopPlayer), true, true, true);

		if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp) {
			panelTeachSwipe.gameObject.SetActive(false);
		}

		// The prize-money hint appears only in a single-player match while the user is logged out.
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1) {
			labelHeaderCenter.gameObject.SetActive(false);
		}
		else if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) {
			labelHeaderCenter.text = "GO ONLINE TO EARN PRIZE MONEY";
			labelHeaderCenter.gameObject.SetActive(true);
		}
		else {
			labelHeaderCenter.gameObject.SetActive(false);
		}

        buttonTeamManager.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn());

		// Subscribed on every opening and removed in OnMenuClose; the two must stay paired, or
		// OnPageChange would run more than once per page change.
		scrollView.onPageChange += OnPageChange;
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
	}

	public override void OnMenuOpen () {
		base.OnMenuOpen();
		Resources.UnloadUnusedAssets();
		GC.Collect();

        // Runs only on the first opening after a match. The header stays hidden until
        // UpdateInteractability fades it back in. The prize is computed from mode, event,
        // division, both teams and difficulty. priceMoney starts at 0, so a draw, loss or give-up
        // submits nothing earned.
        if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount)
        {
            menuHeader.HidePanel(0.2f);
            menuHeaderEnabled = false;
            priceMoney = 0;
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel);
        }
        // The price panel shows only for a logged-in single-player match.
        panelPriceInfo.gameObject.SetActive(GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && !(GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1));

        // BuildResults must run before UpdateInteractability, because it may start a payout or a
        // submit that keeps the buttons locked.
        BuildResults();

        UpdateInteractability();
	}

	/// <summary>
	/// Score index 1 is the left team (selectedTeam1) and index 2 the right. Comparing score[1]
	/// with score[2] picks the outcome: 2:1 is a win, 1:1 a draw and 0:1 a loss, and a give-up
	/// overrides all three. The accounting steps run only while didAccount is false, and the flag
	/// is set near the end, so they happen once per match.
	/// </summary>
	public void BuildResults () {
		panelResultsScore.gameObject.SetActive(true);
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.didGiveUp) {
			panelResultsStats.gameObject.SetActive(false);
			labelResult.text = "GAVE UP";
			labelScore.text = string.Empty;

			particleSystemWon.gameObject.SetActive(false);
			particleSystemStars.gameObject.SetActive(false);

            // Analytics are sent once per match and only for single-player games.
            if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
            {
                GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("GaveUp");
            }
		}
		else {
			panelResultsStats.gameObject.SetActive(true);

            if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
            {
				labelResult.text = "YOU WON THE MATCH";
				labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];

				particleSystemWon.gameObject.SetActive(true);
				particleSystemStars.gameObject.SetActive(true);
				particleSystemWon.Play();
				particleSystemStars.Play();

				// Winning is the only path that copies the computed price into priceMoney, which
				// SubmitResult then reports.
				priceMoney = panelPriceInfo.price;
				if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers <= 1) {
					// When the session needs a new login, the price label shows "OFFLINE" and no
					// payout runs. SubmitResult also skips the server call in that state.
					if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false)) {
						panelPriceInfo.labelPrice.text = "OFFLINE";
					}
					else if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount) {
						// Animates the payout into the menu header. OnPayoutFinished runs
						// afterwards to unlock the buttons and show the final price.
						panelPriceInfo.PayOut(menuHeader, OnPayoutFinished, 2f, 1f);
					}
				}

				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Win");
				}
            }
            else if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] == GameEngineSingleton<GameProfile>.Instance.matchResults.score[2])
            {
				labelResult.text = "IT'S A DRAW";
				labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];

				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);

                if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
                {
                    GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Draw");
                }
            }
            else
            {
				labelResult.text = "YOU LOST THE MATCH";
				labelScore.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] + ":" + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];

				particleSystemWon.gameObject.SetActive(false);
				particleSystemStars.gameObject.SetActive(false);

				if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers == 1)
				{
					GameEngineSingleton<GameProfile>.Instance.SendGameAnalytics("Lose");
				}
            }

			// In multiplayer the outcome text is replaced, but the score stays.
			if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers > 1) {
				labelResult.text = "NICE GAME!";
			}
		}

		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.SetTeamLogo(imageTeamLogoLeft.GetComponent<GameEngineSpriteResource>());
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.SetTeamLogo(imageTeamLogoRight.GetComponent<GameEngineSpriteResource>());
		
		labelTeamNameLeft.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam;
		labelTeamNameRight.text = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam;

		resultStatGoals.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[1];
		resultStatGoals.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.score[2];
        // Possession is shown as percentages, not raw counts.
        SetPosessionStatsInPercent();
		resultStatShots.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[1];
		resultStatShots.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.shotsOnGoal[2];
		
		resultStatPasses.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[1];
		resultStatPasses.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passes[2];
		resultStatPassesCompleted.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[1];
		resultStatPassesCompleted.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.passesCompleted[2];

		resultStatCorners.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[1];
		resultStatCorners.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.corners[2];
		resultStatPenalties.labelLeft.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[1];
		resultStatPenalties.labelRight.text = string.Empty + GameEngineSingleton<GameProfile>.Instance.matchResults.penalties[2];

		if (!GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount) {
			// At the end of a division, a Win event is sent if IsDivisionEnd(true) also holds,
			// otherwise Lose, and a Finished event follows in both cases.
			if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null && GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(false)) {
				if (GameEngineSingleton<GameProfile>.Instance.IsDivisionEnd(true)) {
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Win");
				}
				else {
					GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Lose");
				}

				GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Finished");
			}
			// priceMoney is already final here, because only the win branch above sets it.
			SubmitResult();
		}
		// Set on a give-up too, so none of the one-time steps above repeat when the menu reopens.
		GameEngineSingleton<GameProfile>.Instance.matchResults.didAccount = true;

		BuildTopPlayers();
	}

	/// <summary>
	/// Returns the highest scorer among playerResult[first .. first+length-1]. On a tie the
	/// earliest index wins because the comparison is strict. Returns null when length is 0.
	/// </summary>
	public PlayerResult FindTopPlayer (int first, int length) {
		PlayerResult topPlayerResult = null;
		for (int i = first; i < (first + length); i++) {
			if (topPlayerResult == null) {
				topPlayerResult = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
			}
			else {
				if (GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i].score > topPlayerResult.score) {
					topPlayerResult = GameEngineSingleton<GameProfile>.Instance.matchResults.playerResult[i];
				}
			}
		}
			
		return topPlayerResult;
	}

	/// <summary>
	/// Each team's 11 player results lie back to back in playerResult: indexes 0–10 for the left
	/// team and 11–21 for the right. A card is built only for a top scorer with at least one goal.
	/// The left card shows buttonUpgrade and the right card shows buttonNew.
	/// </summary>
	public void BuildTopPlayers () {
		PlayerResult topPlayerLeftResult = FindTopPlayer(0, 11);
		PlayerResult topPlayerRightResult = FindTopPlayer(11, 11);

		PanelResultsTopPlayer panelResultsTopPlayerLeft = null;
		PanelResultsTopPlayer panelResultsTopPlayerRight = null;
		if (topPlayerLeftResult.score > 0) {
			// Created without a parent and parented further down, so the order of the SetParent
			// calls sets the page order.
			panelResultsTopPlayerLeft = GameObject.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			panelResultsTopPlayerLeft.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam1, topPlayerLeftResult.playerDefinition, topPlayerLeftResult.characterDefinition);
			panelResultsTopPlayerLeft.gameObject.SetActive(true);
			panelResultsTopPlayerLeft.transform.localScale = new Vector3(1f, 1f, 1f);
            panelResultsTopPlayerLeft.buttonUpgrade.gameObject.SetActive(true);
            panelResultsTopPlayerLeft.buttonNew.gameObject.SetActive(false);
			panelResultsTopPlayerLeft.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			// Singular only for exactly one goal: a score of 1 reads "1 GOAL" and 3 reads "3
			// GOALS".
			panelResultsTopPlayerLeft.labelTitle.text = string.Empty + topPlayerLeftResult.score + ((topPlayerLeftResult.score != 1) ? " GOALS" : " GOAL");
		}

		if (topPlayerRightResult.score > 0) {
			panelResultsTopPlayerRight = GameObject.Instantiate(prefabTopPlayer.gameObject).GetComponent<PanelResultsTopPlayer>();
			panelResultsTopPlayerRight.SetPlayer(GameEngineSingleton<GameProfile>.Instance.selectedTeam2, topPlayerRightResult.playerDefinition, topPlayerRightResult.characterDefinition);
			panelResultsTopPlayerRight.gameObject.SetActive(true);
			panelResultsTopPlayerRight.transform.localScale = new Vector3(1f, 1f, 1f);
			panelResultsTopPlayerRight.buttonNew.gameObject.SetActive(true);
            panelResultsTopPlayerRight.buttonUpgrade.gameObject.SetActive(false);
			panelResultsTopPlayerRight.buttonPlayers.onClick.AddListener(OnTeamManagerClicked);
			panelResultsTopPlayerRight.labelTitle.text = string.Empty + topPlayerRightResult.score + ((topPlayerRightResult.score != 1) ? " GOALS" : " GOAL");
        }

		// The left team's card comes first only when the left team won. On a draw, loss or
		// give-up, the right team's card leads.
		if (GameEngineSingleton<GameProfile>.Instance.matchResults.score[1] > GameEngineSingleton<GameProfile>.Instance.matchResults.score[2]) {
			if (panelResultsTopPlayerLeft != null) {
				panelResultsTopPlayerLeft.transform.SetParent(panelContent, false);
			}

			if (panelResultsTopPlayerRight != null) {
				panelResultsTopPlayerRight.transform.SetParent(panelContent, false);
			}
		}
		else {
			if (panelResultsTopPlayerRight != null) {
				panelResultsTopPlayerRight.transform.SetParent(panelContent, false);
			}

			if (panelResultsTopPlayerLeft != null) {
				panelResultsTopPlayerLeft.transform.SetParent(panelContent, false);
			}
		}

		// Starts the auto-scroll timer as if page 0 had just been selected.
		OnPageChange(0, null);
	}

	/// <summary>
	/// Called when the PayOut animation ends. If the submit is still running, the spinner is shown
	/// now, because SubmitResult skipped it while the panel was busy.
	/// </summary>
	public void OnPayoutFinished () {
		if (submitResultInProgress) {
			ShowSpinner(null);
		}
		UpdateInteractability();

		panelPriceInfo.SetPrice(priceMoney);
	}

	/// <summary>
	/// The server call happens only for a logged-in single-player session that needs no new login;
	/// otherwise the spinner is hidden at once. Success and error both clear the flag and unlock
	/// the UI, so a failed submit still lets the player leave.
	/// </summary>
	public void SubmitResult () {
		submitResultInProgress = true;
		if (!panelPriceInfo.IsBusy()) {
			ShowSpinner(null);
		}

		if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() && GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers <= 1 && !GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(false)) {
			GameEngineSingleton<PlayerAccount>.Instance.FinishMatch(priceMoney, () => {
				HideSpinner();

				submitResultInProgress = false;
				UpdateInteractability();
			}, (error) => {
				HideSpinner();

				submitResultInProgress = false;
				UpdateInteractability();
			});
		}
		else {
			HideSpinner();

			submitResultInProgress = false;
			UpdateInteractability();
		}
	}

	public void UpdateInteractability () {
		// Unlocks only when both the submit and the payout animation are done. menuHeaderEnabled
		// makes sure the header fades in only once.
		if (!submitResultInProgress && !panelPriceInfo.IsBusy()) {
			if (!menuHeaderEnabled) {
				menuHeader.FadeInPanel(1f);
				menuHeaderEnabled = true;
			}

			buttonNext.interactable = true;
			buttonTeamManager.interactable = true;
			notificationsEnabled = true;
		}
		else {
			buttonNext.interactable = false;
			buttonTeamManager.interactable = false;
		}
	}

	public void OnNextClicked () {
		OnBackClicked();
	}
	
	/// <summary>
	/// Returns to the menu the match came from: season when a division is selected, otherwise
	/// online challenges when an event is, otherwise quick game. The division check comes first
	/// when both are set.
	/// </summary>
	public void OnBackClicked () {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition != null) {
			menuManager.ShowMenu(menuSeason, null, null, null, null);
		}
		else if (GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration != null) {
			menuManager.ShowMenu(menuOnlineChallenges, null, null, null, null);
		}
		else {
			menuManager.ShowMenu(menuQuickGame, null, null, null, null);
		}
	}
	
	public void OnHomeClicked () {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		menuManager.ShowMenu(menuManager.menuGameMode, null, null, null, null);
	}
	
	void SetPosessionStatsInPercent() {
		int possessionLeft = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[1];
		int possessionRight = GameEngineSingleton<GameProfile>.Instance.matchResults.ballPossession[2];
        // Integer truncation can leave the sum short of 100. With possession 1 and 2, the shares
        // are 33 and 66, and the remainder of 1 goes to the larger side, giving 33 and 67. If both
        // counts are 0, each share is 0 and the right side receives the full 100.
        int percentLeft = possessionLeft == 0 ? 0 : (int)((100.0f / (possessionLeft + possessionRight)) * possessionLeft);
        int percentRight = possessionRight == 0 ? 0 : (int)((100.0f / (possessionLeft + possessionRight)) * possessionRight);
        int remainder = 100 - (percentLeft + percentRight);
		// Ties, including 0 and 0, give the remainder to the right side.
		if (remainder > 0) {
            if (percentLeft > percentRight) {
                percentLeft += remainder;
            }
            else {
                percentRight += remainder;
            }
		}
		
		resultStatPossession.labelLeft.text = string.Empty + percentLeft + " %";
		resultStatPossession.labelRight.text = string.Empty + percentRight + " %";
	}

	public void OnTeamManagerClicked () {
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		
		// Selects the player's own team before the editor is shown, then switches to the
		// player-change tab.
		menuManager.menuTeamEditor.Select(GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
		menuManager.ShowMenu(menuManager.menuTeamEditor, null, null, null, null);
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

	/// <summary>
	/// Called by InvokeRepeating every 2 seconds. It wraps from the last page back to the beginning
	/// and does nothing while the menu is closed.
	/// </summary>
	public void Scroll () {
		if (!IsOpen) {
			return;
		}

		if (scrollView.selectedPage == (scrollView.pages - 1)) {
			scrollView.ScrollTo(GameEngineScrollView.ScrollTo.Beginning, false);
		}
		else {
			scrollView.ScrollNext(false);
		}
	}

	public void OnPageChange (int page, Transform node) {
		// Restarts the 2-second timer, so auto-scroll waits a full interval after each page
		// change.
		CancelInvoke("Scroll");
		InvokeRepeating("Scroll", 2f, 2f);
	}

    public void OnSubmitClicked()
    {
		// Submit on a top-player card opens the team editor; otherwise input focus moves to the
		// Next button.
		if (scrollView.selectedTransform != null && scrollView.selectedTransform.GetComponent<PanelResultsTopPlayer>()) {
			OnTeamManagerClicked();
		}
		else {
			GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
		}
	}

	public override void OnMenuClose () {
		base.OnMenuClose();

		// Stops auto-scroll and removes the page listener added in OnMenuOpening.
		CancelInvoke("Scroll");
		scrollView.onPageChange -= OnPageChange;
	}
}
