/*
 * Builds the scrolling list of shop nodes for one store and keeps them in sync. Awake clears the
 * content and looks up the initial store. Rebuild then instantiates a node for each shown store
 * item, inserts a category header whenever a listed category starts, and fades each element in
 * with a staggered delay. Each node's onUpdate is wired to UpdateItems, which re-applies every
 * node's store item and fires onItemsChanged. RebuildNavigation links focus either through the
 * scroll view's own rules or, for grid layouts, by rows of gridColumns inside and across
 * categories.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;



/// <summary>
/// An inspector entry that links an item category name to a title and to the header prefab that
/// Rebuild instantiates for it.
/// </summary>
[Serializable]
public class GameEngineShopPanelCategory
{
	public string categoryName;
	public string categoryTitle;
	public GameEngineShopCategoryPanel prefabCategoryPanel;
}

public class GameEngineShopPanel : MonoBehaviour
{
	public GameEngineSnapScrollView snapScrollView;
	public GameEngineScrollView scrollView;
	
	public ScrollRect scrollRect;
	
	public GameEngineScrollView.ScrollTo initialScrollPosition;
	
	public System.Action<GameEngineShopItem, string> onInsufficientFunds; // called with shop item and currency id
	public System.Action  onItemsChanged;
	
	public string initialStoreID;
	public GameEngineStore store; // will be set when selecting a new store or when this component is initialized
	
	public List<GameEngineShopPanelCategory> categoriesList;

	public List<GameEngineShopItem> items;
	public List<GameEngineShopItem> focusableItems;
	
	/// <summary>
	/// Holds one list of nodes per header created by Rebuild, in display order. RebuildNavigation
	/// uses it for grid links across categories.
	/// </summary>
	public List<List<GameEngineShopItem>> categories;
	
	[HideInInspector]
	public GameEngineShopItemInterface menuShopInterface;
	[HideInInspector]
	public MenuManager menuManager;
	
	public bool isGridLayout;
	public int gridColumns;
	
	public float fadeNodesDelay = 0.03f;
	public float fadeNodesTime = 0.2f;
	
	public void Awake()
	{
		Clean();
		SelectStore(initialStoreID);
	}
	
	/// <summary>
	/// An empty or null id leaves store null, so a later Rebuild yields an empty panel.
	/// </summary>
	public virtual void SelectStore(string storeID)
	{
		store = null;
		
		if(!string.IsNullOrEmpty(storeID))
		{
			store = GameEngineSingleton<PlayerAccount>.Instance.GetStore(storeID);
		}
	}
	
	/// <summary>
	/// Destroys every child of the scroll content, headers included, and resets the node lists, so
	/// Rebuild always starts from nothing.
	/// </summary>
	public virtual void Clean()
	{
		GameEngineMisc.DestroyChildGameObjects(scrollRect.content.transform, true, true);
		
		categories = new List<List<GameEngineShopItem>>();
		items = new List<GameEngineShopItem>();
		focusableItems = new List<GameEngineShopItem>();
	}
	
	public virtual void Rebuild(string filterCategories, bool forward = true)
	{		
		GameEngineShopCategoryPanel currentCategoryPanel = null;
		List<GameEngineShopItem> currentCategory = null;
		
		float fadeTotalDelay = 0;
		
		Clean();
		
		if(store == null) return;
		
		// The items are copied so that reversing for a backward build leaves the store's own order
		// untouched.
		var storeItems = new List<GameEngineStoreItem>();
		foreach(var item in store.storeItems)
		{
			storeItems.Add(item);
		}
		
		if(!forward)
		{
			storeItems.Reverse();	
		}
		
		foreach(var storeItem in storeItems)
		{		
			// An item is skipped when it has no node prefab, falls outside the comma-separated
			// filter (an empty filter lets everything through), is disabled by filter rules, or is
			// hidden.
			if(storeItem.itemDefinition.prefabNodeItem == null) continue;
			if(string.IsNullOrEmpty(filterCategories) == false && GameEngineMisc.CommaSeparatedStringMatches(filterCategories, storeItem.itemDefinition.itemCategory) == false) continue;
			if(storeItem.itemDefinition.DisabledByFilterRules()) continue;
			if(storeItem.visible == false) continue;
			
			string currentCategoryName = storeItem.itemDefinition.itemCategory;
			if(categoriesList != null && categoriesList.Count > 0)
			{
				foreach(var cat in categoriesList)
				{
					if(cat.categoryName == currentCategoryName)
					{
						// A header is created only when the item's category differs from the
						// current header's, so consecutive items share one header. A category that
						// reappears after another gets a fresh header. Items of unlisted
						// categories keep joining the last opened category list.
						if(currentCategoryPanel == null || currentCategoryPanel.category.categoryName != currentCategoryName)
						{
							currentCategoryPanel = (Instantiate(cat.prefabCategoryPanel.gameObject, scrollRect.content, false)).GetComponent<GameEngineShopCategoryPanel>();
							currentCategoryPanel.gameObject.SetActive(true);
							
							currentCategoryPanel.SetCategoryItem(cat, storeItem.itemDefinition);
							
							currentCategory = new List<GameEngineShopItem>();
							categories.Add(currentCategory);
							
							// Prefabs need a CanvasGroup when fading is on. Each header or node
							// adds fadeNodesDelay to the start time: with the defaults, the third
							// element starts at 0.06 s and is opaque by 0.26 s.
							if(fadeNodesTime != 0)
							{
								currentCategoryPanel.GetComponent<CanvasGroup>().alpha = 0;
								
								iTween.CanvasTo(currentCategoryPanel.gameObject, iTween.Hash("alpha", 1.0f, "time", fadeNodesTime, "delay", fadeTotalDelay));
									
								fadeTotalDelay += fadeNodesDelay;
							}
						
							break;
						}
					}
				}
			}
			
			GameEngineShopItem node = (Instantiate(storeItem.itemDefinition.prefabNodeItem.gameObject, scrollRect.content, false)).GetComponent<GameEngineShopItem>();
			node.gameObject.name = "" + storeItem.itemDefinition.itemCategory + "_" + storeItem.itemDefinition.itemName;
			
			if(currentCategory != null)
			{
				currentCategory.Add(node);
			}
			
			items.Add(node);
			
			node.gameObject.SetActive(true);

			// shopInterface is assigned before the node is filled, so its purchase callbacks have
			// a hosting menu to report to.
			node.shopInterface = menuShopInterface;

			node.SetStoreItem(storeItem);
			
			// Any node reporting an update triggers UpdateItems, which refreshes every node in the
			// panel.
			node.onUpdate += UpdateItems;
			
			if(fadeNodesTime != 0)
			{
				node.GetComponent<CanvasGroup>().alpha = 0;
				
				iTween.CanvasTo(node.gameObject, iTween.Hash("alpha", 1.0f, "time", fadeNodesTime, "delay", fadeTotalDelay));
					
				fadeTotalDelay += fadeNodesDelay;
			}
		}
		
		// The snap scroll view takes precedence over the plain one when both are assigned.
		if(snapScrollView != null)
		{
			snapScrollView.RebuildContent();
			snapScrollView.ScrollTo(initialScrollPosition, false);
		}
		else if(scrollView != null)
		{
			scrollView.Scroll(initialScrollPosition, false);
		}

		GameEngineSingleton<Items>.Instance.isNewRewardAvailable = false;
		
		OnItemsChanged();
	}
	
	public virtual void OnItemsChanged()
	{
		if(onItemsChanged != null)
		{
			onItemsChanged();
		}
	}
	
	/// <summary>
	/// Matches nodes by reference to the same store item instance, not by item id.
	/// </summary>
	public virtual void UpdateItemActiveState(GameEngineStoreItem storeItem)
	{
		foreach(Transform item in scrollRect.content.transform)
		{
			var script = item.GetComponent<GameEngineShopItem>();
			if(script != null)
			{
				if(script.storeItem == storeItem)
				{
					script.UpdateActiveState();
				}
			}
		}
	}
	
	/// <summary>
	/// Re-applying SetStoreItem rebuilds each node's buttons and attributes. Children without the
	/// component, a store item or a definition are skipped.
	/// </summary>
	public virtual void UpdateItems()
	{
		if(scrollRect != null && scrollRect.content != null && scrollRect.content.transform != null)
		{
			foreach(Transform item in scrollRect.content.transform)
			{
				var script = item.GetComponent<GameEngineShopItem>();
				if(script != null)
				{
					if(script.storeItem != null)
					{
						if(script.storeItem.itemDefinition != null)
						{
							script.SetStoreItem(script.storeItem);
						}
					}
				}
			}
			
			OnItemsChanged();
		}	
	}
	
	public virtual void OnProductPurchased(string productId)
	{
		// Refreshes every node one second later by invoking UpdateItems by name, so renaming that
		// method breaks this call. Any product id triggers the same refresh.
		Invoke("UpdateItems", 1.0f);
	}

	/// <summary>
	/// In grid mode gridColumns must be positive, because it is used as a divisor. Within a
	/// category, up and down move by gridColumns, clamped to the first and last node. Left and
	/// right move by one, but only within the same row.
	/// </summary>
	public void RebuildNavigation()
	{
		if (isGridLayout == false)
		{
			if (scrollView != null)
			{
				scrollView.RebuildNavigation();
			}
		}
		else if (scrollView != null)
		{
			scrollView.RebuildFocusableNodesList();

			if (categories.Count > 0)
			{
				for (int j = 0; j < categories.Count; j++)
				{
					List<GameEngineShopItem> previousCategory = null;
					List<GameEngineShopItem> nextCategory = null;
					List<GameEngineShopItem> currentCategory = categories[j];
					
					if (j > 0)
					{
						previousCategory = categories[j-1];
					}
					
					if (j < categories.Count - 1)
					{
						nextCategory = categories[j+1];
					}
					
					for(int i=0 ; i< currentCategory.Count ; i++)
					{
						scrollView.SetNavigationUp(currentCategory[i].transform, currentCategory[Math.Max(0, i - gridColumns)].GetFocusable());
						scrollView.SetNavigationDown(currentCategory[i].transform,   currentCategory[Math.Min(currentCategory.Count - 1, i + gridColumns)].GetFocusable());
						
						// For example, with 3 columns and 7 nodes, node 4 goes up to 1, down to 6
						// (clamped) and right to 5. Node 5 gets no right link because column 2
						// wraps to 0, and node 3 gets no left link. Node 0 has a previousColumn of
						// -1 in C#, so its left link points at itself.
						int column = i % gridColumns;
						int nextColumn = (i + 1) % gridColumns;
						int previousColumn = (i - 1) % gridColumns;
						if (nextColumn > column)
						{
							scrollView.SetNavigationRight(currentCategory[i].transform, currentCategory[Math.Min(currentCategory.Count - 1, i + 1)].GetFocusable());
						}
						if (previousColumn < column)
						{
							scrollView.SetNavigationLeft(currentCategory[i].transform, currentCategory[Math.Max(0, i - 1)].GetFocusable());
						}
					}

					// Top-row nodes go up to the same column in the previous category's last row,
					// clamped. If that category holds 5 nodes with 3 columns, its last row starts
					// at 3, so k values 0, 1 and 2 map to nodes 3, 4 and 4.
					if (previousCategory != null)
					{
						for (int k = 0; k < Math.Min(gridColumns, currentCategory.Count); k++)
						{
							scrollView.SetNavigationUp(currentCategory[k].transform, previousCategory[Math.Min((previousCategory.Count - 1) / gridColumns * gridColumns + k, previousCategory.Count - 1)].GetFocusable());
						}
					}
					
					// Last-row nodes go down to the matching column of the next category's first
					// row. With 7 nodes and 3 columns the last row is only node 6, which links to
					// node 0 of the next category.
					if (nextCategory != null)
					{
						for (int k = (currentCategory.Count - 1) / gridColumns * gridColumns; k < (Math.Min((currentCategory.Count - 1) / gridColumns * gridColumns + gridColumns, currentCategory.Count)); k++)
						{
							scrollView.SetNavigationDown(currentCategory[k].transform, nextCategory[Math.Min(k - (currentCategory.Count - 1) / gridColumns * gridColumns, nextCategory.Count - 1)].GetFocusable());
						}
					}
				}
			}
			else
			{
				// Without categories, the same grid rules apply to all content children, and each
				// child must carry a GameEngineShopItem.
				for (int i = 0; i < scrollView.content.childCount; i++)
				{
					scrollView.SetNavigationUp(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Max(0, i - gridColumns)).GetComponent<GameEngineShopItem>().GetFocusable());
					scrollView.SetNavigationDown(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Min(scrollView.content.childCount - 1, i + gridColumns)).GetComponent<GameEngineShopItem>().GetFocusable());

					int column = i % gridColumns;
					int nextColumn = (i + 1) % gridColumns;
					int previousColumn = (i - 1) % gridColumns;
					if (nextColumn > column)
					{
						scrollView.SetNavigationRight(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Min(scrollView.content.childCount - 1, i + 1)).GetComponent<GameEngineShopItem>().GetFocusable());
					}
					if (previousColumn < column)
					{
						scrollView.SetNavigationLeft(scrollView.content.GetChild(i).transform, scrollView.content.GetChild(Math.Max(0, i - 1)).GetComponent<GameEngineShopItem>().GetFocusable());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hands the purchase to the first node whose item id matches storeItem's and returns true, or
	/// returns false when no node matches. The node's PurchaseOverride buys the passed item.
	/// </summary>
	public bool PurchaseItem(GameEngineStoreItem storeItem, GameEngineStoreItem storeItemOriginal)
	{
		foreach(Transform item in scrollRect.content.transform)
		{
			var script = item.GetComponent<GameEngineShopItem>();
			if(script != null)
			{
				if(script.storeItem.itemDefinition.itemID == storeItem.itemDefinition.itemID)
				{
					script.PurchaseOverride(storeItem);
					return true;
				}
			}
		}
		
		return false;
	}
}
