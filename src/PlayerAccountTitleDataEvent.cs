/*
 * Serializable per-event settings: prize, fee, win and lose experience, rank, a disabled flag and
 * promotion strings.
 */
using System;

[Serializable]
public class PlayerAccountTitleDataEvent
{
	public int    prize;
	public int    fee;
	public int    xpWin;
	public int    xpLose;
	public int    rank;
	public bool   disabled;
	public string promotionText;
	public string promotionTime;
};
