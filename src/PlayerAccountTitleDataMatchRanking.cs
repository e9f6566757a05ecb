/*
 * Serializable ranking settings: one float factor plus a list of rules that stays null until
 * assigned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAccountTitleDataMatchRanking
{
	public float EquipmentLevelFactor;
	public List<PlayerAccountTitleDataMatchRankingRule> Rules;
};
