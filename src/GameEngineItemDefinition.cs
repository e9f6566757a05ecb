using System;
using UnityEngine;
using UnityEngine.Purchasing;
using PlayFab;

[Serializable]
public class GameEngineItemAttribute
{
    public string name;
    public float value;

    public bool display;

    /// <summary>
    /// Passes this attribute and its item to the Items singleton, which does the min/max
    /// bookkeeping.
    /// </summary>
    public void UpdateMinMax(GameEngineItemDefinition item)
    {
        GameEngineSingleton<Items>.Instance.UpdateMinMax(item, this);
    }
}

[Serializable]
public class GameEngineItemDefinitionContentTemplate {
    // currency or item ID
    public string ID;
    /// <summary>
    /// Unsigned, so a negative quantity cannot be stored.
    /// </summary>
    public uint quantity;
}

[Serializable]
public class GameEngineItemDefinitionBundleContentTemplate {
	public GameEngineItemDefinitionContentTemplate [] currencies;
	public GameEngineItemDefinitionContentTemplate [] items;
}
