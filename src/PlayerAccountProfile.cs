/*
 * Adds read-only views of stored statistics and currency balances to the base account profile.
 * Each one is looked up on every read through PlayerAccount.Instance for this profile, with 0 as
 * the statistic default. It also keeps a list of finished event IDs, rebuilt from JSON read-only
 * user data on each local read-only update. DidPlayEvent checks an event ID against that list.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Json;

public class PlayerAccountProfile : GameEnginePlayerAccountProfile
{
	/// <summary>
	/// Set only in UpdateLocalUserReadOnly, and DidPlayEvent relies on that having run.
	/// </summary>
	public List<string> finishedEvents;
	
	public PlayerAccountProfile(bool _isLocalUser = false) : base(_isLocalUser)
	{
		
	}
	
	public int xp
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("XP", 0, this);
		}
	}
	
	public int rank
	{
		get
		{
			// Recomputed from the current XP on each read, with the same rank definition
			// PanelProfile uses.
			RankInfo rankInfo = GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetRankInfo(xp); 
			
			return rankInfo.rank;
		}
	}
	
	public int coins
	{
		get
		{
			return PlayerAccount.Instance.GetVirtualCurrencyBalance("CN", this);
		}
	}	
	
	public int cash
	{
		get
		{
			return PlayerAccount.Instance.GetVirtualCurrencyBalance("CA", this);
		}	
	}
	

	public int winsTotal
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("Wins", 0, this);
		}
	}

	public int wonTournaments
	{
		get
		{
			// Sum of weekly, daily and league tournament wins, each defaulting to 0.
			return PlayerAccount.Instance.GetPlayerStatisticValue("WonWeeklyTournaments", 0, this) +
				   PlayerAccount.Instance.GetPlayerStatisticValue("WonDailyTournaments", 0, this) +
				   PlayerAccount.Instance.GetPlayerStatisticValue("WonLeagueTournaments", 0, this);
		}
	}

	public int wonEvents
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("WonEvents", 0, this);
		}
	}	
	
	public int goals
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("Goals", 0, this);
		}
	}	
	
	public int losesTotal
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("Loses", 0, this);
		}
	}

	public int wonCoinsTotal
	{
		get
		{
			return PlayerAccount.Instance.GetPlayerStatisticValue("WonCoinsTotal", 0, this);
		}		
	}
	
	public override void UpdateLocalUserReadOnly(Dictionary<string, UserDataRecord> _userReadOnlyData)
    {
		base.UpdateLocalUserReadOnly(_userReadOnlyData);
		
		// Reset before the lookup so that, with no stored data, the list is empty rather than
		// holding earlier entries.
		finishedEvents = new List<string>();
		
		string finishedEventsString = PlayerAccount.Instance.GetLocalReadOnlyUserData("FinishedEventsUniqueID", this);
		if (finishedEventsString != null)
		{
			finishedEvents = PlayFab.Json.JsonWrapper.DeserializeObject<List<string>>(finishedEventsString);
		}
	}
	
	public bool DidPlayEvent(string uniqueEventID)
	{			
		// Linear, exact string match; IDs that differ only in case don't match.
		foreach(string uqID in finishedEvents)
		{
			if (uqID == uniqueEventID)
			{
				return true;
			}
		}
		
		return false;
	}	
}
