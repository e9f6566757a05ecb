/*
 * Serializable entry of a spin's Pies list, pairing a Type string with an integer Value.
 */
using System;

[Serializable]
public class PlayerAccountSpinConfigurationPie
{
	public string Type;
	public int Value;
};
