/*
 * Shows up to three stat values for a purchasable character pack. After the base setup, every stat
 * panel is hidden; then each GOAL, DEF or OFF key in the item's custom store data reveals the
 * shared stats panel and its own panel, and writes that value to its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCharacterPack : ShopItemPurchasable
{
	public RectTransform panelStats; 

	public RectTransform panelStatsGoal; 
    
	public RectTransform panelStatsDef; 
	
	public RectTransform panelStatsOff; 
	
	public Text labelStatsValueGoal; 
	
	public Text labelStatsValueDef; 

	public Text labelStatsValueOff; 

	public override void SetStoreItem(GameEngineStoreItem storeItem_)
	{
		// Runs first; the checks below read the storeItem field, not the parameter.
		base.SetStoreItem(storeItem_);
		
		// Hiding everything up front means only stats present in the data stay visible: data with
		// only DEF shows the stats panel and the DEF panel alone.
		panelStats.gameObject.SetActive(false); 
		panelStatsGoal.gameObject.SetActive(false); 
		panelStatsDef.gameObject.SetActive(false); 
		panelStatsOff.gameObject.SetActive(false); 
		
		// Each check repeats the null test, so an item without custom store data shows no stats at
		// all.
		if (storeItem.itemDefinition.itemCustomStoreData != null && storeItem.itemDefinition.itemCustomStoreData.ContainsKey("GOAL"))
		{
			panelStats.gameObject.SetActive(true); 
			panelStatsGoal.gameObject.SetActive(true); 
			labelStatsValueGoal.text = "" + storeItem.itemDefinition.itemCustomStoreData["GOAL"].ToString(); 
		}
		
		if (storeItem.itemDefinition.itemCustomStoreData != null && storeItem.itemDefinition.itemCustomStoreData.ContainsKey("DEF"))
		{
			panelStats.gameObject.SetActive(true); 
			panelStatsDef.gameObject.SetActive(true); 
			labelStatsValueDef.text = "" + storeItem.itemDefinition.itemCustomStoreData["DEF"].ToString(); 
		}
		
		if (storeItem.itemDefinition.itemCustomStoreData != null && storeItem.itemDefinition.itemCustomStoreData.ContainsKey("OFF"))
		{
			panelStats.gameObject.SetActive(true); 
			panelStatsOff.gameObject.SetActive(true); 
			labelStatsValueOff.text = "" + storeItem.itemDefinition.itemCustomStoreData["OFF"].ToString(); 
		}
	}
}
