/*
 * Serializable pair of spin settings, Free and Premium, both created on construction so neither
 * starts out null.
 */
using System;

[Serializable]
public class PlayerAccountSpinConfigurations
{
	public PlayerAccountSpinConfiguration Free;
	public PlayerAccountSpinConfiguration Premium;

	public PlayerAccountSpinConfigurations ()
	{
		Free = new PlayerAccountSpinConfiguration ();
		Premium = new PlayerAccountSpinConfiguration ();
		// Only the Premium entry gets its Premium flag set; Free keeps the default false.
		Premium.Premium = true;
	}
};
