/*
 * Constants shared across the game: input action ids, the normal and focused colours for focusable
 * UI, and the volume for a ball kick.
 */
using UnityEngine;

public static class Defs
{
	// Rewired action ids of the game's input actions.
	public enum GameEngineInputActionID
	{
		UISubmit = 0,
		UICancel = 1,
		UIScrollUp = 2,
		UIScrollDown = 3,
		Horizontal = 4,
		Vertical = 5,
		Button1 = 6,
		Button2 = 7,
		Button3 = 8,
	}

	public static readonly Color kGameEngineFocusDefaultColorNormal = Color.white;
	/// <summary>
	/// Opaque yellow-orange: full red, 0.8 green, no blue.
	/// </summary>
	public static readonly Color kGameEngineFocusDefaultColorFocus = new Color(1f, 0.8f, 0f, 1f);

	public const float kVolumeBallKick = 0.7f;
}
