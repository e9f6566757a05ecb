/*
 * Holds inspector-set data for one shop category: item panel, shop panel reference, category and
 * store identifiers, header texts, and item definitions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopCategoryNode : MonoBehaviour
{
	public RectTransform panelItemsAvailable;

    public GameEngineShopPanel shopPanel;

	public string categories;
	public string storeID;

    public string headerText;
    public string headerTextSmall;

    public List<GameEngineItemDefinition> itemsForAvailableSign;
}
