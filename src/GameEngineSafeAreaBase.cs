/*
 * Shared base for the safe-area components. Awake caches the RectTransform. Each frame, Update
 * compares the screen size, the result of GameEngineSafeArea.GetSafeArea and the transform's
 * hasChanged flag against what it last saw. It calls the overridable ApplySafeArea only when one
 * of them differs. Subclasses call base.Awake before they use rectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineSafeAreaBase : MonoBehaviour {
	
	public bool debug;

	protected RectTransform rectTransform;
	protected Rect initialRectTransform;

	Rect lastSafeArea;

	Vector2 lastScreenSize;


	public virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		initialRectTransform = rectTransform.rect;
	}


	public Rect GetScreenRectPosition(RectTransform rectTransform) {
		
		// Scales the world position by 1136 divided by the screen width. At a width of 2272 the
		// factor is 0.5, so a world x of 400 becomes 200.
		float widthAdjust = (float)1136 / (float)Screen.width;
		
		Vector2 ScreenPosition = rectTransform.position * widthAdjust;
		Vector2 ObjectSize = rectTransform.rect.size;
		Vector2 pivot = rectTransform.pivot;
		
		ScreenPosition.x = ScreenPosition.x - (ObjectSize.x * pivot.x);
		
		// Only x and width are filled in; y and height stay zero, so callers can use only left and
		// right.
		return new Rect(ScreenPosition.x, 0, ObjectSize.x, 0);
	}

	public virtual void ApplySafeArea(Rect safeArea)
	{
	}

	public virtual void Update()
    {

		bool reapply = false;
		// check for screensize changes
		if (lastScreenSize.x != Screen.width) {
			reapply = true;
		} else if (lastScreenSize.y != Screen.height) {
			reapply = true;
		}

		Rect safeArea = GameEngineSafeArea.GetSafeArea();
		if (lastSafeArea != safeArea) {
			reapply = true;
		}
		// check for rectTransform changes
		if (rectTransform.hasChanged) {
			reapply = true;
		}

		// reapply
		if (reapply) {
			// Stores the compared values before applying, so the same screen size and safe area do
			// not trigger a reapply on the next frame.
			lastScreenSize.x = Screen.width;
			lastScreenSize.y = Screen.height;
			lastSafeArea = safeArea;
			ApplySafeArea(safeArea);
		}

    }

}
