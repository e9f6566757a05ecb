/*
 * Moves a ScrollRect's content toward a target anchoredPosition, lerpTarget, by lerping in each
 * Update. Three things set that target: scrolling to an end or a normalized position, keeping the
 * item that holds the input system's selection in view, and snapping to the nearest child after a
 * drag slows down. While the user drags, the drag callbacks stop the lerp. OnEndDrag arms dragEnd,
 * which Update turns into SnapToCenterNode once the velocity falls below 20. The two ends of the
 * range are plus and minus half of the content size minus the viewport size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameEngineScrollView : GameEngineNavigatableContent, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public bool snapToCenter = true;
    public float scrollSpeedOnFocusSelect = 10;
    public float scrollSpeedOnSnap = 2;

    /// <summary>
    /// This is the lerp rate per second. Update switches it between scrollSpeedOnFocusSelect and
    /// scrollSpeedOnSnap according to what started the movement.
    /// </summary>
    private float scrollSpeed = 10;

    private ScrollRect scrollRect;

    public enum ScrollTo
    {
        Beginning,
        End
    }

    /// <summary>
    /// The setter turns a normalized value into a lerpTarget instead of jumping, and works only
    /// along the axis the ScrollRect scrolls.
    /// </summary>
    public float verticalNormalizedPosition {
        get {
            return scrollRect.verticalNormalizedPosition;
        }
        set {
            Canvas.ForceUpdateCanvases();
            if (contentRectTransform == null)
            {
                return;
            }
            scrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
            lerp = true;
            lerpTarget = contentRectTransform.anchoredPosition;

            if (scrollRect.vertical)
            {
                // Content smaller than the viewport cannot scroll, so its target is centred at 0.
                if (contentRectTransform.rect.height < rectTransformViewport.rect.height)
                {
                    lerpTarget.y = 0;
                }
                else
                {
                    float diffY = contentRectTransform.rect.height - rectTransformViewport.rect.height;
                    // With content 1000 and viewport 600 the range is 400. Value 1 gives -200,
                    // value 0 gives 200 and value 0.5 gives 0.
                    lerpTarget.y = (diffY/2f) - (diffY * value);
                }
            }
            else
            {
                if (contentRectTransform.rect.width < rectTransformViewport.rect.width)
                {
                    lerpTarget.x = 0;
                }
                else
                {
                    float diffX = contentRectTransform.rect.width - rectTransformViewport.rect.width;
                    lerpTarget.x = (diffX/ 2f) - (diffX * value);
                }
            }
            // These flags are cleared so the new target holds. The reached flags would override
            // it, dragEnd would start a snap, and scrollDone would stop selection tracking.
            reachedMax = false;
            reachedMin = false;
            scrollDone = false;
            dragEnd = false;
            drag = false;
        }
    }

    private RectTransform rectTransformViewport;
    private RectTransform rectTransformScrollRect;
    private RectTransform contentRectTransform;

    public GameObject lastFocusedGameObject;

    /// <summary>
    /// Caches the ScrollRect parts and hands the content to the base class before base.Awake runs.
    /// </summary>
    public override void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        rectTransformScrollRect = scrollRect.GetComponent<RectTransform>();
        rectTransformViewport = scrollRect.viewport.GetComponent<RectTransform>();
        contentRectTransform = scrollRect.content;
        scrollDone = false;
        content = contentRectTransform;
        base.Awake();
    }

    /// <summary>
    /// Re-enabling resumes selection tracking in Update.
    /// </summary>
    void OnEnable()
    {
        scrollDone = false;
    }

    /// <summary>
    /// Clears all motion state and forgets the last focused item, so the next Update runs
    /// EnsureVisible again for the current selection.
    /// </summary>
    public void Reset()
    {
        lerp = false;
        reachedMin = false;
        reachedMax = false;
        scrollDone = false;
        drag = false;
        dragEnd = false;
        lastFocusedGameObject = null;
    }

    /// <summary>
    /// Sets the target before and after a forced layout rebuild, so the final target uses the
    /// rebuilt content size. With animated false the content jumps straight to it.
    /// </summary>
    public void Scroll(ScrollTo scrollTo, bool animated = true)
    {
        Reset();
        switch (scrollTo)
        {
            case ScrollTo.Beginning:
            verticalNormalizedPosition = 1;
            break;
            
            case ScrollTo.End:
            verticalNormalizedPosition = 0;
            break;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformScrollRect);

        switch (scrollTo)
        {
            case ScrollTo.Beginning:
            verticalNormalizedPosition = 1;
            break;
            
            case ScrollTo.End:
            verticalNormalizedPosition = 0;
            break;
        }
        if (!animated)
        {
            // move immediately
            if (contentRectTransform == null)
            {
                return;
            }

            contentRectTransform.anchoredPosition = lerpTarget;
        }
    }

    /// <summary>
    /// Finds where the child sits along the scroll axis and the window between below and above that
    /// the current scroll position shows, with half the child's size as margin. If the child falls
    /// outside that window, lerpTarget moves the scroll just far enough to bring it to that edge.
    /// Otherwise scrollDone is set.
    /// </summary>
    public void EnsureVisible(GameObject child)
    {
        selectedRectTransform = child.GetComponent<RectTransform>();

        positionSelected = selectedRectTransform.anchoredPosition;
        positionRect = rectTransformViewport.anchoredPosition;

        if (scrollRect.vertical)
        {
            selectedDifference = rectTransformViewport.anchoredPosition - selectedRectTransform.anchoredPosition;
            contentDifference = contentRectTransform.rect.height - rectTransformViewport.rect.height;
            selectedPosition = contentRectTransform.rect.height - selectedDifference.y;
            currentScrollRectPosition = scrollRect.normalizedPosition.y * contentDifference;
            above = currentScrollRectPosition - selectedRectTransform.rect.height / 2 + rectTransformViewport.rect.height;
            below = currentScrollRectPosition + selectedRectTransform.rect.height / 2;
        }
        else
        {
            selectedDifference = rectTransformViewport.anchoredPosition - selectedRectTransform.anchoredPosition;
            contentDifference = contentRectTransform.rect.width - rectTransformViewport.rect.width;
            selectedPosition = -selectedDifference.x;
            currentScrollRectPosition = scrollRect.normalizedPosition.x * contentDifference;
            above = currentScrollRectPosition - selectedRectTransform.rect.width / 2 + rectTransformViewport.rect.width;
            below = currentScrollRectPosition + selectedRectTransform.rect.width / 2;
        }

        if (selectedPosition > above)
        {
            var aboveDifference = selectedPosition - above;
            
            var newPosition = currentScrollRectPosition + aboveDifference;
            float value;
            // Content that fits the viewport has no scroll range, and value 1 avoids dividing by
            // zero.
            if (contentDifference == 0) {
                value = 1;
            } else {
                value = newPosition / contentDifference;
            }
            if (scrollRect.vertical)
            {
                // Uses the same mapping as the setter. Content 1000, viewport 600 and value 0.25
                // give 200 - 0.5 * 200 = 100.
                lerpTarget.y = ((contentRectTransform.rect.height-rectTransformViewport.rect.height)/2) - ((value * 2) * ((contentRectTransform.rect.height-rectTransformViewport.rect.height)/2));
            }
            else
            {
                lerpTarget.x = ((contentRectTransform.rect.width-rectTransformViewport.rect.width)/2) - ((value * 2) * ((contentRectTransform.rect.width-rectTransformViewport.rect.width)/2));
            }
            lerp = true;
        }
        else if (selectedPosition < below)
        {
            var differenceBelow = selectedPosition - below;
            var newPosition = currentScrollRectPosition + differenceBelow;

            float value;
            if (contentDifference == 0) {
                value = 1;
            } else {
                value = newPosition / contentDifference;
            }
            if (scrollRect.vertical)
            {
                lerpTarget.y = ((contentRectTransform.rect.height-rectTransformViewport.rect.height)/2) - ((value * 2) * ((contentRectTransform.rect.height-rectTransformViewport.rect.height)/2));
            }
            else
            {
                lerpTarget.x = ((contentRectTransform.rect.width-rectTransformViewport.rect.width)/2) - ((value * 2) * ((contentRectTransform.rect.width-rectTransformViewport.rect.width)/2));
            }
            lerp = true;
        }
        else
        {
            scrollDone = true;
        }
    }

    /// <summary>
    /// drag is true while the pointer drags. dragEnd runs from release until the snap starts. lerp
    /// is true while the content moves toward lerpTarget.
    /// </summary>
    bool drag;
    bool dragEnd;
    bool lerp;

    Vector2 lerpTarget;

    /// <summary>
    /// These are set when a released drag ends past an end of the range. While lerping, they pin
    /// the target to that end.
    /// </summary>
    bool reachedMin;
    bool reachedMax;

    // This method is for handling scroll panel movement at the end of this scroll panel
    void Update()
    {
        // Empty content has nothing to snap to or focus on.
        if (contentRectTransform.childCount == 0)
        {
            return;
        }

        // Detects overscroll after release, meaning an anchoredPosition beyond half the scroll
        // range either way.
        if (dragEnd)
        {
            if (scrollRect.vertical)
            {
                if (contentRectTransform.anchoredPosition.y < -((contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2))
                {
                    reachedMin = true;
                    reachedMax = false;
                }
                if (contentRectTransform.anchoredPosition.y > (contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2)
                {
                    reachedMax = true;
                    reachedMin = false;
                }
            }
            else
            {
                if (contentRectTransform.anchoredPosition.x < -((contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2))
                {
                    reachedMin = true;
                    reachedMax = false;
                }
                if (contentRectTransform.anchoredPosition.x > (contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2)
                {
                    reachedMax = true;
                    reachedMin = false;
                }
            }
        }
        if (lerp)
        {
            if (scrollRect.vertical)
            {
                if (reachedMin)
                {
                    lerpTarget.y = -((contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2);
                }
                else if (reachedMax)
                {
                    lerpTarget.y = (contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2;
                }
            }
            else
            {
                if (reachedMin)
                {
                    lerpTarget.x = -((contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2);
                }
                else if (reachedMax)
                {
                    lerpTarget.x = (contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2;
                }
            }

            // Each frame covers speed times frame time of the remaining gap. At speed 10 and 0.016
            // s that is 16 percent, so the content approaches the target without landing on it
            // exactly.
            if (useUnscaledDeltaTime) {
                contentRectTransform.anchoredPosition = Vector2.Lerp(contentRectTransform.anchoredPosition, lerpTarget, scrollSpeed * Time.unscaledDeltaTime);
            } else {
                contentRectTransform.anchoredPosition = Vector2.Lerp(contentRectTransform.anchoredPosition, lerpTarget, scrollSpeed * Time.deltaTime);
            }
        }

        // Once the released content slows below 20 units per second, a snap to the nearest child
        // replaces the inertial scroll.
        if (dragEnd)
        {
            if (scrollRect.vertical)
            {
                if (Mathf.Abs(scrollRect.velocity.y) < 20)
                {
                    dragEnd = false;
                    SnapToCenterNode();
                }
            }
            else
            {
                if (Mathf.Abs(scrollRect.velocity.x) < 20)
                {
                    dragEnd = false;
                    SnapToCenterNode();
                }
            }
        }
        // After EnsureVisible finds the item already visible, tracking pauses until the input
        // system reports a new selection.
        if (scrollDone)
        {
            if (GameEngineSingleton<GameEngineInput>.Instance.justSelectedGameObject != null)
            {
                scrollDone = false;
            }
            else
            {
                return;
            }
        }

        GameObject selected = GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject;

        // if nothing is selected, we don't need to select anything
        if (selected == null) {
            return;
        }

        // still have overwrite input at all times
        foreach (RectTransform child in scrollRect.content)
        {
            if (selected.transform.IsChildOf(child) || (selected.gameObject == child.gameObject)) {

                if (lastFocusedGameObject != child.gameObject)
                {
                    // Drops the snap and overscroll state so nothing overrides the target that
                    // EnsureVisible sets.
                    lerp = false;
                    dragEnd = false;
                    reachedMax = false;
                    reachedMin = false;
                    EnsureVisible(child.gameObject);
                    scrollSpeed = scrollSpeedOnFocusSelect;
                    lastFocusedGameObject = child.gameObject;
                }

                return;
            }
        }
    }

    /// <summary>
    /// Any drag stops the scripted movement so the ScrollRect follows the pointer.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        drag = true;
        lerp = false;
        dragEnd = false;
    }


    /// <summary>
    /// Release arms the snap and switches to the snap speed.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        drag = false;
        reachedMin = false;
        reachedMax = false;
        dragEnd = true;
        scrollSpeed = scrollSpeedOnSnap;
    }

    /// <summary>
    /// Treats anchoredPosition as the child's centre and negates y, so the rect grows downward in
    /// content space.
    /// </summary>
    Rect GetNodeRect(RectTransform child)
    {
        Rect rect = child.rect;
        rect.x = child.anchoredPosition.x - rect.width / 2;
        rect.y = -child.anchoredPosition.y - rect.height / 2;
        return rect;
    }

    /// <summary>
    /// Targets the content offset from the child's centre minus half the content size. It is
    /// clamped only at the lower end of the range, and on the vertical axis content shorter than
    /// the viewport is not clamped.
    /// </summary>
    public void SnapToNode(RectTransform child)
    {
        Rect rect = GetNodeRect(child);
        lerp = true;
        lerpTarget = contentRectTransform.anchoredPosition;
        if (scrollRect.vertical) {
            lerpTarget.y = rect.center.y - contentRectTransform.rect.height / 2;
            if (contentRectTransform.rect.height < rectTransformViewport.rect.height)
            {

            }
            else if(lerpTarget.y < -((contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2))
            {
                lerpTarget.y = -((contentRectTransform.rect.height - rectTransformViewport.rect.height) / 2);
            }
        } else {
            lerpTarget.x = rect.center.x - contentRectTransform.rect.width / 2;
            if(lerpTarget.x < -((contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2))
            {
                lerpTarget.x = -((contentRectTransform.rect.width - rectTransformViewport.rect.width) / 2);
            }
        }
    }

    /// <summary>
    /// Picks the child whose span contains the content's centre point on the scroll axis, or else
    /// the child with an edge nearest that point. Strict comparisons mean ties keep the earlier
    /// child.
    /// </summary>
    public void SnapToCenterNode() 
    {
        RectTransform best = null;
        float bestDistance = float.MaxValue;
        float center;

        if (scrollRect.vertical) {
            center = contentRectTransform.anchoredPosition.y + contentRectTransform.rect.height / 2;
        } else {
            center = contentRectTransform.anchoredPosition.x + contentRectTransform.rect.width / 2;
        }

        foreach (RectTransform child in scrollRect.content) 
        {
            Rect rect = GetNodeRect(child);

            if (scrollRect.vertical) {
                if (rect.yMin < center && rect.yMax > center) {
                    SnapToNode(child);
                    return;
                }
                
                float distMin = Mathf.Abs(center - rect.yMin);
                if (distMin < bestDistance) {
                    best = child;
                    bestDistance = distMin;
                }
                
                float distMax = Mathf.Abs(center - rect.yMax);
                if (distMax < bestDistance) {
                    best = child;
                    bestDistance = distMax;
                }
            } else {
                if (rect.xMin < center && rect.xMax > center) {
                    SnapToNode(child);
                    return;
                }
                
                float distMin = Mathf.Abs(center - rect.xMin);
                if (distMin < bestDistance) {
                    best = child;
                    bestDistance = distMin;
                }
                
                float distMax = Mathf.Abs(center - rect.xMax);
                if (distMax < bestDistance) {
                    best = child;
                    bestDistance = distMax;
                }
            }
        }

        // With no children, best stays null and the target is left unchanged.
        if (best != null) {
            SnapToNode(best);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        drag = true;
        lerp = false;
        dragEnd = false;
    }

    /// <summary>
    /// Working values for EnsureVisible, kept as fields between calls.
    /// </summary>
    RectTransform selectedRectTransform;
    Vector3 selectedDifference;
    float contentDifference;
    float selectedPosition;
    float currentScrollRectPosition;
    float above;
    float below;

    Vector3 positionSelected;
    Vector3 positionRect;


    /// <summary>
    /// Unscaled time keeps scrolling animated while Time.timeScale is 0.
    /// </summary>
    public bool useUnscaledDeltaTime;

    /// <summary>
    /// True once EnsureVisible has found the selection already in view.
    /// </summary>
    bool scrollDone;
}
