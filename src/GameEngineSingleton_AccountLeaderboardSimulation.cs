/*
 * Declares plain data holders for rewards, combined leaderboards, match history, leaderboard
 * entries and friends lists. None of them has methods, so they only carry values between the code
 * that fills them and the code that reads them.
 */
using System;
using Facebook.Unity;

using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using UnityEngine.UI;
#region Results

public class PlayerAccountRewards
{
  public string item;
  public string rewardText;
  public string rewardHeader;
  public string currency;
  public int value;

  public GameEngineItemDefinition itemDefinition;
}


public class GameEnginePlayerAccountGetCombinedLeadeboardResult
{
  /// <summary>
  /// Combines a general leaderboard page with the page around the player, both PlayFab client
  /// results.
  /// </summary>
  public GetLeaderboardResult Leaderboard;
  public GetLeaderboardAroundPlayerResult Player;
	public string Location;
}

public class GameEnginePlayerAccountGetHistoryGame
{
  public string Name;
  public string ID;
  public string Country;
  public string Avatar;
  public int Result;
  public int Score;
  public int ScoreOp;
}

public class GameEnginePlayerAccountGetHistoryResult
{
  public GameEnginePlayerAccountGetHistoryGame[] Games;
}

public class GameEnginePlayerAccountLeaderboardEntry
{

	public string playerID;
  public string userDisplayName;
  public int value;
  public int position;
  public string avatarURL;
  public Sprite avatarSprite;
  public int rank;
  public string countryCode;

}

public class GameEnginePlayerAccountLeaderboardResults
{
  public List<GameEnginePlayerAccountLeaderboardEntry> entries;
  /// <summary>
  /// The player's own entry is kept apart from the list, so it is available even when absent from
  /// entries.
  /// </summary>
  public GameEnginePlayerAccountLeaderboardEntry playerEntry;
  /// <summary>
  /// Nullable so that an unknown reset or cache time is null rather than a default DateTime.
  /// </summary>
  public DateTime? nextReset;
  public DateTime? timeCached;
}

public class GameEnginePlayerAccountFriendsListEntry
{

  public string playerID;
  public string userDisplayName;
  public string facebookID;

}

public class GameEnginePlayerAccountFriendsListResults
{
  public List<GameEnginePlayerAccountFriendsListEntry> entries;
}
#endregion
