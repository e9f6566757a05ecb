using UnityEngine;
using UnityEngine.UI;

// This scripts goal is to refresh the fill after it have changed
public class GameEngineShopItemPanelAttributeFill : MonoBehaviour 
{
    public GameEngineShopItemPanelAttribute attribute;

    public void OnRectTransformDimensionsChange()
    {
        attribute.UpdateValue();
    }
}
