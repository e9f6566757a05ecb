/*
 * Serializable settings for one spin: a target, premium and availability flags, a cancelled flag
 * and a list of pie entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerAccountSpinConfiguration
{
	public int Target;
	public bool Premium;
	public bool CanSpin;
	public bool VideoSpinAvailable;
	public bool cancelled;
	public List<PlayerAccountSpinConfigurationPie> Pies;

	public PlayerAccountSpinConfiguration ()
	{
		// Starting with an empty list keeps Pies non-null before any data fills it.
		Pies = new List<PlayerAccountSpinConfigurationPie> ();
	}
};
