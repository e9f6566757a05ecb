/*
 * Resizes its own RectTransform during Unity's layout pass to the minimum or preferred size the
 * layout system reports for each axis, optionally never smaller than the parent's size on that
 * axis. Enabling the component, changing a fit mode or changing its dimensions only marks the
 * layout for rebuild. The rebuild then calls SetLayoutHorizontal, which clears the driven-property
 * tracker, and SetLayoutVertical, which adds to it, so both axes stay registered as driven by this
 * component.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GameEngineContentSizeFitter : UIBehaviour, ILayoutSelfController, ILayoutController
{
	public enum FitMode
	{
		Unconstrained,
		MinSize,
		PreferredSize
	}

	[SerializeField]
	protected FitMode m_HorizontalFit;
	[SerializeField]
	protected FitMode m_VerticalFit;

	public FitMode horizontalFit
	{
		get
		{
			return m_HorizontalFit;
		}

		set
		{
			m_HorizontalFit = value;
			SetDirty();
		}
	}

	public FitMode verticalFit
	{
		get
		{
			return m_VerticalFit;
		}

		set
		{
			m_VerticalFit = value;
			SetDirty();
		}
	}

	[NonSerialized]
	private RectTransform m_Rect;
	private RectTransform rectTransform
	{
		get
		{
			if(m_Rect == null)
				m_Rect = GetComponent<RectTransform>();
			return m_Rect;
		}
	}

	[NonSerialized]
	private RectTransform m_RectParent;
	private RectTransform rectTransformParent
	{
		get
		{
			if(m_RectParent == null)
				m_RectParent = transform.parent.GetComponent<RectTransform>();
			return m_RectParent;
		}
	}

	private DrivenRectTransformTracker m_Tracker;

	public bool useParentMinHeight;
	public bool useParentMinWidth;

	protected GameEngineContentSizeFitter() {}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetDirty();
	}

	protected override void OnDisable()
	{
		// Clearing the tracker releases the size properties so they can be edited again, and the
		// rebuild lets the layout settle without this fitter.
		m_Tracker.Clear();
		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		base.OnDisable();
	}

	protected override void OnRectTransformDimensionsChange()
	{
		SetDirty();
	}

	private void HandleSelfFittingAlongAxis(int axis)
	{
		// Axis 0 is horizontal and 1 is vertical, matching the RectTransform.Axis values the
		// result is cast to below.
		FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
		if (fitting == FitMode.Unconstrained)
		{
			// Keep a reference to the tracked transform, but don't control its properties:
			m_Tracker.Add(this, rectTransform, DrivenTransformProperties.None);
			return;
		}

		// Passing rectTransform here fills m_Rect, and the size lookups below rely on that to use
		// m_Rect directly.
		m_Tracker.Add(this, rectTransform, (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY));

		if (fitting == FitMode.MinSize)
		{
			float val = LayoutUtility.GetMinSize(m_Rect, axis);
			// The parent size acts as a floor: a computed width of 120 inside a 300-wide parent
			// becomes 300, while 400 stays 400. The getter in the comparison fills m_RectParent
			// before it is read.
			if (axis == 0 && useParentMinWidth) {
				if (val < rectTransformParent.rect.size.x) {
					val = m_RectParent.rect.size.x;
				}
			}
			if (axis == 1 && useParentMinHeight) {
				if (val < rectTransformParent.rect.size.y) {
					val = m_RectParent.rect.size.y;
				}
			}
			rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, val);
		}
		else
		{
			float val = LayoutUtility.GetPreferredSize(m_Rect, axis);
			if (axis == 0 && useParentMinWidth) {
				if (val < rectTransformParent.rect.size.x) {
					val = m_RectParent.rect.size.x;
				}
			}
			if (axis == 1 && useParentMinHeight) {
				if (val < rectTransformParent.rect.size.y) {
					val = m_RectParent.rect.size.y;
				}
			}
			rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, val);
		}


	}

	public virtual void SetLayoutHorizontal()
	{
		m_Tracker.Clear();
		HandleSelfFittingAlongAxis(0);
	}

	public virtual void SetLayoutVertical()
	{
		HandleSelfFittingAlongAxis(1);
	}

	protected void SetDirty()
	{
		// An inactive component skips marking, and OnEnable marks again once it is active.
		if (!IsActive())
			return;

		LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
	}
	
}
