/*
 * Lists ranking categories from title data as selectable nodes and shows the leaderboard of the
 * chosen one, with prize lines for the top three and a countdown to the next reset. OnMenuOpen
 * clears the labels, picks a tournament and builds the nodes, then starts UpdateTime on a
 * half-second repeat that OnMenuClose cancels. BuildRankingNodes selects the first node it keeps
 * by calling Rebuild, and clicking any node calls Rebuild for that node. Rebuild asks
 * PanelLeaderboard to load the statistic, then in the callback copies nextReset and fills the
 * prize labels. nextReset and activeTournament are shared by Rebuild and UpdateTime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuLeaderboard : Menu
{
    public PanelLeaderboard panelLeaderboard;

    public PlayerAccountTitleDataTournamentsConfiguration tournaments;

    public PlayerAccountTitleDataTournamentConfiguration activeTournament;

    public Button buttonBack;

    public MenuPlayerProfilePopup menuProfilePopup;

    public RectTransform panelResetDetails;

    public Text labelRank1;

    public Text labelRank2;

    public Text labelRank3;

    public Text labelResetTime;

    public Image imageYourLeague;

    /// <summary>
    /// Null until a leaderboard load finishes; UpdateTime hides the countdown while it is null.
    /// </summary>
    public DateTime? nextReset;

    public GameEngineScrollView scrollViewRankings;

    public RankingNode prefabRankingNode;

    public Text labelLeaderboardHeader;

    public MenuLeaderboard()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        this.panelResetDetails.gameObject.SetActive(false);
        this.labelRank1.text = string.Empty;
        this.labelRank2.text = string.Empty;
        this.labelRank3.text = string.Empty;
        this.labelResetTime.text = string.Empty;
        this.tournaments = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments;
        // League tournament first, daily as fallback; Rebuild for the first node then replaces
        // this with that node's tournament.
        this.activeTournament = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetTournamentForLeague();
        if (this.activeTournament == null)
        {
            this.activeTournament = this.tournaments.DailyTournament;
        }
        this.BuildRankingNodes();
        // Invoked by method name, so renaming UpdateTime breaks both this call and the
        // CancelInvoke in OnMenuClose without a compile error.
        this.InvokeRepeating("UpdateTime", 0.5f, 0.5f);
    }

    public void BuildRankingNodes()
    {
        // Set false only after a node is kept, so League nodes dropped by continue never count as
        // the first selection.
        bool isFirst = true;
        GameEngineMisc.DestroyChildGameObjects(this.scrollViewRankings.content, true, true, true);
        foreach (PlayerAccountTitleDataRanking ranking in GameEngineSingleton<PlayerAccount>.Instance.titleData.Rankings.Statistics)
        {
            RankingNode rankingNode = UnityEngine.Object.Instantiate<GameObject>(this.prefabRankingNode.gameObject).GetComponent<RankingNode>();
            PlayerAccountTitleDataTournamentConfiguration tournament = null;
            Sprite sprite = null;
            string info = ranking.Info;
            // Daily and Weekly map to title-data tournaments and League to the player's league
            // tournament; any other type leaves tournament null, so its leaderboard shows no prize
            // lines.
            switch (ranking.Type)
            {
                case "Daily":
                    tournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.DailyTournament;
                    break;
                case "Weekly":
                    tournament = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments.WeeklyTournament;
                    break;
                case "League":
                    tournament = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetTournamentForLeague();
                    // A League node survives only when the player's league tournament uses this
                    // statistic, so only the player's own league is listed.
                    if (tournament == null || tournament.StatisticName != ranking.StatisticName)
                    {
                        UnityEngine.Object.Destroy(rankingNode.gameObject);
                        continue;
                    }
                    info += " (YOUR LEAGUE)";
                    // The league badge comes from the rank computed from the player's current xp.
                    sprite = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp).league.sprite;
                    break;
            }
            // ranking comes from the foreach and rankingNode and tournament are declared inside
            // the loop, so each click handler rebuilds with its own node's values.
            rankingNode.GetComponent<Button>().onClick.AddListener(() => {
                GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
                this.Rebuild(ranking, rankingNode, tournament);
            });
            rankingNode.transform.SetParent(this.scrollViewRankings.content, false);
            rankingNode.SetRanking(ranking, info, tournament, sprite);
            rankingNode.selected = false;
            if (isFirst)
            {
                this.Rebuild(ranking, rankingNode, tournament);
                isFirst = false;
            }
        }
        this.scrollViewRankings.RebuildNavigation();
        // Assumes at least one node was created; GetChild(0) on empty content would throw.
        this.scrollViewRankings.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(this.buttonBack.GetComponent<Selectable>());
        this.buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(this.scrollViewRankings.content.GetChild(0).GetComponent<Selectable>());
        // A normalized position of 1 puts the list at its top.
        this.scrollViewRankings.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Marks only the given node as selected, clears the countdown and prize labels, records the
    /// tournament, then loads the statistic; the labels return only through the load callback.
    /// </summary>
    public virtual void Rebuild(PlayerAccountTitleDataRanking ranking, RankingNode rankingNode, PlayerAccountTitleDataTournamentConfiguration tournament)
    {
        foreach (Transform item in this.scrollViewRankings.content)
        {
            item.GetComponent<RankingNode>().selected = false;
        }
        rankingNode.selected = true;
        this.nextReset = null;
        this.labelResetTime.text = string.Empty;
        // While loading, Back has no down link; the callback links only the first leaderboard
        // row's up direction back to Back.
        this.buttonBack.GetComponent<GameEngineFocusable>().SetNavigationDown(null);
        this.labelRank1.gameObject.SetActive(false);
        this.labelRank2.gameObject.SetActive(false);
        this.labelRank3.gameObject.SetActive(false);
        this.labelResetTime.gameObject.SetActive(false);
        this.activeTournament = tournament;
        this.panelResetDetails.gameObject.SetActive(false);
        // With nextReset just cleared, this hides the countdown at once instead of leaving the
        // previous tournament's time.
        this.UpdateTime();
        this.ShowSpinner(null, -1f);
        this.labelLeaderboardHeader.text = ranking.Header;
        this.panelLeaderboard.UpdateLeaderboard(this, ranking.StatisticName, null, false, true, () => {
            this.HideSpinner();
            this.nextReset = this.panelLeaderboard.nextReset;
            if (this.panelLeaderboard.scrollRect.content.childCount > 0)
            {
                this.panelLeaderboard.scrollRect.content.GetChild(0).GetComponent<GameEngineFocusable>().SetNavigationUp(this.buttonBack);
            }
            // Prize lines need at least three Ranks entries; fewer leaves them and the panel
            // hidden unless a reset time exists.
            if (this.activeTournament != null && this.activeTournament.Ranks != null && this.activeTournament.Ranks.Length >= 3)
            {
                this.labelRank1.text = string.Concat("#1 will earn ", this.activeTournament.Ranks[0]);
                this.labelRank2.text = string.Concat("#2 will earn ", this.activeTournament.Ranks[1]);
                this.labelRank3.text = string.Concat("#3 will earn ", this.activeTournament.Ranks[2]);
                this.labelRank1.gameObject.SetActive(true);
                this.labelRank2.gameObject.SetActive(true);
                this.labelRank3.gameObject.SetActive(true);
                this.panelResetDetails.gameObject.SetActive(true);
            }
            // The details panel shows if there are prize lines, a reset time, or both.
            if (this.nextReset.HasValue)
            {
                this.panelResetDetails.gameObject.SetActive(true);
            }
            this.UpdateTime();
        });
    }

    public override void OnMenuClose()
    {
        base.OnMenuClose();
        this.CancelInvoke("UpdateTime");
    }

    /// <summary>
    /// Overrides Update without calling base, so the base class's per-frame work does not run for
    /// this menu.
    /// </summary>
    public override void Update()
    {
    }

    public void UpdateTime()
    {
        if (!this.nextReset.HasValue || this.activeTournament == null)
        {
            this.labelResetTime.gameObject.SetActive(false);
            return;
        }
        // For a reset 1 day, 3 h, 5 min and 9 s away this shows "1 days and 03:05:09"; with zero
        // days only "03:05:09" is shown.
        TimeSpan timeToReset = this.nextReset.Value - DateTime.UtcNow;
        if (timeToReset.Days != 0)
        {
            this.labelResetTime.text = string.Concat(new string[] { "Top players will receive prizes in ", timeToReset.Days.ToString("D1"), " days and ", timeToReset.Hours.ToString("D2"), ":", timeToReset.Minutes.ToString("D2"), ":", timeToReset.Seconds.ToString("D2"), string.Empty });
        }
        else
        {
            this.labelResetTime.text = string.Concat(new string[] { "Top players will receive prizes in ", timeToReset.Hours.ToString("D2"), ":", timeToReset.Minutes.ToString("D2"), ":", timeToReset.Seconds.ToString("D2"), string.Empty });
        }
        this.labelResetTime.gameObject.SetActive(true);
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(true);
        this.menuManager.BackMenu();
    }

    public void OnHomeClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        // Jumps straight to the game-mode menu through ShowMenu rather than stepping back through
        // the menu stack.
        this.menuManager.ShowMenu(this.menuManager.menuGameMode, null, null, null, null);
    }
}
