/*
 * Serializable plain data holding a privacy policy's text, its version string and three display
 * flags.
 */
using System;

[Serializable]
public class PlayerAccountPrivacyPolicy
{
	public string Text;
	public string Version;
	public bool ShowHint;
	public bool MustAccept;
	public bool Show;
};
