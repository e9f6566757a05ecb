/*
 * Grows a RectTransform's sizeDelta width from its Awake-time size by the safe area's left inset
 * times factor for the Left and Right sides. Top and Bottom keep the initial size. Example: a left
 * inset of 44 with factor 0.5 adds 22 to the width.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSafeAreaAdjustSize : GameEngineSafeAreaBase {
	
	public enum Direction {
		Top,
		Left,
		Right,
		Bottom,
	}
	public float factor = 1f;
	public Direction side;

	Vector2 initialSize;

    public override void Awake()
    {
        base.Awake();
		initialSize = rectTransform.sizeDelta;
    }

	public override void ApplySafeArea(Rect safeArea)
    {
		Vector2 newSize = initialSize;
		switch(side) {
		case Direction.Left:
			newSize = initialSize + new Vector2(safeArea.left * factor, 0f);
			break;
		case Direction.Right:
			newSize = initialSize + new Vector2(safeArea.left * factor, 0f);
			break;
		}
		if (newSize.x != rectTransform.sizeDelta.x || newSize.y != rectTransform.sizeDelta.y) {
			rectTransform.sizeDelta = newSize;
		}
	}
}
