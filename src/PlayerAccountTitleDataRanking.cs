/*
 * Serializable description of one ranking: a statistic name plus name, type, info and header
 * strings.
 */
using System;

[Serializable]
public class PlayerAccountTitleDataRanking
{
	public string StatisticName;
	public string Name;
	public string Type;
	public string Info;
	public string Header;
};
