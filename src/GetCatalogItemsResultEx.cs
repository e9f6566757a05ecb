/*
 * Adds a catalog version string to PlayFab's GetCatalogItemsResult.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

[Serializable]
public class GetCatalogItemsResultEx : GetCatalogItemsResult
{
	public string CatalogVersion;
}
