/*
 * Draws one item attribute as a horizontal bar, with the attribute name in upper case as its
 * label. UpdateValue asks the Items singleton for the minimum and maximum of that attribute for
 * the item, then resizes the fill rectangle inside the frame to match.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPanelAttributeBar : GameEngineShopItemPanelAttribute
{
    public Text label;
    public RectTransform rectFrame;
    public RectTransform rectFill;

    public override void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        base.SetAttribute(attribute, itemDefinition);

        label.text = attribute.name.ToUpper();
    }

    private void UpdateGraph(float min, float max, float v, RectTransform frame, RectTransform fill)
    {
        // The value, minimum and maximum are all multiplied by 100. The output range runs from 15%
        // of the frame width, truncated to an int, up to the full width. For example, a 200-unit
        // frame gives an output range of 30 to 200.
        var sizeScaled = GameEngineMath.ScaleValueWithSource(v * 100.0f, min * 100.0f, max * 100.0f, (int)((frame.rect.width / 100.0) * 15.0), frame.rect.width);
        fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeScaled);
    }

    public override void UpdateValue()
    {
        base.UpdateValue();

        // Nothing is drawn until SetAttribute has supplied both the attribute and the definition.
        if (itemDefinition_ == null || attribute_ == null)
        {
            return;
        }

        // The bar keeps its current size when no Items instance exists.
        if (GameEngineSingleton<Items>.Instance != null)
        {
            float min;
            float max;
            GameEngineSingleton<Items>.Instance.GetMinMaxForItemAndAttribute(itemDefinition_, attribute_, out min, out max);

            UpdateGraph(min, max, attribute_.value, rectFrame, rectFill);
        }
    }
}
