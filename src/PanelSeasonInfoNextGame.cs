using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The next game of a running season: the round or knockout stage and the two teams.
/// </summary>
public class PanelSeasonInfoNextGame : MonoBehaviour
{
    public Text labelRound;
    public Text labelTeam1;
    public Text labelTeam2;

    public void SetDivision(DivisionDefinition divisionDefinition, TeamDefinition team1, TeamDefinition team2)
    {
        SeasonManager seasonManager = GameEngineSingleton<SeasonManager>.Instance;
        if (seasonManager.isKOPhase(divisionDefinition, team1))
        {
            labelRound.text = "KNOCKOUT";
        }
        else
        {
            labelRound.text = "ROUND " + seasonManager.storage.Division(divisionDefinition).Round + " OF " + divisionDefinition.rounds;
        }
        labelTeam1.text = team1.nameTeam;
        // A team that is out of the knockout has no opponent left.
        labelTeam2.text = (team2 != null) ? team2.nameTeam : string.Empty;
    }
}
