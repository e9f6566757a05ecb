/*
 * Customizes the popup for a trophy reward and reports unlocked trophies. SetMetadata replaces the
 * default button with one that closes the popup and shows the hall of fame. OnConsumedReward sends
 * an analytics event for each reward item that resolves to a trophy definition.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardTrophy : GameEngineRewardItem
{
    public override void SetMetadata(GameEngineRewardPopup popup)
    {
        base.SetMetadata(popup);
        popup.buttonDefault.gameObject.SetActive(false);
        GameEngineMenuManager.menuManager.menuRewardPopup.AddButton("ADD TO HALL OF FAME", delegate
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            MenuManager menuManager = (MenuManager)GameEngineMenuManager.menuManager;
            // When the hall of fame is already open, only the popup is popped, using PopMenu's
            // default argument instead of true.
            if (menuManager.menuHallOfFame.IsOpen == false)
            {
                GameEngineMenuManager.menuManager.PopMenu(true);
                GameEngineMenuManager.menuManager.ShowMenu(menuManager.menuHallOfFame);
            } else
            {
                GameEngineMenuManager.menuManager.PopMenu();
            }
        });
    }

    public override void OnConsumedReward(GameEngineRewardPopup popup, GameEnginePlayerAccountReward reward)
    {
        base.OnConsumedReward(popup, reward);

        // A null or empty item list sends no events.
        if (reward.Items != null && reward.Items.Count > 0)
        {
            foreach (string item in reward.Items)
            {
                GameEngineItemDefinition def = GameEngineSingleton<Items>.Instance.GetItemDefinitionByID(item);
                if (def != null)
                {
                    // IDs with no definition, and definitions that are not trophies, are skipped.
                    TrophyDefinition trophyDef = def as TrophyDefinition;

                    if (trophyDef != null)
                    {
                        // For example, an itemName of Gold sends "Trophy:Unlocked:Gold".
                        GameEngineSingleton<GameEngineAnalytics>.Instance.DesignEvent("Trophy:Unlocked:" + trophyDef.itemName);
                    }
                }
            }
        }
	}
}
