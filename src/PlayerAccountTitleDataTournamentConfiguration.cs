/*
 * One tournament from the title data: the statistic it ranks on and its ranks.
 */
using System;

[Serializable]
public class PlayerAccountTitleDataTournamentConfiguration
{
	public string StatisticName;
	public int[]  Ranks;
};
