/*
 * Base for one attribute row in an item's info panel. SetAttribute stores the attribute and its
 * item definition for subclasses; UpdateValue does nothing here and is overridden to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPanelAttribute : MonoBehaviour
{
    protected GameEngineItemAttribute attribute_;
    protected GameEngineItemDefinition itemDefinition_;

    public virtual void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
    {
        attribute_ = attribute;
        itemDefinition_ = itemDefinition;
    }

    public virtual void UpdateValue()
    {
        
    }
}
