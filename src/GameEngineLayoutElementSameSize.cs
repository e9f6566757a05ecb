/*
 * Keeps a LayoutElement's minimum and preferred width equal to this object's current rect width,
 * updating in edit mode as well as in play, whenever the component is enabled or its rect changes
 * size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GameEngineLayoutElementSameSize : UIBehaviour
{
    public LayoutElement layoutElement;
    public bool fitHorizontal;
    public bool fitVertical;
    [System.NonSerialized]
    RectTransform m_Rect;

    RectTransform rectTransform
    {
        get
        {
            if (m_Rect == null)
                m_Rect = GetComponent<RectTransform>();
            return m_Rect;
        }
    }

    public virtual void RebuildLayout()
    {
        if (fitHorizontal == true)
        {
            // Both values are set so the layout group neither shrinks the element below this width
            // nor prefers a different one.
            layoutElement.minWidth = rectTransform.rect.width;
            layoutElement.preferredWidth = rectTransform.rect.width;
        }
    }

    public virtual void SetLayoutVertical()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        RebuildLayout();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        RebuildLayout();
    }
}
