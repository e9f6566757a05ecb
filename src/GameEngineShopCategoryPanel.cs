/*
 * Binds a shop category to its panel: it stores the category, tints the Image with the item's
 * itemNodeColorOverride and shows the category title in the first child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopCategoryPanel : MonoBehaviour
{
	public GameEngineShopPanelCategory category;
	public void SetCategoryItem(GameEngineShopPanelCategory categoryItem,GameEngineItemDefinition item)
	{
		category = categoryItem;
		GetComponent<Image>().color = item.itemNodeColorOverride;
		GetComponentInChildren<Text>().text = categoryItem.categoryTitle;
	}	
}
