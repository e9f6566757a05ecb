/*
 * Lays out UI children so each takes the full size of this group's parent rectangle, stacked side
 * by side with spacing. Unity calls both CalculateLayoutInput methods before the SetLayout ones.
 * All four pass isVertical false, so children are stacked along x and fitted within the padding
 * along y.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineFullWidthLayoutGroup : LayoutGroup
{
    [SerializeField] protected float m_Spacing = 0;
    public float spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

    [SerializeField] protected bool m_ChildForceExpandWidth = true;
    public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { SetProperty(ref m_ChildForceExpandWidth, value); } }

    [SerializeField] protected bool m_ChildForceExpandHeight = true;
    public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { SetProperty(ref m_ChildForceExpandHeight, value); } }


    protected void CalcAlongAxis(int axis, bool isVertical)
    {
        float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);

        float totalMin = combinedPadding;
        float totalPreferred = combinedPadding;
        float totalFlexible = 0;

        // With isVertical false, axis 0 is the stacking axis. Axis 1 is the cross axis, where
        // sizes combine by maximum instead of by sum.
        bool alongOtherAxis = (isVertical ^ (axis == 1));
        for (int i = 0; i < rectChildren.Count; i++)
        {
            // Each child counts as the parent's full size on this axis, not its own layout size.
            float min = rectTransform.parent.GetComponent<RectTransform>().rect.size[axis];
            float preferred = rectTransform.parent.GetComponent<RectTransform>().rect.size[axis];
            float flexible = 0;

            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
                flexible = Mathf.Max(flexible, 1);

            if (alongOtherAxis)
            {
                totalMin = Mathf.Max(min + combinedPadding, totalMin);
                totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);

                totalFlexible = Mathf.Max(flexible, totalFlexible);
            }
            else
            {
                totalMin += min + spacing;
                totalPreferred += preferred + spacing;

                totalFlexible += flexible;
            }
        }

        if (!alongOtherAxis && rectChildren.Count > 0)
        {
            // Removes the spacing added after the last child. Three children 400 wide with spacing
            // 10 and no padding sum to 1230, which leaves 1220.
            totalMin -= spacing;
            totalPreferred -= spacing;
        }

        totalPreferred = Mathf.Max(totalMin, totalPreferred);

        SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
    }

    protected void SetChildrenAlongAxis(int axis, bool isVertical)
    {
        float size = rectTransform.rect.size[axis];
        bool alongOtherAxis = (isVertical ^ (axis == 1));
        if (alongOtherAxis)
        {
            float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                float min = LayoutUtility.GetMinSize(child, axis);
                float preferred = LayoutUtility.GetPreferredSize(child, axis);
                float flexible = LayoutUtility.GetFlexibleSize(child, axis);

                if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
                    flexible = Mathf.Max(flexible, 1);

                // On the cross axis, the padded inner size is clamped between the child's minimum
                // and either the full size (if flexible) or its preferred size. With force expand,
                // a 300 inner height and a minimum of 20 give 300.
                float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                // GetStartOffset places the child inside the padding according to childAlignment.
                float startOffset = GetStartOffset(axis, requiredSpace);
                SetChildAlongAxis(child, axis, startOffset, requiredSpace);
            }
        }
        else
        {
            // Children are laid end to end from the leading padding, each the parent's size. With
            // width 400, spacing 10 and no padding they start at 0, 410 and 820.
            float pos = (axis == 0 ? padding.left : padding.top);
            for (int i = 0; i < rectChildren.Count; i++)
            {
                RectTransform child = rectChildren[i];
                float preferred = rectTransform.parent.GetComponent<RectTransform>().rect.size[axis];

                SetChildAlongAxis(child, axis, pos, preferred);
                pos += preferred + spacing;
            }
        }
    }

    public override void CalculateLayoutInputHorizontal()
    {
        // Only the horizontal pass calls the base, which builds rectChildren. The vertical pass
        // relies on that list already being filled.
        base.CalculateLayoutInputHorizontal();
        CalcAlongAxis(0, false);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalcAlongAxis(1, false);
    }

    public override void SetLayoutHorizontal()
    {
        SetChildrenAlongAxis(0, false);
    }

    public override void SetLayoutVertical()
    {
        SetChildrenAlongAxis(1, false);
    }
}
