using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the reward popup's list, showing a rewarded item. Items name their node prefab in
/// rewardPopupNodePrefab; subclasses show more of their item.
/// </summary>
public class GameEngineRewardPopupNode : MonoBehaviour
{
    public Image imageItem;
    public Text labelName;

    [HideInInspector]
    public GameEngineItemDefinition itemDefinition;

    public virtual void SetItem(GameEngineItemDefinition item)
    {
        itemDefinition = item;

        if (imageItem != null && item.itemSprite != null)
        {
            imageItem.sprite = item.itemSprite;
        }

        if (labelName != null)
        {
            labelName.text = item.itemName.ToUpper();
        }
    }
}
