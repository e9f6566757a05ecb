using System;
using UnityEngine;

/// <summary>
/// Finds a team of the game's divisions by its unique id or by its number.
/// </summary>
public class TeamManager : GameEngineSingleton<TeamManager>
{
    public TeamDefinition GetTeamByUniqueId(string id)
    {
        return FindTeam(team => team.uniqueID == id);
    }

    public TeamDefinition GetTeamByUniqueId(int no)
    {
        return FindTeam(team => team.no == no);
    }

    TeamDefinition FindTeam(Func<TeamDefinition, bool> match)
    {
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            foreach (TeamDefinition team in division.teams)
            {
                if (match(team))
                    return team;
            }
        }
        return null;
    }
}
