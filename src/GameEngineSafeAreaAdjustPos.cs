/*
 * Keeps a RectTransform at its Awake-time local position plus the posAdjust offset whenever the
 * base class reapplies the safe area. The safe area rectangle itself is not read.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSafeAreaAdjustPos : GameEngineSafeAreaBase
{

	public Vector2 posAdjust;

	Vector2 initialPos;

    public override void Awake()
    {
		base.Awake();
		initialPos = rectTransform.localPosition;
    }

	public override void ApplySafeArea(Rect safeArea)
	{
		Vector2 newPos = initialPos + posAdjust;
		if (newPos.x != rectTransform.localPosition.x || newPos.y != rectTransform.localPosition.y) {
			rectTransform.localPosition = newPos;
		}
	}

}
