/*
 * Holds the array of shop category nodes; Awake does nothing.
 */
using UnityEngine;

public class ShopCategoryOverview : MonoBehaviour
{
	public ShopCategoryNode[] shopCategoryNodes;

	void Awake()
	{
		
	}
}
