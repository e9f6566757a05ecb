/*
 * Starts the scripted tutorial match. It overwrites the shared game profile with the tutorial
 * mode, both tutorial teams and their first dress material, and a home match with match time 0. It
 * clears the event and division selections, sets a single player, and records the menu name to
 * return to before loading the stadium level. Each team's materialDresses must have at least one
 * entry. MenuMain matches the recorded name against its backToMenus after the game.
 */
using UnityEngine;
using Rewired;

public class MenuManager : GameEngineMenuManager
{
	public GameEngineItemDefinition rewardPlayedTutorial;
	public GameModeDefinition gameModeDefinitionTutorial;
	public TeamDefinition teamTutorialHome;
	public TeamDefinition teamTutorialAway;

	public MenuTeamEditor menuTeamEditor;
	public MenuHallOfFame menuHallOfFame;

	/// <summary>
	/// returnToMenu is a menu GameObject name; MenuMain's tutorial button passes "MenuGameMode".
	/// </summary>
	public void StartTutorial(string returnToMenu)
	{
		GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = gameModeDefinitionTutorial;
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1 = teamTutorialHome;
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2 = teamTutorialAway;
		GameEngineSingleton<GameProfile>.Instance.selectedTeam1.selectedMaterialTeam1 = GameEngineSingleton<GameProfile>.Instance.selectedTeam1.materialDresses [0];
		GameEngineSingleton<GameProfile>.Instance.selectedTeam2.selectedMaterialTeam2 = GameEngineSingleton<GameProfile>.Instance.selectedTeam2.materialDresses [0];
		GameEngineSingleton<GameProfile>.Instance.homeMatch = true;
		GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = 0;
		GameEngineSingleton<GameProfile>.Instance.selectedEventConfiguration = null;
		GameEngineSingleton<GameProfile>.Instance.selectedDivisionDefinition = null;
        GameEngineSingleton<GameProfile>.Instance.selectedNumberOfPlayers = 1;
        GameEngineSingleton<GameProfile>.Instance.returnToMenuAfterGame = returnToMenu;
		// The current menu is handed to StartGame along with the level name and a true flag.
		StartGame (GameEngineMenuManager.menuManager.CurrentMenu, "Level_Stadium1", true);
	}
}
