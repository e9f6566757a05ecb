/*
 * Builds a prize table with one row per configured prize and fills in winner names from the cached
 * leaderboard. SetEventConfiguration must run first, because UpdateLeaderboard reads the stored
 * configuration and its rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEventInfo : MonoBehaviour
{
	public Text labelEventName;

	public EventPrizeMoney prefabPrizeMoney;
	
	public GameEngineScrollView scrollViewTable;
	public ScrollRect scrollRectTable;
	
	/// <summary>
	/// One past the last prize rank: with three prizes it ends at 4, so only positions 1 to 3 have
	/// a row.
	/// </summary>
	private int maxRank = 0;
	
	private EventConfiguration eventConfiguration;
	
	public void SetEventConfiguration(EventConfiguration _eventConfiguration)
	{
		this.eventConfiguration = _eventConfiguration;
		
		// Old rows are removed first so a second configuration doesn't append to the earlier
		// table.
		GameEngineMisc.DestroyChildGameObjects(scrollRectTable.content.transform, true, true, true);
		
		int rank = 1;
		
		if (eventConfiguration.Prizes != null)
		{
			foreach(int prize in eventConfiguration.Prizes)
			{
				EventPrizeMoney prizeRow = Instantiate(prefabPrizeMoney.gameObject, scrollRectTable.content.transform).GetComponent<EventPrizeMoney>();
				
				prizeRow.labelRank.text = string.Empty + rank;
				
				prizeRow.labelPrize.SetVirtualCurrency("CN", prize);
				
				prizeRow.labelName.text = "WAITING...";
				
				rank++;
			}
		}
		
		maxRank  = rank;
		
		scrollViewTable.Scroll(GameEngineScrollView.ScrollTo.Beginning, true);
	}
	
	public void UpdateLeaderboard()
	{
		GameEnginePlayerAccountLeaderboardResults results = GameEngineSingleton<PlayerAccount>.Instance.GetCachedLeaderboardEntries(eventConfiguration.Leaderboard);
		if (results != null)
		{
			// Every name is reset before refilling, so a player no longer in the prize ranks stops
			// showing.
			foreach(Transform child in scrollRectTable.content.transform)
			{
				EventPrizeMoney prizeRow = child.GetComponent<EventPrizeMoney>();
				prizeRow.labelName.text = "WAITING...";
			}
			
			foreach(GameEnginePlayerAccountLeaderboardEntry entry in results.entries)
			{	
				if (entry.position < maxRank)
				{
					// Positions are 1-based and child indexes are 0-based, so position 1 fills the
					// first row.
					EventPrizeMoney prizeRow = scrollRectTable.content.transform.GetChild(entry.position - 1).GetComponent<EventPrizeMoney>();
					
					prizeRow.labelName.text = entry.userDisplayName;
				}
			}
		}
	}
}
