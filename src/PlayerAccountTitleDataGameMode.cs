/*
 * Serializable game-mode data carrying only a promotion text and a promotion time, both strings.
 */
using System;

[Serializable]
public class PlayerAccountTitleDataGameMode
{
	public string promotionText;
	public string promotionTime;
};
