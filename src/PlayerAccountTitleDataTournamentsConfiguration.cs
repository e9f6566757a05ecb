using System;

[Serializable]
public class PlayerAccountTitleDataTournamentsConfiguration
{
	public PlayerAccountTitleDataTournamentConfiguration DailyTournament;
	public PlayerAccountTitleDataTournamentConfiguration WeeklyTournament;
};
