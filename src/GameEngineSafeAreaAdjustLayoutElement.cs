/*
 * Widens a sibling LayoutElement's minimum width so it reaches into the unsafe screen inset, using
 * the safe area that the base class passes to ApplySafeArea. The starting minWidth is recorded
 * once in Awake. Each reapplication adds its delta to that recorded value, so repeated calls do
 * not pile up. Example: a safe-area left of 40 with the element at screen x 0 sets minWidth to the
 * initial value plus 40.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSafeAreaAdjustLayoutElement : GameEngineSafeAreaBase {
	
	public enum InsetMode {
		None,
		Enlarge,
	}

	public InsetMode insetLeft;
	public InsetMode insetRight;

	public float factor = 1f;

	[HideInInspector]
	public float initialLayoutElementMinimumSize;

	LayoutElement layoutElement;

    public override void Awake()
    {
        base.Awake();
		layoutElement = GetComponent<LayoutElement>();
		if (layoutElement != null) {
			initialLayoutElementMinimumSize = layoutElement.minWidth;
		}
	}

	public override void ApplySafeArea(Rect safeArea)
    {
		switch(insetLeft) {
		case InsetMode.Enlarge:
			float deltaInsetLeft = safeArea.left - GetScreenRectPosition(rectTransform).left;
			layoutElement.minWidth = initialLayoutElementMinimumSize + deltaInsetLeft;
			break;
		}
		
		switch(insetRight) {
		
		case InsetMode.Enlarge:
			float deltaInsetRight = GetScreenRectPosition(rectTransform).right - safeArea.right - safeArea.left + safeArea.left * factor;
			layoutElement.minWidth = initialLayoutElementMinimumSize + deltaInsetRight;
			break;
		}

	}
}
