/*
 * One owned copy of an item: uses left, optional expiry, custom data (empty at construction), ID
 * and definition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameEngineItemInstance
{
	public GameEngineItemInstance()
	{
		customData = new Dictionary<string, string>();
	}

	public int usageLeft;
	public DateTime? expiration;
	public Dictionary<string, string> customData;

	public string instanceId;

    public GameEngineItemDefinition itemDefinition;
}
