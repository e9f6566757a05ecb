/*
 * Shows a character item attribute as an upper-cased name and a signed value, on top of the base
 * shop attribute panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelAttributeCharacter : GameEngineShopItemPanelAttribute
{
	public Text label;
	public Text labelValue;

	public override void SetAttribute(GameEngineItemAttribute attribute, GameEngineItemDefinition itemDefinition)
	{
		base.SetAttribute(attribute, itemDefinition);
		
		label.text = attribute.name.ToUpper();
	}
	
	public override void UpdateValue()
	{
		base.UpdateValue();
		
		// Nothing is written until both the item definition and the attribute are set.
		if (itemDefinition_ == null || attribute_ == null)
		{
			return;
		}
		
		// Positive values get a plus sign, so 3 reads "+3"; a negative value reads as "-2".
		if (attribute_.value == 0)
		{
			labelValue.text = "0";
		}
		else
		{
			labelValue.text = (attribute_.value > 0 ? "+" : string.Empty) + attribute_.value;
		}
	}
}
