using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rows of one leaderboard (position, name, value) from the account's leaderboard, and the
/// time of its next reset. A row opens that player's profile popup of the owning menu.
/// </summary>
public class PanelLeaderboard : MonoBehaviour
{
    public ScrollRect scrollRect;

    // A row: a focusable button with a text.
    public GameEngineFocusable prefabEntry;

    public DateTime? nextReset;

    /// <summary>
    /// Shows the leaderboard of statisticName; the row of highlightPlayerID (null: the local
    /// player) is marked. With useCache the entries already read are shown, else they are read
    /// again. onDone runs when the rows are shown, or when the leaderboard could not be read.
    /// </summary>
    public void UpdateLeaderboard(MenuLeaderboard owner, string statisticName, string highlightPlayerID, bool useCache, bool scrollToTop, Action onDone)
    {
        PlayerAccount playerAccount = GameEngineSingleton<PlayerAccount>.Instance;

        GameEngineMisc.DestroyChildGameObjects(scrollRect.content, true, true, true);
        nextReset = null;

        if (highlightPlayerID == null)
        {
            highlightPlayerID = playerAccount.userProfile.userPlayerAccountID;
        }

        if (useCache && playerAccount.GetCachedLeaderboardEntries(statisticName) != null)
        {
            nextReset = playerAccount.GetCachedResetTime(statisticName);
            ShowEntries(owner, playerAccount.GetCachedLeaderboardEntries(statisticName), highlightPlayerID, scrollToTop);
            onDone();
            return;
        }

        playerAccount.ClearAndUpdateLederboard(statisticName);
        // Asked after the entries, so its answer comes when they are in the cache.
        playerAccount.GetResetTime(statisticName, (DateTime? resetTime) =>
        {
            nextReset = resetTime;
            ShowEntries(owner, playerAccount.GetCachedLeaderboardEntries(statisticName), highlightPlayerID, scrollToTop);
            onDone();
        }, (GameEnginePlayerAccountError error) =>
        {
            onDone();
        });
    }

    void ShowEntries(MenuLeaderboard owner, GameEnginePlayerAccountLeaderboardResults results, string highlightPlayerID, bool scrollToTop)
    {
        if (results == null)
        {
            return;
        }

        foreach (GameEnginePlayerAccountLeaderboardEntry entry in results.entries)
        {
            GameEngineFocusable row = Instantiate(prefabEntry.gameObject, scrollRect.content, false).GetComponent<GameEngineFocusable>();

            string text = entry.position + ". " + entry.userDisplayName + "  " + entry.value;
            if (entry.playerID == highlightPlayerID)
            {
                text += " (YOU)";
            }
            row.GetComponentInChildren<Text>().text = text;

            string playerID = entry.playerID;
            row.GetComponent<Button>().onClick.AddListener(() =>
            {
                GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
                owner.menuProfilePopup.playerID = playerID;
                owner.menuManager.PushMenu(owner.menuProfilePopup);
            });
        }

        if (scrollToTop)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }
}
