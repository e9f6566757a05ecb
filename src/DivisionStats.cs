using System.Collections.Generic;

/// <summary>
/// The season state of one division: the player's team, progress, results and the team table and
/// knockout ties, keyed by team unique id and by "column.row".
/// </summary>
public class DivisionStats
{
    public bool IsRunning;
    public int TeamNo;
    public int Difficulty;
    // A new season stands at its first round.
    public int Round = 1;
    public int QualifiedKO;
    public int LastFinishingRank;
    public int LastFinishingRankKO;
    public Dictionary<string, DivisionTeamStats> Teams = new Dictionary<string, DivisionTeamStats>();
    public Dictionary<string, DivisionKOStats> Ko = new Dictionary<string, DivisionKOStats>();

    /// <summary>
    /// The team's row; a team without one gets an empty row.
    /// </summary>
    public DivisionTeamStats Team(TeamDefinition team)
    {
        DivisionTeamStats stats;
        if (!Teams.TryGetValue(team.uniqueID, out stats))
        {
            stats = new DivisionTeamStats();
            Teams.Add(team.uniqueID, stats);
        }
        return stats;
    }

    /// <summary>
    /// The tie in the slot; an unused slot gets an empty tie.
    /// </summary>
    public DivisionKOStats KO(string id)
    {
        DivisionKOStats stats;
        if (!Ko.TryGetValue(id, out stats))
        {
            stats = new DivisionKOStats();
            Ko.Add(id, stats);
        }
        return stats;
    }
}
