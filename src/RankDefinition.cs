using UnityEngine;

/// <summary>
/// Ranks by the XP they require (ranks[0] is rank 1) and the leagues that group them.
/// </summary>
[System.Serializable]
public class RankDefinition : ScriptableObject
{
    public Rank[] ranks;
    public League[] leagues;

    public RankInfo GetRankInfo(int xp)
    {
        int index = 0;
        for (int i = 0; i < ranks.Length; i++)
        {
            if (xp >= ranks[i].xpRequired)
                index = i;
        }

        RankInfo rankInfo = new RankInfo();
        rankInfo.rank = index + 1;
        rankInfo.xpRelativeToRank = xp - ranks[index].xpRequired;
        if (index + 1 < ranks.Length)
        {
            rankInfo.xpRequiredForNextRank = ranks[index + 1].xpRequired - ranks[index].xpRequired;
            rankInfo.xpRequiredForNextRankPercent = (double)rankInfo.xpRelativeToRank / rankInfo.xpRequiredForNextRank;
        }
        else
        {
            // Highest rank: the bar stays full.
            rankInfo.xpRequiredForNextRank = rankInfo.xpRelativeToRank;
            rankInfo.xpRequiredForNextRankPercent = 1.0;
        }
        rankInfo.league = GetLeague(rankInfo.rank);
        return rankInfo;
    }

    public League GetLeague(int rank)
    {
        foreach (League league in leagues)
        {
            if (rank >= league.rankFrom && rank <= league.rankTo)
                return league;
        }
        return leagues[leagues.Length - 1];
    }

    /// <summary>
    /// The tournament of the local player's league from the title data, or null when the league
    /// has none.
    /// </summary>
    public PlayerAccountTitleDataTournamentConfiguration GetTournamentForLeague()
    {
        PlayerAccountTitleDataTournamentsConfiguration tournaments = GameEngineSingleton<PlayerAccount>.Instance.titleData.Tournaments;
        if (tournaments.Leagues == null)
            return null;

        PlayerAccountTitleDataTournamentConfiguration tournament;
        tournaments.Leagues.TryGetValue(GetRankInfo(GameEngineSingleton<PlayerAccount>.Instance.userProfile.xp).league.name, out tournament);
        return tournament;
    }
}
