/*
 * Lets the player pick a league, season or world cup division for the current game mode and shows
 * that division's state: not started, in progress with its next round, or finished. OnMenuOpening
 * hides every info panel, then BuildDivisions fills the list and restores the last division chosen
 * in this mode from the plist. SelectDivision then shows the one info panel that matches the
 * division's state. VerifySelection decides whether Next is enabled, and OnNextClicked opens team
 * selection for a new season or the season menu for a running one. Rewarded videos go through
 * OnVideoClicked and OnVideoWatched and may change whether a division is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class MenuSeasonSelect : Menu
{
    public Menu menuGameModeSelect;
    public Menu menuGameSettings;
    public Menu menuSeasonTeamSelect;
    public Menu menuSeason;

    public Text labelHeader;
    public RectTransform[] panelSeasonInfos;
    public PanelSeasonStart panelSeasonStart;
    public PanelSeasonInfoNextGame panelSeasonNextRound;
    public PanelSeasonInfoComplete panelSeasonComplete;

    public PanelSeasonSelectSeason panelSeasonSelectSeason;
    public PanelSeasonSelectSeasonNode selectedDivision;
    public Button buttonNext;
    public Button buttonPrev;
    public PanelPriceInfo panelPriceInfo;
    public Text labelXPNextRound;

    public DivisionDefinition videoWatchDivisionDefinition;

    /// <summary>
    /// Panels are hidden before BuildDivisions runs, because SelectDivision only turns on the panel
    /// that fits the chosen division.
    /// </summary>
    public override void OnMenuOpening()
    {
        base.OnMenuOpening();

        foreach (RectTransform panelInfo in panelSeasonInfos)
        {
            panelInfo.gameObject.SetActive(false);
        }

        BuildDivisions();
        VerifySelection();
    }

    void SetPrizeInfoText()
    {
        // Sets the prize text for the mode. SelectDivision calls this again each time so the text
        // is reset after the won-season branch changed it to a congratulation.
        switch (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
        {
            case GameMode.League:
                panelPriceInfo.labelText.text = "WIN THE LEAGUE TO GET THE COINS";
                break;
            case GameMode.Season:
                panelPriceInfo.labelText.text = "WIN THE SEASON TO GET THE COINS";
                break;
            case GameMode.Worldcup:
                panelPriceInfo.labelText.text = "WIN THE WORLDCUP TO GET THE COINS";
                break;
        }
    }

    /// <summary>
    /// The divisions come from the profile and depend on the mode. Any other mode leaves the list
    /// null and keeps the current header text.
    /// </summary>
    void BuildDivisions()
    {
        List<DivisionDefinition> divisionDefinitions = null;

        SetPrizeInfoText();

        switch (GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode)
        {
            case GameMode.League:
                labelHeader.text = "SELECT LEAGUE";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetLeagueDefinitions();
                break;
            case GameMode.Season:
                labelHeader.text = "SELECT SEASON";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetSeasonDefinitions();
                break;
            case GameMode.Worldcup:
                labelHeader.text = "WORLDCUP RUSSIA 2018";
                divisionDefinitions = GameEngineSingleton<GameProfile>.Instance.GetWorldCupDefinitions();
                break;
            default:
                break;
        }

        panelSeasonSelectSeason.SetDivisions(divisionDefinitions);
        panelSeasonSelectSeason.onDivisionSelected = OnDivisionSelected;

        // The plist key is the mode name plus "_Division", so "Season" gives "Season_Division". It
        // holds the seasonID that OnDivisionSelected saved.
        DivisionDefinition divisionDefinition = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString(String.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() + "_Division"));
        selectedDivision = panelSeasonSelectSeason.GetDivisionNode(divisionDefinition);
        // If no ID was saved, or the saved one is not in the list, the first node is used, so a
        // selection is always made before SelectDivision.
        if (selectedDivision == null)
        {
            selectedDivision = panelSeasonSelectSeason.GetFirstDivisionNode();
        }

        SelectDivision(selectedDivision);
        panelSeasonSelectSeason.scrollView.EnsureFirstVisible(selectedDivision.transform, false);
    }

    /// <summary>
    /// A tap on the node that is already selected does nothing: no click sound, no save and no
    /// panel rebuild.
    /// </summary>
    public void OnDivisionSelected(PanelSeasonSelectSeasonNode divisionNode)
    {
        if (selectedDivision == divisionNode)
        {
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Saves the choice under the same per-mode key that BuildDivisions reads, so the division
        // is remembered for that mode.
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setString(String.Empty + GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition.gameMode.ToString() +
                                                         "_Division",
                                                         divisionNode.divisionDefinition.seasonID);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();

        SelectDivision(divisionNode);
    }

    /// <summary>
    /// The division's state picks the panel. If the season is not running, the start panel shows
    /// and the profile team is cleared. If it is running and finished, the complete panel shows. If
    /// it is running and not finished, the next-round panel shows with the opponent and the XP for
    /// that round.
    /// </summary>
    public void SelectDivision(PanelSeasonSelectSeasonNode division)
    {
        selectedDivision = division;

        SetPrizeInfoText();

        foreach (RectTransform panelInfo in panelSeasonInfos)
        {
            panelInfo.gameObject.SetActive(false);
        }

        // A division that is not running has no team yet, so the price is shown without a team or
        // difficulty.
        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
        {
            panelPriceInfo.gameObject.SetActive(true);
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = null;
            panelSeasonStart.gameObject.SetActive(true);
            panelSeasonStart.SetDivisionDefinition(division.divisionDefinition);
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, null, null);
        }
        else
        {
            // For a running division the team stored by SeasonManager is loaded into the profile,
            // and the panels below read it from there.
            GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = GameEngineSingleton<TeamManager>.Instance.GetTeamByUniqueId(GameEngineSingleton<SeasonManager>.Instance.GetSeasonTeam(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition));
            if (GameEngineSingleton<SeasonManager>.Instance.isSeasonFinished(selectedDivision.divisionDefinition))
            {
                panelSeasonComplete.gameObject.SetActive(true);
                panelSeasonComplete.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1);

                // The price panel stays visible only when the finished season was won.
                if (GameEngineSingleton<SeasonManager>.Instance.DidWinSeason(selectedDivision.divisionDefinition))
                {
                    panelPriceInfo.gameObject.SetActive(true);
                    panelPriceInfo.labelText.text = "CONGRATULATIONS!";
                }
                else
                {
                    panelPriceInfo.gameObject.SetActive(false);
                }
                labelXPNextRound.text = string.Empty;
            }
            else
            {
                // Both getOpponent calls receive homeMatch and isFinal by ref. The second call starts
                // from whatever the first one wrote into them.
                bool homeMatch = true;
                bool isFinal = false;

                panelPriceInfo.gameObject.SetActive(true);
                panelSeasonNextRound.gameObject.SetActive(true);
                panelSeasonNextRound.SetDivision(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref homeMatch, ref isFinal));
                labelXPNextRound.text = "+" + GameEngineSingleton<GameProfile>.Instance.GetXP(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, GameEngineSingleton<SeasonManager>.Instance.getOpponent(selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, ref homeMatch, ref isFinal), -1) + "XP";

            }
            // Shown for both running states, using the difficulty stored when the season started.
            panelPriceInfo.SetPrice(GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition, null, selectedDivision.divisionDefinition, GameEngineSingleton<GameProfile>.Instance.selectedTeam1, null, GameEngineSingleton<SeasonManager>.Instance.getSeasonDifficulty(selectedDivision.divisionDefinition));
        }


        VerifySelection();
    }



    /// <summary>
    /// A running season enables Next even when it is locked. Only a division that is not running is
    /// checked against the lock.
    /// </summary>
    void VerifySelection()
    {
        if (selectedDivision == null)
        {
            buttonNext.interactable = false;
        }
        else
        {
            if (GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
            {
                buttonNext.interactable = true;
            }
            else
            {
                if (GameEngineSingleton<SeasonManager>.Instance.isSeasonLocked(selectedDivision.divisionDefinition))
                {
                    buttonNext.interactable = false;
                }
                else
                {
                    buttonNext.interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// The interactable check also stops calls that do not come from a button press while Next is
    /// disabled.
    /// </summary>
    public void OnNextClicked()
    {
        if (!buttonNext.interactable)
        {
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        // Both branches store the same profile values: the division, no event configuration and
        // one player. Only the next menu differs.
        if (!GameEngineSingleton<SeasonManager>.Instance.isSeasonRunning(selectedDivision.divisionDefinition))
        {
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            menuManager.ShowMenu(menuSeasonTeamSelect);
        }
        else
        {
            GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = selectedDivision.divisionDefinition;
            GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
            GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
            menuManager.ShowMenu(menuSeason);
        }
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuGameModeSelect);
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.ShowMenu(menuManager.menuGameMode);
    }

    public void OnVideoWatched()
    {
        // After the reward is recorded, the start panel is refreshed and Next is checked again,
        // because the lock state may have changed.
        GameEngineSingleton<SeasonManager>.Instance.WatchedVideo(videoWatchDivisionDefinition);

        panelSeasonStart.UpdatePanel();
        VerifySelection();
    }

    public void OnVideoClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        if (GameEngineSingleton<GameEngineAds>.Instance.IsRewardedVideoAvailable())
        {
            // Saves the division now, so the reward callback uses the division that was on the
            // start panel when the video began.
            videoWatchDivisionDefinition = panelSeasonStart.divisionDefinition;
            GameEngineSingleton<GameEngineAds>.Instance.ShowRewardedVideo(OnVideoWatched);
        }
    }
}
