using UnityEngine;

/// <summary>
/// Finds a team of the game's divisions by its unique id or by its number.
/// </summary>
public class TeamManager : GameEngineSingleton<TeamManager>
{
    public TeamDefinition GetTeamByUniqueId(string id)
    {
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach (TeamDefinition team in division.teams)
            {
                if (team.uniqueID == id)
                    return team;
            }
        }
        return null;
    }

    public TeamDefinition GetTeamByUniqueId(int no)
    {
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach (TeamDefinition team in division.teams)
            {
                if (team.no == no)
                    return team;
            }
        }
        return null;
    }
}
