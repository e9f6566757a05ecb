/*
 * Serializable flags that force the Facebook SDK on or off, with separate Android TV flags.
 */
using System;

[Serializable]
public class GameConfiguration
{
	public bool ForceFacebookSDKEnable;
	public bool ForceFacebookSDKDisable;
	public bool ForceFacebookSDKAndroidTVEnable;
	public bool ForceFacebookSDKAndroidTVDisable;
};
