/*
 * Customizes the popup for a player reward by hiding its default button and adding one that plays
 * a click, closes the popup and opens the team editor on its change-players tab.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardPlayer : GameEngineRewardItem
{
	public override void SetMetadata(GameEngineRewardPopup popup)
	{
		base.SetMetadata(popup);
		popup.buttonDefault.gameObject.SetActive(false);
        GameEngineMenuManager.menuManager.menuRewardPopup.AddButton("OPEN TEAM MANAGER", delegate
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            GameEngineMenuManager.menuManager.PopMenu(true);
            MenuManager menuManager = (MenuManager)GameEngineMenuManager.menuManager;
            // If the team editor is already open, it is not shown again and its tab is left
            // unchanged.
            if (menuManager.menuTeamEditor.IsOpen == false)
            {
                GameEngineMenuManager.menuManager.ShowMenu(menuManager.menuTeamEditor);
                menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
            }
        });
    }
}
