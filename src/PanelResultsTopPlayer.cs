using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card of a team's top scorer on the match result: the player, the team and the character, with
/// the buttons that lead to the team's players.
/// </summary>
public class PanelResultsTopPlayer : MonoBehaviour
{
    public Text labelTitle;
    public Text labelPlayerName;
    public Text labelTeamName;
    public Text labelCharacterName;
    public Button buttonPlayers;
    public Button buttonUpgrade;
    public Button buttonNew;

    public void SetPlayer(TeamDefinition team, PlayerDefinition player, CharacterDefinition character)
    {
        labelPlayerName.text = player.no + " " + player.playerName;
        labelTeamName.text = team.nameTeam.ToUpper();
        labelCharacterName.text = character.itemName;
    }
}
