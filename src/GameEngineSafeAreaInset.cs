/*
 * Pulls a stretched RectTransform's left and right edges in from unsafe screen areas by editing
 * offsetMin and offsetMax. It compares the safe area against the element's screen rect from
 * GetScreenRectPosition. Move mode shifts the opposite edge by the same amount, so the element
 * slides instead of shrinking. The Awake-time offsets limit how far an edge may come back out when
 * the unsafe area gets smaller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSafeAreaInset : GameEngineSafeAreaBase {
	
	public enum InsetMode {
		Inset,
		Move,
	}

	public InsetMode insetLeft;
	public InsetMode insetRight;

	[HideInInspector]
	public Vector2 initialSize;
	[HideInInspector]
	public Vector2 initialOffsetMin;
	[HideInInspector]
	public Vector2 initialOffsetMax;

    public override void Awake()
    {
        base.Awake();
		initialSize = rectTransform.rect.size;
		initialOffsetMin = rectTransform.offsetMin;
		initialOffsetMax = rectTransform.offsetMax;
    }

    public override void ApplySafeArea(Rect safeArea)
    {
		// -Vector2.one marks an offset as untouched, and the writes at the end skip it.
		Vector2 offsetMin = -Vector2.one;
		Vector2 offsetMax = -Vector2.one;

		if (debug) {
			Debug.Log("SafeArea  : " + safeArea);
			Debug.Log("ScreenRect: " + GetScreenRectPosition(rectTransform) + ", left: " + GetScreenRectPosition(rectTransform).left + ", right: " + GetScreenRectPosition(rectTransform).right);
			Debug.Log("initialOffsetMin: " + initialOffsetMin + ", max: " + initialOffsetMax);
			Debug.Log("currentOffsetMin: " + rectTransform.offsetMin + ", max: " + rectTransform.offsetMax);
		}

		float deltaInsetLeft = safeArea.left - GetScreenRectPosition(rectTransform).left;

		// A negative left delta means the edge already lies inside the safe area. The edge is then
		// only walked back toward its initial offset, never past it. Example: an initial
		// offsetMin.x of 0 and a current value of 30 give a delta of -30.
		if (deltaInsetLeft < -.5f) {
			if (rectTransform.offsetMin.x > initialOffsetMin.x) {
				deltaInsetLeft = initialOffsetMin.x - rectTransform.offsetMin.x;
			} else {
				deltaInsetLeft = 0;
			}
		}
		// The half-pixel dead band stops small float differences from nudging the edge on every
		// reapplication.
		if (deltaInsetLeft > 0.5f || deltaInsetLeft < -0.5f) {
			
			if (debug) {
				Debug.Log("inset left by " + deltaInsetLeft);
			}
			offsetMin = rectTransform.offsetMin + new Vector2(deltaInsetLeft, 0f);
			if (insetLeft == InsetMode.Move) {
				offsetMax = rectTransform.offsetMax + new Vector2(deltaInsetLeft, 0f);
			}
		}

		float deltaInsetRight = safeArea.right - GetScreenRectPosition(rectTransform).right;

		// Mirrors the left case: a positive right delta means room to grow back, limited to
		// returning offsetMax.x to its initial value.
		if (deltaInsetRight > 0.5f) {
			if (rectTransform.offsetMax.x < initialOffsetMax.x) {
				deltaInsetRight = initialOffsetMax.x - rectTransform.offsetMax.x;
			} else {
				deltaInsetRight = 0;
			}
		}
		if (deltaInsetRight < -.5f || deltaInsetRight > 0.5f) {
			if (debug) {
				Debug.Log("inset right by " + deltaInsetRight);
			}
			// In Move mode the left edge follows the right one, and this replaces any offsetMin
			// computed for the left side above.
			if (insetRight == InsetMode.Move) {
				offsetMin = rectTransform.offsetMin + new Vector2(deltaInsetRight, 0f);
			}
			offsetMax = rectTransform.offsetMax + new Vector2(deltaInsetRight, 0f);
		}

		if (offsetMin != -Vector2.one && offsetMin != rectTransform.offsetMin) {
			rectTransform.offsetMin = offsetMin;
		}
		if (offsetMax != -Vector2.one  && offsetMax != rectTransform.offsetMax) {
			rectTransform.offsetMax = offsetMax;
		}
	}

}
