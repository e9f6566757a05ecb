using UnityEngine;

/// <summary>
/// One side of the quick game: the league picker above the team picker of that league.
/// </summary>
public class PanelTeamLeagueSelect : MonoBehaviour
{
    public PanelLeagueSelect panelLeagueSelect;
    public PanelTeamSelect panelTeamSelect;
}
