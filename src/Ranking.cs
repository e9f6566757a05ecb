/*
 * Defines serializable rank and league data, a RankInfo result holder, and a UI component that
 * shows a rank number with its league sprite. RankStatus gets the league either from a supplied
 * RankInfo or by looking the rank up in the profile's rank definition. Every SetRank overload
 * finishes by choosing a font that fits the label length.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ Serializable ]
public class Rank
{
	public int xpRequired;

	// Used by UI:
	public int relativeXpRequiredForNextRank;
}//EOC

[ Serializable ]
public class League
{
	public int 		rankFrom;
	public int 		rankTo;
	public Sprite 	sprite;

	// internal
	public string 	name;
	public int 		achievementIndex;
}//EOC

public class RankInfo
{
	public int 		rank;
	public int 		xpRelativeToRank;
	public int 		xpRequiredForNextRank;
	public double 	xpRequiredForNextRankPercent;
	public League 	league;
}//EOC

public class RankStatus : MonoBehaviour
{
	public Text labelRank;
	public Image imageRank;

	public Font fontBig;
	public Font fontSmall;

	public void SetRank(RankInfo rankInfo)
	{
		labelRank.text 		= string.Empty + rankInfo.rank;
		imageRank.sprite 	= rankInfo.league.sprite;
		
		UpdateFont();
	}

	public void SetRank(int rank)
	{
		League 	tLeague 			= GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetLeague(rank);
		
		labelRank.text 		= string.Empty + rank;
		imageRank.sprite 	= tLeague.sprite;
		
		UpdateFont();
	}

	public void SetRank()
	{
		// With no rank, shows a placeholder and still uses rank 1's league for the sprite.
		League 	tLeague 			= GameEngineSingleton<GameProfile>.Instance.rankDefinition.GetLeague(1);
		
		labelRank.text 		= "---";
		imageRank.sprite 	= tLeague.sprite;
		
		UpdateFont();
	}

	public void UpdateFont()
	{
		// Labels of three or more characters, such as 100 or the placeholder, switch to the
		// smaller font.
		if (labelRank.text.Length > 2)
		{
			labelRank.font = fontSmall;
		}
		else
		{
			labelRank.font = fontBig;
		}
	}
}//EOC
