/*
 * Extension helpers that replace one world-space axis of a Transform's position, and read a
 * GameObject's own active flag.
 */
using UnityEngine;

public static class GameEngineExtensions
{
	public static void SetX(this Transform transform, float x)
	{
		// Vector3 is a struct, so the position is copied, changed and assigned back as a whole.
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
	}

	public static void SetY(this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}

	/// <summary>
	/// Reads activeSelf, so this is true even when an inactive parent hides the object.
	/// </summary>
	public static bool GetActive(this GameObject gameObject)
	{
		return gameObject.activeSelf;
	}
}
