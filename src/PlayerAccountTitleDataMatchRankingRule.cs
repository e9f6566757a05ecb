/*
 * Serializable rule pairing rank bounds and range bounds with a list of event names and a timeout
 * in seconds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAccountTitleDataMatchRankingRule
{
	public int             RankMin;
	public int             RankMax;
	public List<string>    Events;
	public int             RangeMin;
	public int             RangeMax;
	public int             TimeoutInSeconds;
};
