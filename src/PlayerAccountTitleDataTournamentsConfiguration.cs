using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAccountTitleDataTournamentsConfiguration
{
	public PlayerAccountTitleDataTournamentConfiguration DailyTournament;
	public PlayerAccountTitleDataTournamentConfiguration WeeklyTournament;
	// The tournament of each league, by league name.
	public Dictionary<string, PlayerAccountTitleDataTournamentConfiguration> Leagues;
};
