/*
 * Sets up a quick game: the player picks a home and an away league, then a team for each. Each
 * choice is saved to plist storage under keys built from the side and the division's seasonID, so
 * it is restored on the next opening. When both teams are set it shows the price and XP (for
 * logged-in players), lets the player switch between one and two players, and on Next writes the
 * teams into GameProfile and opens game settings. It also acts as the selection interface of both
 * league scroll views, reporting which child holds the selected league. A re-login check runs
 * after opening and whenever the onReLoginRequired event fires while this menu is on top.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuQuickGame : Menu, IGameEngineSnapScrollViewSelection
{
    public Dialog prefabDialog;
	public Menu menuGameModeSelect;
	public Menu menuGameSettings;
	public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueHome;
	public PanelTeamLeagueSelect panelTeamLeagueSelectLeagueAway;
	/// <summary>
	/// The current league and team selections for each side; VerifySelection enables Next only when
	/// all four are non-null.
	/// </summary>
	public PanelTeamLeagueSelectLeagueNode selectedLeagueHome;
	public PanelTeamLeagueSelectLeagueNode selectedLeagueAway;
	public PanelTeamLeagueSelectTeamNode selectedTeamHome;
	public PanelTeamLeagueSelectTeamNode selectedTeamAway;
	public Button buttonNext;
	public Button buttonPrev;
	public Button buttonTeamManager;
	public PanelPriceInfo panelPriceInfo;
	public Text labelXP;
	public Text labelSmallHeader;
	public Button button2Players;
	public Image image2Players;
	public Image image1Player;
	
    /// <summary>
    /// Returns false when IsReLoginRequired(true, false) reports that a new login is needed.
    /// </summary>
    private bool SanityCheck()
    {
        if (GameEngineSingleton<PlayerAccount>.Instance.IsReLoginRequired(true, false))
            return false;
        return true;
    }

    #region Initialize/Uninitialize


	public override void OnMenuOpening ()
	{
		base.OnMenuOpening();

		// From here on, both league scroll views ask this menu for their selected index through
		// GameEngineSnapScrollViewGetSelectedIndex.
		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.selectionInterface = this;
		panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.selectionInterface = this;

		// Update2Players sets the panels first. BuildLeagueNodes then selects leagues and teams,
		// which sets the price through SelectTeam, and only afterwards does VerifySelection set
		// Next.
		Update2Players();

		BuildLeagueNodes();
		VerifySelection();
		UpdateHeaderText();


		if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
			buttonTeamManager.gameObject.SetActive(false);
		else
			buttonTeamManager.gameObject.SetActive(true);			
	}

	public void UpdateHeaderText()
	{
		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers==2)
			labelSmallHeader.text = "PLAY AGAINST EACH OTHER USING TWO CONTROLLERS";
		else if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
			labelSmallHeader.text = "THE BETTER YOUR OPPONENT THE MORE PRIZE MONEY";
		else
			labelSmallHeader.text = "GO ONLINE TO EARN PRIZE MONEY";
	}
	
	public override void OnMenuOpened ()
	{
		base.OnMenuOpened();
        // If a re-login is needed on arrival, Relogin is handed the menu manager and the main
        // menu; the handler is still subscribed below either way.
        if(!SanityCheck())
        {
            GameEngineSingleton<PlayerAccount>.Instance.Relogin(menuManager, menuManager.menuMain);
        }
        // Removed in OnMenuClose. Until then, later re-login events reach OnReLoginRequired.
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired += OnReLoginRequired;
    }	

	public override void OnMenuClose ()
	{
		base.OnMenuClose();
        GameEnginePlayerAccount<PlayerAccount>.onReLoginRequired -= OnReLoginRequired;
    }	

	#endregion

	void BuildLeagueNodes ()
	{
		System.Collections.Generic.List<DivisionDefinition> definitions = GameEngineSingleton<GameProfile>.Instance.GetQuickGameDefinitions ();

		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.SetLeagues(definitions);
		panelTeamLeagueSelectLeagueAway.panelLeagueSelect.SetLeagues(definitions);
	
		// These are plain assignments rather than +=, so opening the menu again replaces the
		// callbacks instead of stacking them.
		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedHome;
		panelTeamLeagueSelectLeagueAway.panelLeagueSelect.onLeagueSelected = OnLeagueSelectedAway;

		panelTeamLeagueSelectLeagueHome.panelTeamSelect.onTeamSelected = OnTeamSelectedHome;
		panelTeamLeagueSelectLeagueAway.panelTeamSelect.onTeamSelected = OnTeamSelectedAway;

		// Saved values are seasonIDs written by OnLeagueSelectedHome and OnLeagueSelectedAway.
		DivisionDefinition divisionHome = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_HomeDivision"));
		DivisionDefinition divisionAway = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("QuickGame_AwayDivision"));

		selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetLeagueNode(divisionHome);
		selectedLeagueAway = panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetLeagueNode(divisionAway);

		// When no league node matches the saved division, the first league is used.
		if (selectedLeagueHome ==null) selectedLeagueHome = panelTeamLeagueSelectLeagueHome.panelLeagueSelect.GetFirstLeagueNode();
		if (selectedLeagueAway ==null) selectedLeagueAway = panelTeamLeagueSelectLeagueAway.panelLeagueSelect.GetFirstLeagueNode();

		// Home must be selected first: the away fallback in SelectLeague compares its default team
		// with selectedTeamHome.
		SelectLeague(panelTeamLeagueSelectLeagueHome, selectedLeagueHome);
		SelectLeague(panelTeamLeagueSelectLeagueAway, selectedLeagueAway);


		// Scrolls each list so that the selected league is in view.
		panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueHome.transform);
		panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.EnsureFirstVisible(selectedLeagueAway.transform);

	}

	/// <summary>
	/// Two-player mode hides the price and XP. One-player mode shows the price, and shows the XP
	/// label when the player is logged in.
	/// </summary>
	public void Update2Players()
	{
		button2Players.gameObject.SetActive(true);

		if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers==2)
		{
			image2Players.gameObject.SetActive(true);
			image1Player.gameObject.SetActive(false);

			panelPriceInfo.gameObject.SetActive(false);
			labelXP.gameObject.SetActive(false);

			UpdateHeaderText();
		}
		else
		{
			image2Players.gameObject.SetActive(false);
			image1Player.gameObject.SetActive(true);

			panelPriceInfo.gameObject.SetActive(true);

			if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn()) labelXP.gameObject.SetActive(true);

			UpdateHeaderText();
		}
	}

	public void OnLeagueSelectedHome (PanelTeamLeagueSelectLeagueNode leagueNode)
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

		// Only the seasonID is stored; BuildLeagueNodes turns it back into a division through
		// GetDivisionByID.
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectLeague(panelTeamLeagueSelectLeagueHome, leagueNode);
	}

	public void OnLeagueSelectedAway (PanelTeamLeagueSelectLeagueNode leagueNode)
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision", leagueNode.divisionDefinition.seasonID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectLeague(panelTeamLeagueSelectLeagueAway, leagueNode);
	}

	/// <summary>
	/// Builds a per-league team key. For example, a home league with seasonID "S1" reads
	/// "QuickGame_HomeDivisionS1_Team", so each side remembers a separate team for every league.
	/// </summary>
	public void SelectLeague (PanelTeamLeagueSelect league, PanelTeamLeagueSelectLeagueNode leagueNode)
	{		
		string teamKey = null;

		if (league==panelTeamLeagueSelectLeagueHome)
		{
			selectedLeagueHome = leagueNode;
			teamKey = "QuickGame_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team";
		}
		else 
		{
			selectedLeagueAway = leagueNode;
			teamKey = "QuickGame_AwayDivision" + selectedLeagueAway.divisionDefinition.seasonID + "_Team";
		}

		league.panelLeagueSelect.SelectLeague(leagueNode);

		TeamDefinition teamDefinition = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(teamKey));
		// The team list is rebuilt from the division's name-sorted teams before the saved team is
		// looked up in it.
		league.panelTeamSelect.SetTeams(leagueNode.divisionDefinition.TeamsSortedName);

		PanelTeamLeagueSelectTeamNode teamNode = league.panelTeamSelect.GetTeamNode(teamDefinition);

		// If there is no saved team in this league, home takes the first team. Away takes the
		// first team too, unless it equals the home team, in which case it takes the node at index
		// 1, so a fresh pick differs from home.
		if (teamNode == null)
		{
			if (leagueNode == selectedLeagueHome)
			{
				teamNode = league.panelTeamSelect.GetFirstTeamNode();			
			}
			else
			{
				teamNode = league.panelTeamSelect.GetFirstTeamNode();

				if (teamNode.teamDefinition == selectedTeamHome.teamDefinition)
					teamNode = league.panelTeamSelect.GetTeamNode(1);
			}
		}

		// SelectTeam updates this menu's state and the price, and the panel's SelectTeam then
		// highlights the node.
		SelectTeam(league, teamNode);
		league.panelTeamSelect.SelectTeam(teamNode);
	}

	public void OnTeamSelectedHome (PanelTeamLeagueSelectTeamNode teamNode)
	{		
		// Picking the current team again returns early, with no storage write and no save.
		if (teamNode==selectedTeamHome) return;

		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_HomeDivision" + selectedLeagueHome.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();

		SelectTeam(panelTeamLeagueSelectLeagueHome, teamNode);
	}

	public void OnTeamSelectedAway (PanelTeamLeagueSelectTeamNode teamNode)
	{		
		if (teamNode == selectedTeamAway) return;
		
		GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("QuickGame_AwayDivision" + selectedLeagueAway.divisionDefinition.seasonID + "_Team", teamNode.teamDefinition.uniqueID);
		GameEngineSingleton<GameEngineStorage>.Instance.Save();
		
		SelectTeam(panelTeamLeagueSelectLeagueAway, teamNode);
	}

	public void SelectTeam (PanelTeamLeagueSelect league, PanelTeamLeagueSelectTeamNode teamNode)
	{
		if (league == panelTeamLeagueSelectLeagueHome)
		{
			selectedTeamHome = teamNode;
		}
		else
		{
			selectedTeamAway = teamNode;
		}


		// The price and XP appear only once both sides have a team. When BuildLeagueNodes runs
		// first, the away team is still null after the home pick, so the price is set by the away
		// pick.
		if (selectedTeamHome!=null && selectedTeamAway!=null)
        {
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, selectedTeamHome.teamDefinition, selectedTeamAway.teamDefinition);
                labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, null, selectedTeamHome.teamDefinition, selectedTeamAway.teamDefinition) + "XP";
            }
            else
            {
                // Logged-out players see +0 XP and a zero price.
                labelXP.text = "+0 XP";
                panelPriceInfo.SetPrice(0);
            }
        }

		VerifySelection();		
	}

	void VerifySelection ()
	{
		if (selectedLeagueHome==null||selectedLeagueAway==null||selectedTeamHome==null||selectedTeamAway==null)
		{			
			buttonNext.interactable = false;
		}
		else 
		{			
			buttonNext.interactable = true;
		}
	}
	
	public void OnNextClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Assumes Next could only be pressed while all four selections are non-null, since
        // VerifySelection controls it.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = selectedTeamHome.teamDefinition;
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = selectedTeamAway.teamDefinition;
		GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
		// Clearing the event means MenuPrepareMatch takes its non-event branch, with a plain price
		// and no fee payment.
		GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
		GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;

        menuManager.ShowMenu(menuGameSettings);
    }	
	
	public void OnPrevClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuGameModeSelect);
	}

	public void OnHomeClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        menuManager.ShowMenu(menuManager.menuGameMode);
	}

        /// <summary>
        /// Walks the scroll view's children in order and returns the position of the node whose
        /// division matches the selected one. For example, a match at the third child returns 2. It
        /// returns -1 when nothing matches or the scroll view is neither of the two.
        /// </summary>
        public int GameEngineSnapScrollViewGetSelectedIndex (GameEngineSnapScrollView snapScrollView)
        {
            if (snapScrollView == panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView)
            {
                int i = 0;

                foreach (Transform child in panelTeamLeagueSelectLeagueHome.panelLeagueSelect.scrollView.content)
                {
                    if (child.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueHome.divisionDefinition)
                        return i;
                    
                    i+=1;
                }
            }
            else if (snapScrollView == panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView)
            {
                int i = 0;

                foreach (Transform child in panelTeamLeagueSelectLeagueAway.panelLeagueSelect.scrollView.content)
                {
                    if (child.GetComponent<PanelTeamLeagueSelectLeagueNode>().divisionDefinition == selectedLeagueAway.divisionDefinition)
                        return i;
                    
                    i+=1;
                }
            }

            return -1;
        }

    public void On2PlayerButtonClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Two or more players switch back to one. Going to two needs at least two connected
        // controllers; otherwise a dialog is shown and the count stays as it was.
        if (GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers >= 2)
        {
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
        }
        else
        {            
            if (GameEngineSingleton<GameEngineInput>.Instance.ConnectedControllersCount() >= 2)
            {
                GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 2;
            }
            else 
            {
                // A one-button dialog built from the prefab; closing it counts as the left OK
                // button.
                Dialog dialog = GameObject.Instantiate (prefabDialog.gameObject).GetComponent<Dialog>();
                dialog.labelHeader.text = "2 PLAYER MODE";
                dialog.labelButtonLeft.text = "OK";
                dialog.labelTitle.text = "Connect 2 controllers or MFI controllers to play against each other";
                dialog.panelButtonRight.gameObject.SetActive(false);
                dialog.onRightButton = null;
                dialog.initialSelectedGameObject = dialog.panelButtonLeft;
                dialog.onCloseIsLeft = true;
                menuManager.PushMenu(dialog);
            }
        }
        // Runs in every branch, so the panels and header always match the current player count.
        Update2Players();
    }

	public void OnTeamManagerClicked()
	{
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        // Passes the current home division and team to the team editor before showing it and
        // opening the player tab.
        menuManager.menuTeamEditor.SelectDivisionAndTeam(selectedLeagueHome.divisionDefinition, selectedTeamHome.teamDefinition);
		menuManager.ShowMenu(menuManager.menuTeamEditor);
		menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
	}

    public void OnReLoginRequired()
    {
        // Acts only when this menu is open and on top, and checks again in case a re-login is no
        // longer needed.
        if (IsOpen && menuManager.CurrentMenu == this)
        {
            if (!SanityCheck())
            {
                menuManager.ShowMenu(menuManager.menuMain, true);
            }
        }
    }
}
