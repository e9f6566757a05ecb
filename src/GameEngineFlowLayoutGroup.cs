using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays the children out left to right at their preferred sizes and wraps to a new row when the
/// next child does not fit the width. columnCount holds the length of the longest row of the last
/// layout, which navigation uses to move up and down a row.
/// </summary>
public class GameEngineFlowLayoutGroup : LayoutGroup
{
    public Vector2 spacing;

    [HideInInspector]
    public int columnCount;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();

        float minWidth = 0;
        float preferredWidth = 0;
        for (int i = 0; i < rectChildren.Count; i++)
        {
            float width = LayoutUtility.GetPreferredSize(rectChildren[i], 0);
            minWidth = Mathf.Max(minWidth, width);
            preferredWidth += width + (i > 0 ? spacing.x : 0);
        }
        SetLayoutInputForAxis(padding.horizontal + minWidth, padding.horizontal + preferredWidth, -1, 0);
    }

    public override void CalculateLayoutInputVertical()
    {
        float height = Flow(false);
        SetLayoutInputForAxis(height, height, -1, 1);
    }

    public override void SetLayoutHorizontal()
    {
        Flow(true);
    }

    public override void SetLayoutVertical()
    {
        Flow(true);
    }

    /// <summary>
    /// Walks the rows once, placing the children when place is set; returns the height used.
    /// </summary>
    float Flow(bool place)
    {
        float width = rectTransform.rect.width - padding.horizontal;
        float x = 0;
        float y = 0;
        float rowHeight = 0;
        int column = 0;
        columnCount = 0;

        foreach (RectTransform child in rectChildren)
        {
            float childWidth = LayoutUtility.GetPreferredSize(child, 0);
            float childHeight = LayoutUtility.GetPreferredSize(child, 1);

            // A child that does not fit starts a new row, unless it is the first of its row.
            if (column > 0 && x + childWidth > width)
            {
                x = 0;
                y += rowHeight + spacing.y;
                rowHeight = 0;
                column = 0;
            }

            if (place)
            {
                SetChildAlongAxis(child, 0, padding.left + x, childWidth);
                SetChildAlongAxis(child, 1, padding.top + y, childHeight);
            }

            x += childWidth + spacing.x;
            rowHeight = Mathf.Max(rowHeight, childHeight);
            column++;
            columnCount = Mathf.Max(columnCount, column);
        }

        return padding.vertical + y + rowHeight;
    }
}
