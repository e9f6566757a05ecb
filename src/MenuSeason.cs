/*
 * Drives the season screen, a paged scroll view of info panels (next game, round table, knockout
 * bracket, finished summary, reset) for the division and team chosen in the GameProfile singleton.
 * OnMenuOpening caches that division and team, subscribes the page-change handler and calls
 * BuildSeasonInfo, which asks SeasonManager for the next opponent, turns on only the panels the
 * season state calls for, rebuilds the scroll content and fills each panel. OnMenuClosed removes
 * the handler and saves the division. Button handlers route to other menus, open a confirm dialog
 * before a reset, or simulate a round and rebuild in place.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using Rewired;

public class MenuSeason : Menu
{
    public Menu             menuGameModeSelect;
    public Menu             menuGameSettings;
    public Menu             menuSeasonTeamSelect;
    public Menu             menuSeasonSelect;
    public Dialog           prefabDialog;
    public GameEngineSnapScrollView scrollViewPanelSeasonInfos;
    public RectTransform[]  panelSeasonInfos;
    public RectTransform    panelSeasonInfoReset;
    public Text             labelButtonReset;
    public Color            resetButtonLabelController;
    public PanelSeasonInfoNextGame panelSeasonInfoNextGame;
    public RectTransform    panelSeasonInfoRoundTable;
    public RectTransform    panelSeasonInfoKnockout;
    public PanelSeasonInfoComplete panelSeasonInfoComplete;
    public Text             labelHeader;
    public Text             labelHeaderSub;
    public Button           buttonNext;
    public Button           buttonPrev;
    public PanelSeasonInfo  panelDivisionInfo;
    public Text             labelXP;

    [Header("Round Table")]
    public GameEngineScrollView   scrollViewRoundTable;
    public RectTransform    panelRoundTableContent;
    public PanelRoundTableEntry prefabRoundTableEntry;
    public Sprite           spriteRankUp;
    public Sprite           spriteRankDown;

    /// <summary>
    /// Cached from GameProfile in OnMenuOpening; every build and save on this screen uses these
    /// rather than re-reading the profile.
    /// </summary>
    DivisionDefinition      selectedDivision;
    TeamDefinition          selectedTeam;

    public PanelPriceInfo panelPriceInfoSeason;
    public PanelPriceInfo panelPriceInfoGame;

    /// <summary>
    /// Hidden in OnMenuOpening unless the profile reports a debug build; these likely call
    /// OnSimulate.
    /// </summary>
    public Button[]        buttonsDebug;

    public override void OnMenuOpening ()
    {
        base.OnMenuOpening ();

        selectedDivision = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition;
        selectedTeam     = GameEngineSingleton<GameProfile>.Instance.selectedTeam1;

        // If the division is none of world cup, league or season, the header keeps whatever text
        // it already had.
        if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isWorldcup)
        {
            labelHeader.text = GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.seasonName.ToUpper();
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isLeague)
        {
            labelHeader.text = "LEAGUE";
        }
        else if (GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition.isSeason)
        {
            labelHeader.text = "SEASON";
        }

        panelDivisionInfo.SetDivision(selectedDivision);

        // Paired with the removal in OnMenuClosed so reopening the menu does not stack duplicate
        // handlers.
        scrollViewPanelSeasonInfos.onPageChange += OnScrollViewPanelSeasonInfosChanged;

        if (!GameEngineSingleton<GameProfile>.Instance.isDebugBuild)
        {
            foreach (Button b in buttonsDebug)
            {
                b.gameObject.SetActive(false);
            }
        }

        // BuildSeasonInfo sets selectedTeam2 and homeMatch on the profile, so anything reading the
        // opponent must run after it.
        BuildSeasonInfo();
        VerifySelection ();

        // The reset label takes a separate color when a controller is connected, and white
        // otherwise.
        if (GameEngineSingleton<GameEngineInput>.Instance.IsControllerConnected())
        {
            labelButtonReset.color = resetButtonLabelController;
        }
        else
        {
            labelButtonReset.color = Color.white;
        }
    }

    public override void OnMenuClosed()
    {
        base.OnMenuClosed();
        scrollViewPanelSeasonInfos.onPageChange -= OnScrollViewPanelSeasonInfosChanged;
        // Saving on close persists any state changed here, such as simulated rounds.
        GameEngineSingleton<SeasonManager>.Instance.SaveDivision(selectedDivision);
    }

    /// <summary>
    /// Sets the subtitle from whichever panel the scroll view landed on; a node matching none of
    /// the known panels clears it.
    /// </summary>
    void OnScrollViewPanelSeasonInfosChanged(int page, Transform node)
    {
        if (node == panelSeasonInfoNextGame.transform)
        {
            labelHeaderSub.text = "UPCOMING GAME";
        }
        else if (node == panelSeasonInfoRoundTable.transform)
        {
            labelHeaderSub.text = "ROUND TABLE";
        }
        else if (node == panelSeasonInfoKnockout.transform)
        {
            labelHeaderSub.text = "KNOCKOUT";
        }
        else if (node == panelSeasonInfoComplete.transform)
        {
            labelHeaderSub.text = "FINISHED";
        }
        else if (node == panelSeasonInfoReset.transform)
        {
            labelHeaderSub.text = "RESET";
        }
        else
        {
            labelHeaderSub.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the XP the next game would award, or clears the label once the season is finished; it
    /// reads selectedTeam2, so it relies on BuildSeasonInfo having set the opponent first.
    /// </summary>
    void BuildNextGame ()
    {
        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision))
        {
            panelSeasonInfoNextGame.SetDivision(selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2);
            labelXP.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition,
                                                                                  null,
                                                                                  GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition,
                                                                                  GameEngineSingleton<GameProfile>.Instance.selectedTeam1,
                                                                                  GameEngineSingleton<GameProfile>.Instance.selectedTeam2,
                                                                                  -1) + "XP";
        }
        else
        {
            labelXP.text = string.Empty;
        }
    }

    /// <summary>
    /// Fills the bracket node panels found in the scene by name; when the team is not in the
    /// knockout phase every node is shown empty and greyed.
    /// </summary>
    public void BuildKnockout ()
    {
        bool hasKO = GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedDivision, selectedTeam);

        TeamDefinition      teamL;
        TeamDefinition      teamR;
        int                 scoreL = 0;
        int                 scoreR = 0;
        int                 maxDepth = 7;
        int                 maxIndex;
        GameObject          nodeObject;
        PanelKnockoutNode   panelKnockoutNode;
        string              labelScore = string.Empty;
        SeasonManager       seasonManager = GameEngineSingleton<SeasonManager>.Instance;

        // Node counts per level; the names looked up run PanelKnockoutNode_0.0 to _0.3, _1.0 to
        // _1.1, then one each for levels 2 to 4, then two and four again, 15 in all.
        int[ ] depthArray       = { 4, 2, 1, 1, 1, 2, 4 };

        for (int level = 0; level < maxDepth; level++)
        {
            maxIndex = depthArray[ level ];

            for (int index = 0; index < maxIndex; index++)
            {
                nodeObject = GameObject.Find("PanelKnockoutNode_" + level + "." + index);
                // Nodes not present in the scene are skipped rather than treated as errors.
                if (nodeObject == null)
                {
                    continue;
                }

                panelKnockoutNode = nodeObject.GetComponent<PanelKnockoutNode>();

                // Teams are reset per node, but scoreL and scoreR are not; they stay 0 while hasKO
                // is false, and otherwise the load call fills them.
                teamR = null;
                teamL = null;

                if (hasKO)
                {
                    seasonManager.loadSeasonKO(selectedDivision, level, index, ref teamL, ref teamR, ref scoreL, ref scoreR);
                    labelScore = seasonManager.loadSeasonKOscores(selectedDivision, level, index);
                }

                panelKnockoutNode.logoTeamLeft.enabled  = false;
                panelKnockoutNode.labelTeamLeft.enabled = false;

                panelKnockoutNode.logoTeamRight.enabled  = false;
                panelKnockoutNode.labelTeamRight.enabled = false;

                if (teamL != null)
                {
                    panelKnockoutNode.logoTeamLeft.enabled  = true;
                    panelKnockoutNode.labelTeamLeft.enabled = true;
                    teamL.SetTeamLogo(panelKnockoutNode.logoTeamLeft.GetComponent<GameEngineSpriteResource>());
                    panelKnockoutNode.labelTeamLeft.text = teamL.nameShort;
                }

                if (teamR != null)
                {
                    panelKnockoutNode.logoTeamRight.enabled  = true;
                    panelKnockoutNode.labelTeamRight.enabled = true;
                    teamR.SetTeamLogo(panelKnockoutNode.logoTeamRight.GetComponent<GameEngineSpriteResource>());
                    panelKnockoutNode.labelTeamRight.text = teamR.nameShort;
                }

                bool isEmpty = false;

                // Score text: blank when no team is set, "upcoming..." when both scores are 0,
                // otherwise the loaded score string.
                if ((teamL == null) && (teamR == null))
                {
                    panelKnockoutNode.labelScore.text = string.Empty;
                    isEmpty = true;
                }
                else
                    if ((scoreL == 0) && (scoreR == 0))
                {
                    panelKnockoutNode.labelScore.text = "upcoming...";
                }
                else
                    if (selectedDivision.KoBestof == 1)
                {
                    panelKnockoutNode.labelScore.text = string.Empty + labelScore;
                }
                else
                {
                    panelKnockoutNode.labelScore.text = labelScore;
                }

                // Nodes holding the selected team get a pale yellow tint, nodes with no teams a
                // translucent grey, and all others plain white.
                if ((teamL == selectedTeam) || (teamR == selectedTeam))
                {
                    panelKnockoutNode.GetComponent<Image>().color = new Color(1.0f, 1.0f, (160.0f / 255.0f), 1.0f);
                }
                else
                        if (isEmpty)
                {
                    panelKnockoutNode.GetComponent<Image>().color = new Color((160.0f / 255.0f), (160.0f / 255.0f), (160.0f / 255.0f), (200.0f / 255.0f));
                }
                else
                {
                    panelKnockoutNode.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the standings list from scratch, destroying earlier rows first so repeated calls do
    /// not pile up entries.
    /// </summary>
    public void BuildRoundTable ()
    {
        PanelRoundTableEntry    panelSelected = null;

        GameEngineMisc.DestroyChildGameObjects(panelRoundTableContent, true, true, true);

        List<TeamDefinition>    sortedTeams;
        int                     numOfSelectedTeam = -1;
        // World cup and euro divisions use a grouped sort and list teams in blocks of four under
        // group headers; other divisions get one flat table.
        bool isGroupTable = selectedDivision.isWorldcup || selectedDivision.isEuro;

        if (isGroupTable)
        {
            sortedTeams = GameEngineSingleton<SeasonManager>.Instance.sortSeason_WMEM(selectedDivision, selectedTeam, ref numOfSelectedTeam);
        }
        else
        {
            sortedTeams = GameEngineSingleton<SeasonManager>.Instance.sortSeason(selectedDivision, selectedTeam);
        }

        int round       = GameEngineSingleton<SeasonManager>.Instance.storage.Division(selectedDivision).Round;
        // Rank up or down arrows appear only after round 2.
        bool showRank   = (round > 2);

        int rank = 1;
        int indexInGroup = 0;
        int numGroup = 1;
        foreach (TeamDefinition team in sortedTeams)
        {
            if(isGroupTable)
            {
                // A header row goes in before every fourth team, and rank restarts at 1; with 8
                // teams, "GROUP 1" comes before team 0 and "GROUP 2" before team 4, each group
                // ranked 1 to 4.
                if(indexInGroup++ % 4 == 0)
                {
                    GameObject g = GameObject.Instantiate(prefabRoundTableEntry.gameObject);
                    PanelRoundTableEntry entryGroup = g.GetComponent<PanelRoundTableEntry>();
                    entryGroup.GetComponent<LayoutElement>().minHeight = 30.0f;
                    entryGroup.GetComponent<LayoutElement>().preferredHeight = 30.0f;
                    
                    entryGroup.imageLogo.enabled = false;
                    entryGroup.labelTeam.text = "GROUP " + numGroup++;
                    entryGroup.labelGames.text = string.Empty;
                    entryGroup.labelWin.text = string.Empty;
                    entryGroup.labelLoss.text = string.Empty;
                    entryGroup.labelDraw.text = string.Empty;
                    entryGroup.labelPoints.text = string.Empty;

                    entryGroup.transform.SetParent(panelRoundTableContent, false);
                    entryGroup.imageRank.enabled = false;
                    rank = 1;
                }
            }

            GameObject  gameItem  = GameObject.Instantiate(prefabRoundTableEntry.gameObject);
            PanelRoundTableEntry entry = gameItem.GetComponent<PanelRoundTableEntry>();

            entry.GetComponent<Image>().enabled = false;

            team.SetTeamLogo(entry.imageLogo.GetComponent<GameEngineSpriteResource>());

            // Ranks 1 to 9 get two leading spaces so single-digit ranks line up with "10." and
            // above.
            entry.labelTeam.text   =  ((rank <= 9) ? "  " : string.Empty) + rank.ToString() + ". " + team.nameTeam;
            rank++;

            entry.labelGames.text   = team.games.ToString();
            entry.labelWin.text     = team.won.ToString();
            entry.labelLoss.text    = team.lost.ToString();
            entry.labelDraw.text    = team.draws.ToString();
            entry.labelPoints.text  = team.points.ToString();

            if (showRank)
            {
                // A positive rankRelative shows a green up arrow, a negative one a red down arrow,
                // and zero hides the icon.
                if (team.rankRelative > 0)
                {
                    entry.imageRank.enabled = true;
                    entry.imageRank.sprite  = spriteRankUp;
                    entry.imageRank.color   = new Color(0.0f, 1.0f, 0.0f, 1.0f);
                }
                else if (team.rankRelative < 0)
                {
                    entry.imageRank.enabled = true;
                    entry.imageRank.sprite  = spriteRankDown;
                    entry.imageRank.color   = new Color(1.0f, 0.0f, 0.0f, 1.0f);
                }
                else
                {
                    entry.imageRank.enabled = false;
                    entry.imageRank.sprite  = null;
                }
            }
            else
            {
                entry.imageRank.enabled = false;
                entry.imageRank.sprite  = null;
            }

            entry.transform.SetParent(panelRoundTableContent, false);

            // Teams are matched by nameTeam, not by reference, so a team counts as the player's
            // own if its name matches.
            if (team.nameTeam == GameEngineSingleton<GameProfile>.Instance.selectedTeam1.nameTeam)
            {
                panelSelected = entry;
                entry.panelHighlight.gameObject.SetActive(true);
                entry.panelHighlight.GetComponent<Image>().color = new Color((200.0f / 255.0f), (200.0f / 255.0f), (88.0f / 255.0f), (100.0f / 255.0f));
            }

            // The opponent row is highlighted only outside the knockout phase; if a row matches
            // both teams, this later color wins.
            if ((GameEngineSingleton<GameProfile>.Instance.selectedTeam2 != null) && (team.nameTeam == GameEngineSingleton<GameProfile>.Instance.selectedTeam2.nameTeam) && !GameEngineSingleton<SeasonManager>.Instance.isKOPhase(selectedDivision, selectedTeam))
            {
                entry.panelHighlight.gameObject.SetActive(true);
                entry.panelHighlight.GetComponent<Image>().color = new Color((206.0f / 255.0f), (88.0f / 255.0f), (90.0f / 255.0f), (100.0f / 255.0f));
            }
        }
    }

    void BuildSeasonCompleteInfo ()
    {
        panelSeasonInfoComplete.SetDivision(selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1);
    }

    /// <summary>
    /// Hides every page, then turns on the pages that fit the season state and rebuilds the scroll
    /// view so it pages only through active panels; selectFirst false keeps the current page, as
    /// after a simulated round.
    /// </summary>
    void BuildSeasonInfo (bool selectFirst = true)
    {
        bool        homeMatch = true;
        bool        isFinal = false;

        foreach (RectTransform t in panelSeasonInfos)
        {
            t.gameObject.SetActive(false);
        }

        // Getting the opponent here sets selectedTeam2 and homeMatch on the profile, which
        // BuildNextGame and the game price panel below read.
        GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = GameEngineSingleton<SeasonManager>.Instance.getOpponent (selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref homeMatch, ref isFinal);
        GameEngineSingleton<GameProfile>.Instance.homeMatch     = homeMatch;

        // A finished season shows the summary page, a congratulations banner only if the season
        // was won, and no game prize; the Next button is hidden.
        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision))
        {
            if (GameEngineSingleton<SeasonManager>.Instance.DidWinSeason(selectedDivision))
            {
                panelPriceInfoSeason.gameObject.SetActive(true);
                panelPriceInfoSeason.labelText.text = "CONGRATULATIONS!";
            }
            else
            {
                panelPriceInfoSeason.gameObject.SetActive(false);
            }

            panelPriceInfoGame.gameObject.SetActive(false);

            panelSeasonInfoComplete.gameObject.SetActive(true);
            BuildSeasonCompleteInfo();
            BuildNextGame();

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotRoundRobin(selectedDivision))
            {
                panelSeasonInfoRoundTable.gameObject.SetActive(true);
                BuildRoundTable();
            }

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotKOphase(selectedDivision))
            {
                panelSeasonInfoKnockout.gameObject.SetActive(true);
                BuildKnockout();
            }

            panelSeasonInfoReset.gameObject.SetActive(true);

            scrollViewPanelSeasonInfos.RebuildContent();

            buttonNext.gameObject.SetActive(false);
            if (selectFirst)
            {
                scrollViewPanelSeasonInfos.ScrollToNode(panelSeasonInfoComplete.transform, true);
            }
        }
        else
        {
            // A running season shows both prize panels and the next-game page, with the season
            // prize text chosen by game mode; other modes leave the text as it was.
            buttonNext.gameObject.SetActive(true);

            panelPriceInfoSeason.gameObject.SetActive(true);
            panelPriceInfoGame.gameObject.SetActive(true);

            switch(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
            {
                case GameMode.League:
                panelPriceInfoSeason.labelText.text = "WIN THE LEAGUE TO GET THE COINS";
                break;
                
                 case GameMode.Season:
                panelPriceInfoSeason.labelText.text = "WIN THE SEASON TO GET THE COINS";
                break;

                case GameMode.Worldcup:
                panelPriceInfoSeason.labelText.text = "WIN THE WORLDCUP TO GET THE COINS";
                break;
            }

            panelPriceInfoGame.labelText.text = "WIN THE NEXT GAME TO GET THE COINS";

            panelSeasonInfoNextGame.gameObject.SetActive(true);

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotRoundRobin(selectedDivision))
            {
                panelSeasonInfoRoundTable.gameObject.SetActive(true);
                BuildRoundTable();
            }

            if (GameEngineSingleton<SeasonManager>.Instance.hasSeasonGotKOphase(selectedDivision))
            {
                panelSeasonInfoKnockout.gameObject.SetActive(true);
                BuildKnockout();
            }

            panelSeasonInfoReset.gameObject.SetActive(true);

            scrollViewPanelSeasonInfos.RebuildContent();

            BuildRoundTable();
            BuildKnockout();
            BuildNextGame();

            if (selectFirst)
            {
                scrollViewPanelSeasonInfos.ScrollToNode(panelSeasonInfoNextGame.transform, true);
            }
        }

        // The season prize gets no opponent, while the game prize below gets selectedTeam2.
        panelPriceInfoSeason.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition));
        panelPriceInfoGame.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition));
    }

    /// <summary>
    /// Always leaves Next clickable; OnNextClicked still checks the flag.
    /// </summary>
    void VerifySelection ()
    {
        buttonNext.interactable = true;
    }

    public void OnNextClicked ()
    {
        if (!buttonNext.interactable)
        {
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // With the season over, world cup divisions go back to game mode selection and the rest to
        // season selection; otherwise a single-player game is set up in game settings.
        if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision))
        {
            if (selectedDivision.isWorldcup)
            {
                menuManager.ShowMenu(menuGameModeSelect);
            }
            else
            {
                menuManager.ShowMenu(menuSeasonSelect);
            }
        }
        else
        {
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            menuManager.ShowMenu(menuGameSettings);
        }
    }

    public void OnBackClicked ()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuSeasonSelect);
    }

    public void OnHomeClicked ()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    /// <summary>
    /// Asks for confirmation before resetting; the reset happens only in OnResetSeasonConfirm.
    /// </summary>
    public void OnRestartSeasonClicked ()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        Dialog dialog = GameObject.Instantiate<GameObject>(prefabDialog.gameObject).GetComponent<Dialog>();
        dialog.labelHeader.text                 = "RESET SEASON";
        dialog.labelButtonLeft.text             = "CANCEL";
        dialog.labelButtonRight.text            = "RESET";
        dialog.labelTitle.text                  = "Please confirm that you want to reset this season!";
        dialog.labelText.text                   = string.Empty;
        dialog.onRightButton                    = OnResetSeasonConfirm;
        dialog.onLeftButton                     = OnResetSeasonCancel;
        // Focus starts on the RESET button, but closing the dialog counts as the left CANCEL
        // button.
        dialog.initialSelectedGameObject        = dialog.panelButtonRight;
        dialog.onCloseIsLeft                    = true;
        // Pushed with PushMenu rather than shown with ShowMenu, unlike the navigation handlers
        // here.
        menuManager.PushMenu(dialog);
    }

    public void OnResetSeasonCancel (Dialog dialog)
    {
    }

    public void OnResetSeasonConfirm (Dialog dialog)
    {
        // Resets, saves and reports the division with a "Reset" event, then returns to season
        // selection.
        GameEngineSingleton<SeasonManager>.Instance.ResetSeason(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        GameEngineSingleton<SeasonManager>.Instance.SaveDivision(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition);
        GameEngineSingleton<GameProfile>.Instance.SendDivisionAnalytics(GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition, "Reset");
        menuManager.ShowMenu(menuSeasonSelect);
    }

    /// <summary>
    /// Plays the current round with index cast to Game.Team; index 1 gives a 3-0 score, index 2
    /// gives 0-3, and any other index gives 0-0.
    /// </summary>
    public void OnSimulate(int index)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        
        GameEngineSingleton<SeasonManager>.Instance.simuRound(selectedDivision, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<GameProfile>.Instance.selectedTeam2, (Game.Team)index, (index == 1) ? 3 : 0, (index== 2) ? 3 : 0);
        // Rebuilds without scrolling so the user stays on the page they were viewing.
        BuildSeasonInfo (false);
    }

    /// <summary>
    /// Submit on the reset page opens the reset dialog; on any other page it only moves input focus
    /// to Next.
    /// </summary>
    public void OnSubmitClicked ()
    {
        if (scrollViewPanelSeasonInfos.selectedTransform == panelSeasonInfoReset.transform)
        {
            OnRestartSeasonClicked();
        }
        else
        {
            GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = buttonNext.gameObject;
        }
    }

    public void OnTeamManagerClicked ()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // The team is selected before the editor is shown, and the tab is switched after it is
        // shown.
        menuManager.menuTeamEditor.Select(selectedTeam);
        menuManager.ShowMenu(menuManager.menuTeamEditor);
        menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }
}
