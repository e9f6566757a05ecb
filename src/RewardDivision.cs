/*
 * Fills the reward popup for a division win: after the base setup it sets a fixed title and copies
 * the description from a division node in the popup list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RewardDivision : GameEngineRewardItem
{
    public override void SetMetadata(GameEngineRewardPopup popup)
    {
        base.SetMetadata(popup);
        popup.labelTitle.text = "CONGRATULATIONS!";
        foreach (Transform child in popup.listContent.transform)
        {
            RewardPopupDivision popupDivision = child.GetComponent<GameEngineRewardPopupNode>() as RewardPopupDivision;
            if (popupDivision != null)
            {
                // With several division nodes the last one wins; with none, the description from
                // the base setup stays.
                popup.labelDescription.text = ((DivisionDefinition)popupDivision.itemDefinition).divisionWonText;
            }
        }
    }
}
