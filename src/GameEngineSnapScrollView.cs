/*
 * Makes a ScrollRect on the same GameObject snap its content to fixed page positions along its
 * single scroll axis. RebuildContent measures the viewport, sizes children, resizes the content
 * and stores one anchor position per page. LateUpdate reruns it whenever the layout inputs change,
 * then animates the content toward lerpTarget and reports the page once it arrives. Drags,
 * ScrollTo calls and input axes read through GameEngineInput in Update all feed the shared pages,
 * selectedPage, lerp and lerpTarget state. PageChanged is the one place that updates selectedPage,
 * raises onPageChange and moves the scroll indicators.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

/// <summary>
/// LateUpdate also runs in the editor, so layout is rebuilt there. Update and the focus autoscroll
/// only act while the application is playing.
/// </summary>
[ExecuteInEditMode]
public class GameEngineSnapScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	/// <summary>
	/// Receives the new page index and the active child at that index. The child is null when the
	/// page is not below the item count.
	/// </summary>
	public delegate void PageSnapChange(int page, Transform transform);

	/// <summary>
	/// Raised by PageChanged. An animated ScrollTo raises it once at the start and again when the
	/// animation lands, using the page measured from the final position.
	/// </summary>
	public event PageSnapChange onPageChange;
    /// <summary>
    /// Asked for the currently selected child index by the select axes in Update. A result of -1
    /// means nothing is selected.
    /// </summary>
    public IGameEngineSnapScrollViewSelection selectionInterface;
    public bool autoLayoutChildren;
    /// <summary>
    /// LateUpdate compares this copy with autoLayoutChildren, so toggling the flag triggers a
    /// rebuild.
    /// </summary>
    private bool cachedAutoLayoutChildren;
	/// <summary>
	/// The viewport length is divided by this to get itemSize. Drag swipes also step by this many
	/// pages.
	/// </summary>
	public int itemsVisibleAtOnce = 1;
    /// <summary>
    /// Only PageChanged writes this. RebuildContent jumps to it without raising the event.
    /// </summary>
    public int selectedPage;

    public GameEngineScrollIndicators scrollIndicators;

    /// <summary>
    /// The number of active children counted at the last rebuild. A different live count triggers a
    /// rebuild.
    /// </summary>
    protected int countItems;
    public int pages;
    protected ScrollRect scrollRect;
	protected RectTransform scrollRectTransform;
    protected RectTransform contentRectTransform;
    /// <summary>
    /// While true, LateUpdate moves the content toward lerpTarget each frame.
    /// </summary>
    protected bool lerp;
    protected Vector3 lerpTarget;
    /// <summary>
    /// The page measured in OnBeginDrag. ScrollRight and ScrollLeft step from it.
    /// </summary>
    protected int pageOnDragStart;
    /// <summary>
    /// While the timer is set, LateUpdate adds one to fastSwipeCounter each frame. The counter is
    /// the drag's length in frames.
    /// </summary>
    protected bool fastSwipeTimer;
	protected int fastSwipeCounter;
	protected bool fastSwipe;
    /// <summary>
    /// Holds countItems entries, but only the first pages entries are filled with anchors.
    /// </summary>
    protected Vector3[] pagesAnchorPosition;
    /// <summary>
    /// The viewport size at the last rebuild. LateUpdate rebuilds when the live size differs.
    /// </summary>
    protected Vector2 cachedScrollRectSize = new Vector2( 0f, 0f );
    /// <summary>
    /// These are content local positions along the scroll axis, measured at normalized positions 1
    /// and 0. contentSize is their difference.
    /// </summary>
    protected float contentMinPosition;
    protected float contentMaxPosition;
    protected float contentSize;
    protected float itemSize;
    protected bool horizontal;

    public string buttonAxisScrollLeft;
    public string buttonAxisScrollRight;
    /// <summary>
    /// The enabled flags are worked out in Awake only, from whether each axis name is empty.
    /// </summary>
    private bool buttonAxisScrollLeftEnabled;
    private bool buttonAxisScrollRightEnabled;

    public string buttonAxisSelectLeft;
    public string buttonAxisSelectRight;
    private bool buttonAxisSelectLeftEnabled;
    private bool buttonAxisSelectRightEnabled;

    public bool autoscrollToFocusNode;

    public Transform selectedTransform;

    /// <summary>
    /// Divides both the content length and the page count. In the page count this is integer
    /// division.
    /// </summary>
    public int itemsPerPage = 1;

	// Use this for initialization
	public void Awake()
    {
        // Needs a ScrollRect on this GameObject with content assigned. Otherwise these lookups
        // fail.
        scrollRect = GetComponent<ScrollRect>();
		scrollRectTransform = scrollRect.GetComponent<RectTransform>();
        contentRectTransform = scrollRect.content.GetComponent<RectTransform>();

        buttonAxisScrollLeftEnabled = !string.IsNullOrEmpty(buttonAxisScrollLeft);
        buttonAxisScrollRightEnabled = !string.IsNullOrEmpty(buttonAxisScrollRight);
        buttonAxisSelectLeftEnabled = !string.IsNullOrEmpty(buttonAxisSelectLeft);
        buttonAxisSelectRightEnabled = !string.IsNullOrEmpty(buttonAxisSelectRight);
    }

    /// <summary>
    /// True between drags. OnDrag uses it to run OnBeginDrag on the first drag event, and OnEndDrag
    /// sets it back.
    /// </summary>
    protected bool startDrag = true;
    protected Vector3 positionOnDragStart = new Vector3();
	/// <summary>
	/// The most LateUpdate frames a drag may last and still count as a fast swipe.
	/// </summary>
	protected int fastSwipeTarget = 10;
	public bool useFastSwipe = true;
	/// <summary>
	/// The pointer must move more than this, measured in eventData.position units, for a fast
	/// swipe.
	/// </summary>
	public int fastSwipeThreshold = 10;
	/// <summary>
	/// Multiplied by the clamped frame time to give the per-frame lerp fraction.
	/// </summary>
	public float lerpSpeed = 15;

    public Transform content
    {
        get { return scrollRect.content; }
    }

	/// <summary>
	/// Counts direct children whose own activeSelf flag is set, ignoring their parents' state.
	/// </summary>
	public int GetActiveChildren()
    {
        var activeChildren = 0;

        foreach (Transform child in contentRectTransform)
        {
            if (child.gameObject.activeSelf)
            {
                activeChildren++;
            }
        }
        return activeChildren;
    }

    public void RebuildContent()
    {
		if (scrollRect.horizontal)
        {
            horizontal = true;
        }
        else
        {
            horizontal = false;
        }

        // Cached so LateUpdate does not trigger this rebuild again on the next frame.
        cachedScrollRectSize = scrollRectTransform.rect.size;
        countItems = GetActiveChildren();
        cachedAutoLayoutChildren = autoLayoutChildren;

        if (horizontal)
		{	
			// Example: a viewport 600 wide with 3 items visible gives itemSize 200.
			itemSize = (scrollRectTransform.rect.size.x) / (itemsVisibleAtOnce);
		}
		else
		{
			itemSize = (scrollRectTransform.rect.size.y) / (itemsVisibleAtOnce);
		}

        // Each active child gets a LayoutElement whose minimum size is itemSize along the scroll
        // axis and 0 across it. A LayoutElement is added where one is missing.
        if (autoLayoutChildren && countItems > 0)
        {
            foreach( Transform child in contentRectTransform )
            {
                if(!child.gameObject.activeSelf)
                {
                    continue; 
                }

                var layoutElement = child.GetComponent<LayoutElement>();
                if (layoutElement == null)
                {
                    layoutElement = child.gameObject.AddComponent<LayoutElement>();
                }
                if (horizontal)
                {
                    layoutElement.minWidth = itemSize;
                    layoutElement.minHeight = 0;
                }
                else
                {
                    
                    layoutElement.minHeight = itemSize;
                    layoutElement.minWidth = 0;
                }
                
            }   
        }

        // This is float division. Example: itemSize 200, 10 items and itemsPerPage 2 give a
        // content length of 1000.
        float newSize = itemSize * countItems / itemsPerPage;
        if (horizontal)
        {
            contentRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newSize);
        }
        else
        {
            contentRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newSize);
        }

        // When there are no items the array becomes empty and pages stays 0.
        Array.Resize(ref pagesAnchorPosition, countItems);

        pages = 0;
        if (countItems > 0)
        {
            // The current scroll is saved here and restored below, so the end-point measurement
            // does not visibly move the list.
            float cachedX = scrollRect.horizontalNormalizedPosition;
            float cachedY = scrollRect.verticalNormalizedPosition;

            if (itemsVisibleAtOnce == 1)
            {
                // With one item visible each itemsPerPage items are a page. With 3 visible, 5
                // items and itemsPerPage 1, this gives 5 - 3 + 1 = 3 pages. The minimum is 1 page
                // while any item exists.
                pages = Mathf.Max(countItems/itemsPerPage - itemsVisibleAtOnce + 1, 1);
            }
            else
            {
                // Example: 10 items, itemsPerPage 2 and 3 visible give 10/2 - 3 + 1 = 3 pages.
                pages = Mathf.Max(countItems/itemsPerPage - itemsVisibleAtOnce + 1, 1);
            }

            if (horizontal)
            {
                // Normalized 0 is applied to read the largest position, which is divided by
                // itemsPerPage. Normalized 1 is then applied to read the smallest.
                scrollRect.verticalNormalizedPosition = 0f;
                scrollRect.horizontalNormalizedPosition = 0f;
                contentMaxPosition = contentRectTransform.localPosition.x / itemsPerPage;
                scrollRect.horizontalNormalizedPosition = 1f;
                contentMinPosition = contentRectTransform.localPosition.x;
            }
            else
            {
                scrollRect.verticalNormalizedPosition = 0f; 
                scrollRect.horizontalNormalizedPosition = 0f;
                contentMaxPosition = contentRectTransform.localPosition.y / itemsPerPage;
                scrollRect.verticalNormalizedPosition = 1f;
                contentMinPosition = contentRectTransform.localPosition.y;
            }

            scrollRect.horizontalNormalizedPosition = cachedX;
            scrollRect.verticalNormalizedPosition = cachedY;
            contentSize = contentMaxPosition - contentMinPosition;

            // Anchors step back by itemSize from contentMaxPosition. Example: max 0 and itemSize
            // 200 give 0, -200 and -400. The cross-axis coordinates are kept at their current
            // values.
            for (int i = 0; i < pages; i++)
            {
                if (horizontal)
                {
                    pagesAnchorPosition[i] = new Vector3(contentMaxPosition - itemSize * i, contentRectTransform.localPosition.y, contentRectTransform.localPosition.z);
                }
                else
                {
                    pagesAnchorPosition[i] = new Vector3(contentRectTransform.localPosition.x, contentMaxPosition - itemSize * i, contentRectTransform.localPosition.z);
                }
            }
		
			// Clamps the stored page and jumps to it. selectedPage is not changed and no event is
			// raised.
			ScrollToIntern(selectedPage, true);
		
			if (scrollIndicators != null)
            {
                // Vertical indicators are reversed because page 0 sits at normalized 0, the
                // bottom. With 3 pages, page 0 shows as 2.
                scrollIndicators.SetPage(horizontal ? selectedPage : pages - selectedPage - 1, pages);
            }
		}
	}

    /// <summary>
    /// Works out the item's index and the range of pages under which it is on screen. It scrolls
    /// only when selectedPage is outside that range.
    /// </summary>
    public void EnsureVisible(Transform node, bool immediately=false, bool scrollEntirePage =false)
    {
        var rt = node.GetComponent<RectTransform>();

        int min_ = 0;
        int max_ = 0;

        // Both values are truncated to int before dividing. A vertical list counts from its bottom
        // edge, where its page 0 lies.
        var index = (int)(horizontal ? rt.anchoredPosition.x : rt.localPosition.y - contentRectTransform.rect.yMin) / (int)itemSize;

        // Example: 3 visible and index 5 give pages 3 to 5. From page 1 this scrolls to 3, or to 5
        // with scrollEntirePage. ScrollTo clamps the result.
        min_ = index - (itemsVisibleAtOnce - 1);
        if (min_ < 0) min_ = 0;
        max_ = index;

        if (selectedPage < min_)
        {
            ScrollTo(scrollEntirePage ? max_ : min_, immediately);
        }
        else if (selectedPage > max_)
        {
            ScrollTo(scrollEntirePage ? min_ : max_, immediately);
        }
    }

    /// <summary>
    /// Called by the LateUpdate focus autoscroll. It uses an animated, minimal scroll.
    /// </summary>
    public void EnsureVisibleOnSelect(Transform node)
    {
        EnsureVisible(node);
    }

    /// <summary>
    /// Moves without touching selectedPage or raising the event. Callers that need those call
    /// PageChanged themselves.
    /// </summary>
    private void ScrollToIntern(int page, bool immediate=false)
    {
        // With no pages there are no anchors to lerp to, so the view is reset to the start
        // instead.
        if (pages == 0)
        {
            lerp = false;
            if (horizontal)
            {
                scrollRect.horizontalNormalizedPosition = 0f;
            }
            else
            {
                scrollRect.verticalNormalizedPosition = 0f;
            }
            return;
        }

        page = System.Math.Min(page, pages - 1);
        page = System.Math.Max(page, 0);

        if (immediate)
        {
            lerp = false;
            if (horizontal)
            {
                // Example: 3 pages and page 1 give a normalized position of 0.5. A single page
                // always maps to 0.
                scrollRect.horizontalNormalizedPosition = pages > 1 ? (float)page / (float)(pages - 1) : 0f;
            }
            else
            {
                scrollRect.verticalNormalizedPosition = pages > 1 ? (float)page / (float)(pages - 1) : 0f;
            }
        }
        else
        {
            lerp = true;
            lerpTarget = pagesAnchorPosition[page];
        }
    }

    /// <summary>
    /// Beginning goes to page 0. Any other value goes to the last page.
    /// </summary>
    public void ScrollTo(GameEngineScrollView.ScrollTo scrollTo, bool immediate=false)
    {
        if (scrollTo == GameEngineScrollView.ScrollTo.Beginning)
        {
            ScrollTo(0, immediate);
        }
        else
        {
            ScrollTo(pages - 1, immediate);
        }
    }

    /// <summary>
    /// Clamps the page, so scrolling past either end re-raises the event for the current end page.
    /// </summary>
    public void ScrollTo(int page, bool immediate=false)
    {
        if (pages == 0)
        {
            return;
        }

        page = System.Math.Min(page, pages - 1);
        page = System.Math.Max(page, 0);

        ScrollToIntern(page, immediate);
        PageChanged(page);
    }

    /// <summary>
    /// Uses the target's position among active children as the page index. Nothing happens if the
    /// node is not a direct child of the content.
    /// </summary>
    public void ScrollToNode(Transform node, bool immediate = false)
    {
        var index = 0;
        foreach (Transform child in contentRectTransform)
        {
            if (child == node)
            {
                ScrollTo(index, immediate);
                break;
            }
            if(child.gameObject.activeSelf)
                index++;
        }
    }

    public void EnsureFirstVisible(Transform node, bool immediate = false)
    {
        var index = 0;
        foreach (Transform child in contentRectTransform)
        {
            if (child == node)
            {
                // A node among the first itemsVisibleAtOnce items is already visible on page 0, so
                // the view goes there.
                if(index < itemsVisibleAtOnce)
                {
                    index = 0;
                }
                ScrollTo(index, immediate);
                break;
            }
            // Only active children are counted, as in ScrollToNode.
            if(child.gameObject.activeSelf)
                index++;
        }
    }

    public void ScrollNext(bool immediate = false)
    {
        ScrollTo(selectedPage + 1, immediate);
    }

    public void ScrollPrev(bool immediate = false)
    {
        ScrollTo(selectedPage - 1, immediate);
    }

    /// <summary>
    /// Returns the index-th active child counting from 0. It returns null when the index is
    /// negative or not below the active count.
    /// </summary>
    public Transform GetActiveChild(int index)
    {
        foreach (Transform child in contentRectTransform)
        {
            if (child.gameObject.activeSelf)
            {
                if (index == 0)
                    return child;

                index -= 1;
            }
        }

        return null;
    }

    private void PageChanged(int page)
    {
        selectedPage = page;

        Transform pageChild = null;
        // Pages can outnumber nothing but items, so this guard keeps GetActiveChild from being
        // searched past countItems.
        if (selectedPage >= countItems)
        {
            pageChild = null;
        }
        else
        {
            pageChild = GetActiveChild(selectedPage);
        }

        // Handlers run before selectedTransform is updated, so during the event it still holds the
        // previous child.
        if (onPageChange != null)
        {
            onPageChange(selectedPage, pageChild);
        }
        selectedTransform = pageChild;

        if (scrollIndicators != null)
        {
            if (horizontal)
            {
                scrollIndicators.SetPage(selectedPage, pages);
            }
            else
            {
                scrollIndicators.SetPage(pages - selectedPage - 1, pages);
            }
        }
    }

    public void LateUpdate()
    {
        // The layout is rebuilt when the active child count, viewport size or auto-layout flag
        // differ from the cached values, or when this transform moved.
        if (GetActiveChildren()!=countItems || !scrollRectTransform.rect.size.Equals(cachedScrollRectSize) || cachedAutoLayoutChildren != autoLayoutChildren || transform.hasChanged)
        {
            RebuildContent();
            transform.hasChanged = false;
        }

        if (lerp)
        {
            float deltaTime = Time.unscaledDeltaTime;

            // Frame time is capped at 1/60 s, so with lerpSpeed 15 each frame covers at most a
            // quarter of the remaining distance.
            if (deltaTime > 1f / 60f)
            {
                deltaTime = 1f / 60f;
            }

            var firstDist = Vector3.Distance( contentRectTransform.localPosition, lerpTarget );
            contentRectTransform.localPosition = Vector3.Lerp(contentRectTransform.localPosition, lerpTarget, lerpSpeed * deltaTime);
            var secondDist = Vector3.Distance(contentRectTransform.localPosition, lerpTarget);
            // The animation ends when it is within one unit of the target or when the distance
            // grew. The position then snaps to the target.
            if (secondDist < 1f || (firstDist < secondDist))
            {
                contentRectTransform.localPosition = lerpTarget;
                lerp = false;
                // Reports the page measured from where the content came to rest.
                PageChanged(CurrentPage());
            }
        }

        if (fastSwipeTimer)
        {
            fastSwipeCounter++;
        }

        // Only newly selected objects inside the content are brought into view.
        if (Application.isPlaying && autoscrollToFocusNode)
        {
            if (GameEngineInput.Instance.justSelectedGameObject != null)
            {
                if (GameEngineInput.Instance.justSelectedGameObject.transform.IsChildOf(scrollRect.content.transform))
                {
                    EnsureVisibleOnSelect(GameEngineInput.Instance.justSelectedGameObject.transform);
                }
            }
        }
	}

    /// <summary>
    /// Each axis acts only while GameEngineInput reports this GameObject as selected.
    /// </summary>
    public void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (buttonAxisScrollLeftEnabled)
        {
            if (GameEngineInput.Instance.GetButtonDown(buttonAxisScrollLeft) && GameEngineInput.Instance.IsObjectSelected(this.gameObject))
            {
                ScrollPrev();
            }
        }

        if (buttonAxisScrollRightEnabled)
        {
            if (GameEngineInput.Instance.GetButtonDown(buttonAxisScrollRight) && GameEngineInput.Instance.IsObjectSelected(this.gameObject))
            {
                ScrollNext();
            }
        }

        if (buttonAxisSelectRightEnabled)
        {
            if (GameEngineInput.Instance.GetButtonDown(buttonAxisSelectRight) && GameEngineInput.Instance.IsObjectSelected(this.gameObject))
            {
                if (selectionInterface != null)
                {
                    var index = selectionInterface.GameEngineSnapScrollViewGetSelectedIndex(this);
                    if (index != -1)
                    {
                        // Unlike the page methods, these indices count every child, active or not.
                        // The last child has no next neighbour.
                        if (index < contentRectTransform.childCount - 1)
                        {
                            var newIndex = index + 1;
                            var child = contentRectTransform.GetChild(newIndex);
                            if (child != null)
                            {
                                EnsureVisible(child);

                                var button = child.GetComponent<Button>();
                                if (button != null)
                                {
                                    PointerEventData eventData = new PointerEventData(EventSystem.current);
                                    // Sends a submit event to the neighbouring child's button
                                    // after scrolling it into view.
                                    ExecuteEvents.Execute(button.gameObject, eventData, ExecuteEvents.submitHandler);
                                }
                            }
                        }
                    }
                }
            }
        }

        if (buttonAxisSelectLeftEnabled)
        {
            if (GameEngineInput.Instance.GetButtonDown(buttonAxisSelectLeft) && GameEngineInput.Instance.IsObjectSelected(this.gameObject))
            {
                if (selectionInterface != null)
                {
                    var index = selectionInterface.GameEngineSnapScrollViewGetSelectedIndex(this);
                    // Index 0 has no previous neighbour, and -1 means nothing is selected.
                    if (index > 0)
                    {
                        var newIndex = index - 1;
                        var child = contentRectTransform.GetChild(newIndex);

                        if (child != null)
                        {
                            EnsureVisible(child);

                            var button = child.GetComponent<Button>();
                            if (button != null)
                            {
                                PointerEventData eventData = new PointerEventData(EventSystem.current);
                                ExecuteEvents.Execute(button.gameObject, eventData, ExecuteEvents.submitHandler);
                            }
                        }
                    }
                }
            }
        }
    }

    private void ScrollRight()
    {
        if (pages == 0)
        {
            return;
        }

        if (pageOnDragStart < pages-1)
		{
            // Example: 5 pages, drag started on page 3 and 3 visible give min(4, 6), which is page
            // 4.
            int next = Mathf.Min( pages - 1, pageOnDragStart + itemsVisibleAtOnce );
            lerp = true;
            lerpTarget = pagesAnchorPosition[ next ];

            // The event is raised now, and again when the lerp ends in LateUpdate.
            PageChanged( next );
		}
    }

	private void ScrollLeft()
    {
        if (pages == 0)
        {
            return;
        }

        if (pageOnDragStart > 0)
		{
            int next = Mathf.Max( 0, pageOnDragStart - itemsVisibleAtOnce );
            lerp = true;
            lerpTarget = pagesAnchorPosition[ next ];

            PageChanged(next);
		}
	}

	/// <summary>
	/// This can run twice at a drag's start, once from the event system and once from the first
	/// OnDrag. Both calls restart the frame counter.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
    {
		fastSwipeCounter = 0;
		fastSwipeTimer = true;

        positionOnDragStart = eventData.position;

        pageOnDragStart = CurrentPage();
	}

    public int CurrentPage()
    {
        float pos;

        if (horizontal)
        {
            // Measures the distance scrolled away from page 0's position.
            pos = contentMaxPosition - contentRectTransform.localPosition.x;
        }
        else
        {
            pos = contentMaxPosition - contentRectTransform.localPosition.y;
        }

        pos = Mathf.Clamp(pos, 0, contentSize);
        float fPage = pos / itemSize;
        // Example: contentMaxPosition 0, x at -290 and itemSize 200 give 1.45, which rounds to
        // page 1. The result is clamped between 0 and pages.
        int iPage = Mathf.Clamp(Mathf.RoundToInt(fPage), 0, pages);

        return iPage;
    }

	public void OnEndDrag(PointerEventData eventData)
    {
        startDrag = true;

        float dragRange = 0f;
        if (horizontal)
        {
            // The value is positive when the pointer moved left, or down for a vertical list. A
            // positive value leads to ScrollRight, the next page.
            dragRange = (positionOnDragStart.x - eventData.position.x);
        }
        else 
        {
            dragRange = (positionOnDragStart.y - eventData.position.y);
        }

		if (useFastSwipe)
        {
            fastSwipe = false;
            fastSwipeTimer = false;
            // Example: a drag of 40 units within 8 frames is fast with the default limits of 10
            // units and 10 frames.
            if (fastSwipeCounter <= fastSwipeTarget && Math.Abs(dragRange) > fastSwipeThreshold)
            {
                fastSwipe = true;
            }

            if (fastSwipe)
            {
                if (dragRange > 0f)
                {
                    ScrollRight();
                }
                else
                {
                    ScrollLeft();
                }
            }
            else
            {
                if (pages == 0)
                {
                    return;
                }

                // A slow drag snaps to whichever page is nearest the current position.
                lerp = true;
                lerpTarget = pagesAnchorPosition[CurrentPage()];
            }
        }
        else
        {
            if (pages == 0)
            {
                return;
            }

            lerp = true;
            lerpTarget = pagesAnchorPosition[CurrentPage()];
        }
	}

    public void OnDrag(PointerEventData eventData)
    {
        // Stops any running snap animation so it does not pull the content against the drag.
        lerp = false;

        if (startDrag == true)
        {
            OnBeginDrag(eventData);
            startDrag = false;
        }
    }
}
