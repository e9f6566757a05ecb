using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A finished season: the player's team and how it ended (rank, knockout round reached or won).
/// </summary>
public class PanelSeasonInfoComplete : MonoBehaviour
{
    public Text labelTeam;
    public Text labelResult;

    public void SetDivision(DivisionDefinition divisionDefinition, TeamDefinition team)
    {
        string text = string.Empty;
        GameEngineSingleton<SeasonManager>.Instance.GetSeasonResult(divisionDefinition, ref text);
        labelTeam.text = team.nameTeam;
        labelResult.text = text;
    }
}
