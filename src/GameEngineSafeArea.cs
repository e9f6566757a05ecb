using UnityEngine;

public static class GameEngineSafeArea
{
	/// <summary>
	/// The part of the screen no notch covers, in the menus' units: the canvas is 1136 wide
	/// whatever the screen's width, as GameEngineSafeAreaBase measures the rects it compares.
	/// Example: a 2436 pixel wide screen with a 132 pixel notch on each side gives x 61.6,
	/// width 1012.9.
	/// </summary>
	public static Rect GetSafeArea()
	{
		Rect safeArea = Screen.safeArea;
		float widthAdjust = (float)1136 / (float)Screen.width;
		return new Rect(safeArea.x * widthAdjust, safeArea.y * widthAdjust, safeArea.width * widthAdjust, safeArea.height * widthAdjust);
	}
}
