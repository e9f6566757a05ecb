/*
 * Serializable container for a list of ranking descriptions; the list stays null until assigned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAccountTitleDataRankings
{
	public List<PlayerAccountTitleDataRanking> Statistics;
};
