using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online challenges: the event collections of the title data, the events of the selected
/// collection with their fee and prizes, and an event's match through the prepare-match menu.
/// </summary>
public class MenuOnlineChallenges : Menu
{
    public PanelEventCollections panelEventCollections;

    public PanelEventCollectionInfo panelEventCollectionInfo;

    // An event: its prizes by rank and the players holding those ranks; clicking it plays it.
    public PanelEventInfo prefabEventInfo;

    public RectTransform contentEvents;

    public Menu menuPrepareMatch;

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();

        panelEventCollectionInfo.gameObject.SetActive(false);
        panelEventCollections.Rebuild();

        // Time left of the collections and the ranks of the events, as they change.
        InvokeRepeating("UpdateEvents", 1f, 1f);
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();

        CancelInvoke("UpdateEvents");
    }

    public void UpdateEvents()
    {
        panelEventCollections.UpdateEventCollections();

        foreach (Transform child in contentEvents)
        {
            child.GetComponent<PanelEventInfo>().UpdateLeaderboard();
        }
    }

    public void ShowEvents(EventCollection eventCollection)
    {
        GameEngineMisc.DestroyChildGameObjects(contentEvents, true, true, true);

        if (eventCollection == null)
        {
            return;
        }

        foreach (EventConfiguration eventConfiguration in eventCollection.EventConfigurations)
        {
            if (eventConfiguration.Disabled)
            {
                continue;
            }
            eventConfiguration.eventCollection = eventCollection;

            PanelEventInfo panelEventInfo = Instantiate(prefabEventInfo.gameObject, contentEvents, false).GetComponent<PanelEventInfo>();
            panelEventInfo.labelEventName.text = "FEE " + eventConfiguration.Fee + " - PRIZE " + eventConfiguration.Prize;
            panelEventInfo.SetEventConfiguration(eventConfiguration);
            eventConfiguration.FetchLeaderboard();

            EventConfiguration playedEvent = eventConfiguration;
            panelEventInfo.GetComponent<Button>().onClick.AddListener(() => OnEventClicked(playedEvent));
        }
    }

    /// <summary>
    /// The event's match: the player's last team (else the first team) against another team of the
    /// quick game's first division, in the quick game's mode, one player, with the event's fee and prize.
    /// </summary>
    public void OnEventClicked(EventConfiguration eventConfiguration)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        GameProfile gameProfile = GameEngineSingleton<GameProfile>.Instance;
        DivisionDefinition division = gameProfile.GetQuickGameDefinitions()[0];
        if (gameProfile.selectedTeam1 == null)
        {
            gameProfile.selectedTeam1 = division.teams[0];
        }
        do
        {
            gameProfile.selectedTeam2 = division.teams[Random.Range(0, division.teams.Count)];
        }
        while (gameProfile.selectedTeam2 == gameProfile.selectedTeam1);

        gameProfile.homeMatch = true;
        gameProfile.selectedGameModeDefinition = gameProfile.gameModeDefinitions.Find(m => m.gameMode == GameMode.QuickGame);
        gameProfile.selectedDivisionDefinition = null;
        gameProfile.selectedEventConfiguration = eventConfiguration;
        gameProfile.selectedNumberOfPlayers = 1;

        menuManager.ShowMenu(menuPrepareMatch);
    }

    public void OnEventCollectionInfoClicked(EventCollection eventCollection)
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        panelEventCollectionInfo.SetEventCollection(eventCollection);
        panelEventCollectionInfo.gameObject.SetActive(true);
    }

    public void OnEventCollectionInfoClose()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        panelEventCollectionInfo.gameObject.SetActive(false);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);

        menuManager.BackMenu();
    }
}
