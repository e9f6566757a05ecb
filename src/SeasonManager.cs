/*
 * Runs single-player seasons made of a round-robin league or group stage and an optional knockout
 * bracket, with each season's progress kept in a DivisionStorage and written out through
 * GameEngineStorage.Save. simuRound is the step called after each user match: it advances the
 * stored Round counter and records the user's result. It simulates the other pairings with random
 * rolls weighted by winFactor, and when the round-robin ends it ranks the table, seeds the bracket
 * and records whether the user qualified. The bracket is a grid of DivisionKOStats slots keyed
 * "x.y", where simuKO plays one game per open tie and nextKORound moves winners inward toward the
 * final in column 3. The query methods read the same storage, which OnUserDataReceived replaces
 * with records loaded from PlayFab user data.
 */
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

[Prefab]
public class SeasonManager : GameEngineSingleton<SeasonManager>
{
    /// <summary>
    /// Group letters map to group indices 0 to 7. GetGroupRank multiplies the value by 4 to find a
    /// group's block in the list built by sortSeason_WMEM, so the member order must match the group
    /// order.
    /// </summary>
    private enum Group
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H
    }

    public enum StorageKey
    {
        ProgressCompleted
    }

    /// <summary>
    /// Per-season progress lives here: the round counter, team records, bracket slots, running
    /// flag, difficulty and finishing ranks, all reached through Division(season).
    /// </summary>
    public DivisionStorage storage;

    public Dictionary<string, object> dict;

    /// <summary>
    /// Builds each season's roundTable up front, because getOpponentRR and getOpponentRR_WMEM index
    /// it directly.
    /// </summary>
    public void Awake()
    {
        this.storage = new DivisionStorage();
        this.dict = new Dictionary<string, object>();
        foreach (DivisionDefinition current in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            current.BuildRoundTable();
        }
    }

    /// <summary>
    /// Reads one bracket slot, where x is the column and y the row within it, keyed as the text
    /// "x.y": column 3, row 0 gives "3.0". Stored team numbers are turned back into definitions by
    /// searching season.teams. saveSeasonKO writes 0 for an empty side, so such a side reads back
    /// as null only while no team uses number 0.
    /// </summary>
    public void loadSeasonKO(DivisionDefinition season, int x, int y, ref TeamDefinition team1, ref TeamDefinition team2, ref int wins1, ref int wins2)
    {
        string id = string.Empty + x + "." + y;
        DivisionKOStats divisionKOStats = this.storage.Division(season).KO(id);
        int team1no = divisionKOStats.T1;
        int team2no = divisionKOStats.T2;
        team1 = season.teams.Find((TeamDefinition i) => i.no == team1no);
        team2 = season.teams.Find((TeamDefinition i) => i.no == team2no);
        wins1 = divisionKOStats.W1;
        wins2 = divisionKOStats.W2;
    }

    /// <summary>
    /// Returns the space-separated game scores that simuKO appends to the slot, each written as the
    /// first side's goals, a colon and the second side's goals, e.g. "2:1 0:1" after two games.
    /// </summary>
    public string loadSeasonKOscores(DivisionDefinition season, int x, int y)
    {
        string id = string.Empty + x + "." + y;
        return this.storage.Division(season).KO(id).Scores;
    }

    /// <summary>
    /// Teams are stored by number only. A null team becomes 0, which is how initKO clears every
    /// slot and how nextPair and simuKO later recognise an empty side.
    /// </summary>
    private void saveSeasonKO(DivisionDefinition season, int x, int y, TeamDefinition team1, TeamDefinition team2, int wins1, int wins2)
    {
        string id = string.Empty + x + "." + y;
        DivisionKOStats divisionKOStats = this.storage.Division(season).KO(id);
        divisionKOStats.T1 = (team1 != null) ? team1.no : 0;
        divisionKOStats.T2 = (team2 != null) ? team2.no : 0;
        divisionKOStats.W1 = wins1;
        divisionKOStats.W2 = wins2;
    }

    private void saveSeasonKOscores(DivisionDefinition season, int x, int y, string scores)
    {
        string id = string.Empty + x + "." + y;
        this.storage.Division(season).KO(id).Scores = scores;
    }

    public int getSeasonLastFinishingRank(DivisionDefinition season)
    {
        return this.storage.Division(season).LastFinishingRank;
    }

    public int getSeasonLastFinishingKORound(DivisionDefinition season)
    {
        return this.storage.Division(season).LastFinishingRankKO;
    }

    public bool hasSeasonGotRoundRobin(DivisionDefinition season)
    {
        // A positive rounds value means a round-robin comes first; rounds 0 means the season
        // starts straight in the KO phase.
        return season.rounds > 0;
    }

    public bool hasSeasonGotKOphase(DivisionDefinition season)
    {
        return season.KoTeams > 0;
    }

    /// <summary>
    /// A season without a round-robin counts as qualified without reading storage. Otherwise the
    /// stored flag decides; simuRound sets it to 1 or 0 when the round-robin ends.
    /// </summary>
    public bool qualifiedForKOphase(DivisionDefinition season)
    {
        return !this.hasSeasonGotRoundRobin(season) || this.storage.Division(season).QualifiedKO != 0;
    }

    /// <summary>
    /// Round holds the next round to play, starting at 1, so it passes season.rounds only after the
    /// last round-robin round has been simulated. With 10 rounds, a Round of 11 means finished.
    /// </summary>
    public bool isRoundRobinFinished(DivisionDefinition season)
    {
        int round = this.storage.Division(season).Round;
        return round > season.rounds;
    }

    /// <summary>
    /// The KO phase is over once the final at slot 3.0 has a side with winsNeeded wins. A season
    /// without KO teams counts as finished, and so does one the user did not qualify for, because
    /// simuRound plays out the whole bracket for a user who misses it.
    /// </summary>
    public bool isKOFinished(DivisionDefinition season)
    {
        if (season.KoTeams == 0)
        {
            return true;
        }
        if (!this.qualifiedForKOphase(season))
        {
            return true;
        }
        TeamDefinition team1 = null;
        TeamDefinition team2 = null;
        int wins1 = 0;
        int wins2 = 0;
        this.loadSeasonKO(season, 3, 0, ref team1, ref team2, ref wins1, ref wins2);
        // winsNeeded is a majority of a best-of series by integer division: best of 1 needs 1,
        // best of 3 needs 2, best of 5 needs 3. simuKO stops adding wins once either side reaches
        // this value, so the == tests here and elsewhere match a decided tie.
        int winsNeeded = season.KoBestof / 2 + 1;
        return wins1 == winsNeeded || wins2 == winsNeeded;
    }

    /// <summary>
    /// A running season is never locked. Otherwise it is locked while it demands videos, the player
    /// lacks the no-ads package, and the watched counter under "VWC_" plus itemID is below the
    /// demanded count; 3 demanded and 2 watched keeps it locked.
    /// </summary>
    public bool isSeasonLocked(DivisionDefinition seasonDefinition)
    {
        if (this.isSeasonRunning(seasonDefinition))
        {
            return false;
        }
        int divisionVideoLockCount = GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCount(seasonDefinition);
        return divisionVideoLockCount > 0 && !GameEngineSingleton<GameProfile>.Instance.HasNoAdsPackage() && GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("VWC_" + seasonDefinition.itemID, 0) < divisionVideoLockCount;
    }

    /// <summary>
    /// Builds the unlock prompt from the same counter that isSeasonLocked reads. With 3 required
    /// and 1 watched it gives "WATCH 3 VIDEOS TO UNLOCK THIS SEASON" with "(2 REMAINING)" on a
    /// second line, and a count of 1 drops the plural S.
    /// </summary>
    public string getUnlockString(DivisionDefinition divisionDefinition)
    {
        int divisionVideoLockCount = GameEngineSingleton<PlayerAccount>.Instance.GetDivisionVideoLockCount(divisionDefinition);
        int watchedCount = GameEngineSingleton<GameEngineStorage>.Instance.plist.getInt("VWC_" + divisionDefinition.itemID, 0);
        return string.Concat(new object[]
        {
            "WATCH ",
            divisionVideoLockCount,
            " VIDEO",
            (divisionVideoLockCount <= 1) ? string.Empty : "S",
            " TO UNLOCK THIS SEASON\n(",
            divisionVideoLockCount - watchedCount,
            " REMAINING)"
        });
    }

    /// <summary>
    /// Adds one to the watched-video counter and saves at once so unlock progress persists;
    /// ResetSeason sets this counter back to 0.
    /// </summary>
    public void WatchedVideo(DivisionDefinition divisionDefinition)
    {
        GameEngineSingleton<GameEngineStorage>.Instance.plist.addInt("VWC_" + divisionDefinition.itemID, 1);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    public bool isSeasonRunning(DivisionDefinition seasonDefinition)
    {
        return this.storage.Division(seasonDefinition).IsRunning;
    }

    public void SetSeasonRunning(DivisionDefinition seasonDefinition, bool isRunning)
    {
        this.storage.Division(seasonDefinition).IsRunning = isRunning;
    }

    public void SetSeasonDifficulty(DivisionDefinition seasonDefinition, int difficulty)
    {
        this.storage.Division(seasonDefinition).Difficulty = difficulty;
    }

    public int getSeasonDifficulty(DivisionDefinition seasonDefinition)
    {
        return this.storage.Division(seasonDefinition).Difficulty;
    }

    /// <summary>
    /// The KO test only matters once the round-robin is done; for seasons without KO teams
    /// isKOFinished is true on its own.
    /// </summary>
    public bool isSeasonFinished(DivisionDefinition season)
    {
        return this.isRoundRobinFinished(season) && this.isKOFinished(season);
    }

    /// <summary>
    /// Advances a season by one step after the user's match; team1 is the user's team and won is
    /// read from the user's side. Depending on the stored Round it either plays one KO game, or
    /// simulates one round-robin round and also the following round if the user has a bye in it. At
    /// the end of the round-robin it ranks the table, then seeds and checks the bracket. Storage is
    /// saved before every return.
    /// </summary>
    public void simuRound(DivisionDefinition season, TeamDefinition team1, TeamDefinition team2, Game.Team won, int score1, int score2)
    {
        int round = this.storage.Division(season).Round;
        // Round 0 means the season has not started. It is moved to 1 so that the round table is
        // read from its first row.
        if (round == 0)
        {
            round = 1;
            this.storage.Division(season).Round = round;
        }
        // A finished league without KO only saves, so extra calls leave the table unchanged.
        if (round > season.rounds && season.KoTeams == 0)
        {
            GameEngineSingleton<GameEngineStorage>.Instance.Save();
            return;
        }
        // isKOPhase can itself seed the bracket and set Round to 2 for a season without a
        // round-robin, so it has to run before the round-robin branch.
        if (this.isKOPhase(season, team1))
        {
            this.storage.Division(season).Round = round + 1;
            this.simuKO(season, team1, team2, won, false, score1, score2);
            // When this game decided the final, the user's furthest KO round and placing are
            // stored. getBestKORound leaves the rank at 999 for a team that went out before the
            // semifinals.
            if (this.isKOFinished(season))
            {
                int rank = 0;
                int bestKORound = this.getBestKORound(season, team1, ref rank);
                this.storage.Division(season).LastFinishingRankKO = bestKORound;
                this.storage.Division(season).LastFinishingRank = rank;
            }
            GameEngineSingleton<GameEngineStorage>.Instance.Save();
            return;
        }
        // Group formats pair teams within groups of four, and other seasons pair across the whole
        // team list. Both paths raise Round by one.
        if (!season.isWorldcup && !season.isEuro)
        {
            this.simuRR(season, team1, won);
        }
        else
        {
            this.simuRR_WMEM(season, team1, won);
        }
        round = this.storage.Division(season).Round;
        // With an odd team count the round table gives one team a bye (-1) each round. If the user
        // has the bye in the new round, the call recurses with NotSet to simulate that round for
        // the others. The user is in no pairing that round, so NotSet changes no score.
        if (round <= season.rounds)
        {
            bool home = true;
            bool finals = false;
            TeamDefinition opponent = this.getOpponent(season, team1, ref home, ref finals);
            if (opponent == null)
            {
                this.simuRound(season, team1, team2, Game.Team.NotSet, 0, 0);
            }
        }
        round = this.storage.Division(season).Round;
        // True only right after the last round-robin round; with 10 rounds, Round is 11 here. This
        // is where the final table position and the bracket are set up.
        if (round == season.rounds + 1)
        {
            List<TeamDefinition> source;
            if (!season.isWorldcup && !season.isEuro)
            {
                source = this.sortSeason(season, team1);
            }
            else
            {
                // For group formats the full list is built first to find the user's group, then
                // replaced by that group alone. The finishing rank is therefore the place within
                // the group, 1 to 4, not in the whole field.
                int myGroup = -1;
                source = this.sortSeason_WMEM(season, team1, ref myGroup);
                source = this.sortGroup_WMEM(season, team1, myGroup);
            }
            // Counts positions up to the user's team, so third in the sorted list gives 3; if the
            // team is absent the count ends at the list size plus one.
            int finishingRank = 1;
            foreach (TeamDefinition current in source)
            {
                if (current == team1)
                {
                    break;
                }
                finishingRank++;
            }
            this.storage.Division(season).LastFinishingRank = finishingRank;
            // Seeding follows the format: group winners and runners-up for the two group formats,
            // table seeds for a league.
            if (season.KoTeams > 0)
            {
                if (season.isWorldcup)
                {
                    this.initKO_WM(season, team1);
                }
                else if (season.isEuro)
                {
                    this.initKO_EM(season, team1);
                }
                else
                {
                    this.initKO(season, team1);
                }
                bool qualified = false;
                TeamDefinition slotTeam1 = null;
                TeamDefinition slotTeam2 = null;
                int slotWins1 = 0;
                int slotWins2 = 0;
                // After seeding only first-round slots hold teams, so scanning all 7 columns by 4
                // rows shows whether the user made the bracket. Finishing 9th before an 8-team KO
                // leaves no slot with the user.
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 7; j++)
                    {
                        this.loadSeasonKO(season, j, i, ref slotTeam1, ref slotTeam2, ref slotWins1, ref slotWins2);
                        if (team1 == slotTeam1 || team1 == slotTeam2)
                        {
                            qualified = true;
                        }
                    }
                }
                this.storage.Division(season).QualifiedKO = ((!qualified) ? 0 : 1);
                // Round moves past rounds + 1, so this block runs once and isKOPhase holds on the
                // next call.
                this.storage.Division(season).Round = round + 1;
                if (!qualified)
                {
                    // A user who missed the bracket has the whole KO phase simulated now. Passing
                    // userKO as true makes simuKO keep looping until the final is decided.
                    this.simuKO(season, team1, team2, Game.Team.NotSet, true, 0, 0);
                }
            }
        }
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Returns the team's opponent for the current Round, or null on a bye or when the team is in
    /// no KO slot. home and finals are written only when an opponent is found, so callers must
    /// preset them, as the callers here do with true and false.
    /// </summary>
    public TeamDefinition getOpponent(DivisionDefinition season, TeamDefinition forTeam, ref bool home, ref bool finals)
    {
        if (this.isKOPhase(season, forTeam))
        {
            return this.getOpponentKO(season, forTeam, ref home, ref finals);
        }
        if (!season.isWorldcup && !season.isEuro)
        {
            return this.getOpponentRR(season, forTeam, ref home);
        }
        return this.getOpponentRR_WMEM(season, forTeam, ref home);
    }

    /// <summary>
    /// The round table's rows are rounds and its columns are team positions in season.teams; the
    /// cell holds the opponent's position or -1 for a bye. A team not found in the list falls back
    /// to position 0.
    /// </summary>
    private TeamDefinition getOpponentRR(DivisionDefinition season, TeamDefinition forTeam, ref bool home)
    {
        int round = this.storage.Division(season).Round;
        int teamIndex = 0;
        for (int i = 0; i < season.teams.Count; i++)
        {
            if (season.teams[i] == forTeam)
            {
                teamIndex = i;
                break;
            }
        }
        int teamCount = season.teams.Count;
        // The table is built for an even count, with the extra slot acting as the bye, so an odd
        // count is rounded up: 5 teams give 6 slots and 5 rounds per cycle.
        if ((teamCount & 1) == 1)
        {
            teamCount++;
        }
        int tableRound = round;
        // Later cycles reuse the table. With 6 slots the cycle is 5 rounds, so round 7 maps to
        // table round 2 and round 11 to table round 1.
        while (tableRound > teamCount - 1)
        {
            tableRound -= teamCount - 1;
        }
        int opponentIndex = season.roundTable[tableRound - 1, teamIndex];
        if (opponentIndex != -1)
        {
            // Home is decided by round parity alone, whichever team is asked: round 4 is home and
            // round 5 away.
            home = (round % 2 == 0);
            return season.teams[opponentIndex];
        }
        return null;
    }

    /// <summary>
    /// Group version: finds the team's group and its position 0 to 3 within it, then reads the
    /// round table by Round and position. It has no cycle wrap like the league version, so Round
    /// must stay within the table's rows during the group stage.
    /// </summary>
    private TeamDefinition getOpponentRR_WMEM(DivisionDefinition season, TeamDefinition forTeam, ref bool home)
    {
        int round = this.storage.Division(season).Round;
        int team = 0;
        int group = 0;
        for (int i = 0; i < season.groupPhase.groups; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (season.GetGroupPhaseTeam(i, j) == forTeam)
                {
                    group = i;
                    team = j;
                    break;
                }
            }
        }
        int opponentIndex = season.roundTable[round - 1, team];
        if (opponentIndex != -1)
        {
            home = (round % 2 == 0);
            return season.GetGroupPhaseTeam(group, opponentIndex);
        }
        return null;
    }

    /// <summary>
    /// Scans the slots in play order and keeps the last one holding forTeam, which is the furthest
    /// round it has reached because earlier rounds come first. Brackets other than 16 teams start
    /// at index 2, the quarterfinal columns. home is true when the team is the slot's first side,
    /// and finals is true for column 3.
    /// </summary>
    private TeamDefinition getOpponentKO(DivisionDefinition season, TeamDefinition forTeam, ref bool home, ref bool finals)
    {
        TeamDefinition result = null;
        TeamDefinition team1 = null;
        TeamDefinition team2 = null;
        int wins1 = 0;
        int wins2 = 0;
        // Bracket columns in play order: 0 and 6 are the round of 16 (4 ties each), 1 and 5 the
        // quarterfinals, 2 and 4 the semifinals, and 3 the final. tiesPerColumn gives the ties per
        // column.
        int[] columns = new int[]
        {
            0,
            6,
            1,
            5,
            2,
            4,
            3
        };
        int[] tiesPerColumn = new int[]
        {
            4,
            4,
            2,
            2,
            1,
            1,
            1
        };
        for (int i = (season.KoTeams != 16) ? 2 : 0; i < 7; i++)
        {
            int column = columns[i];
            for (int j = 0; j < tiesPerColumn[i]; j++)
            {
                this.loadSeasonKO(season, column, j, ref team1, ref team2, ref wins1, ref wins2);
                if (team1 == forTeam)
                {
                    result = team2;
                    home = true;
                    finals = (column == 3);
                }
                else if (team2 == forTeam)
                {
                    result = team1;
                    home = false;
                    finals = (column == 3);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Copies stored points and records onto each definition, sorts a copy of the team list into
    /// table order, and stores each team's new rank in R. The comparison is a weighted sum: each
    /// point of difference counts 10, the user's team gets a 5 bonus, and the name adds or
    /// subtracts 1. Points therefore decide first, then the user's team on equal points, then name
    /// order; x on 7 and y on 9 gives 20 plus or minus 1, placing x below y.
    /// </summary>
    public List<TeamDefinition> sortSeason(DivisionDefinition season, TeamDefinition selectedTeam1)
    {
        foreach (TeamDefinition current in season.teams)
        {
            current.points = this.storage.Division(season).Team(current).P;
            current.games = this.storage.Division(season).Team(current).G;
            current.won = this.storage.Division(season).Team(current).W;
            current.lost = this.storage.Division(season).Team(current).L;
            current.draws = this.storage.Division(season).Team(current).D;
        }
        List<TeamDefinition> list = new List<TeamDefinition>(season.teams);
        list.Sort((TeamDefinition x, TeamDefinition y) => -x.points * 10 + ((x.no != selectedTeam1.no) ? 0 : -5) - (-y.points * 10 + ((y.no != selectedTeam1.no) ? 0 : -5)) + ((string.Compare(x.nameTeam, y.nameTeam) >= 0) ? 1 : -1));
        // rankRelative is the movement since the previous rank kept in RP, positive for a climb:
        // RP 5 and new rank 3 gives 2. A team without a previous rank (RP 0) shows 0.
        int rank = 1;
        foreach (TeamDefinition team in list)
        {
            int previousRank = this.storage.Division(season).Team(team).RP;
            if (previousRank == 0)
            {
                previousRank = rank;
            }
            team.rankRelative = previousRank - rank;
            this.storage.Division(season).Team(team).R = rank++;
        }
        return list;
    }

    /// <summary>
    /// Sorts each group separately and joins them in group order, so the team at place p (1 to 4)
    /// of group g sits at index g*4 + p - 1, which GetGroupRank depends on. myGroup receives the
    /// selected team's group, or -1 if it is in none.
    /// </summary>
    public List<TeamDefinition> sortSeason_WMEM(DivisionDefinition season, TeamDefinition selectedTeam1, ref int myGroup)
    {
        myGroup = -1;
        List<TeamDefinition> list = new List<TeamDefinition>();
        for (int i = 0; i < season.groupPhase.groups; i++)
        {
            List<TeamDefinition> collection = this.sortGroup_WMEM(season, selectedTeam1, i);
            foreach (TeamDefinition current in collection)
            {
                if (current == selectedTeam1)
                {
                    myGroup = i;
                }
            }
            list.AddRange(collection);
        }
        return list;
    }

    /// <summary>
    /// Sorts the four teams of the group at index myGroup with the same weighting as sortSeason and
    /// writes their group places, 1 to 4, to R. sortSeason_WMEM calls it for every group, not just
    /// the user's.
    /// </summary>
    private List<TeamDefinition> sortGroup_WMEM(DivisionDefinition season, TeamDefinition selectedTeam1, int myGroup)
    {
        List<TeamDefinition> list = new List<TeamDefinition>();
        for (int i = 0; i < 4; i++)
        {
            TeamDefinition groupPhaseTeam = season.GetGroupPhaseTeam(myGroup, i);
            groupPhaseTeam.points = this.storage.Division(season).Team(groupPhaseTeam).P;
            groupPhaseTeam.games = this.storage.Division(season).Team(groupPhaseTeam).G;
            groupPhaseTeam.won = this.storage.Division(season).Team(groupPhaseTeam).W;
            groupPhaseTeam.lost = this.storage.Division(season).Team(groupPhaseTeam).L;
            groupPhaseTeam.draws = this.storage.Division(season).Team(groupPhaseTeam).D;
            list.Add(groupPhaseTeam);
        }
        list.Sort((TeamDefinition x, TeamDefinition y) => -x.points * 10 + ((x.no != selectedTeam1.no) ? 0 : -5) - (-y.points * 10 + ((y.no != selectedTeam1.no) ? 0 : -5)) + ((string.Compare(x.nameTeam, y.nameTeam) >= 0) ? 1 : -1));
        int rank = 1;
        foreach (TeamDefinition current in list)
        {
            int previousRank = this.storage.Division(season).Team(current).RP;
            if (previousRank == 0)
            {
                previousRank = rank;
            }
            current.rankRelative = previousRank - rank;
            this.storage.Division(season).Team(current).R = rank++;
        }
        return list;
    }

    /// <summary>
    /// Besides answering, this seeds a season that has no round-robin. On the first call, a Round
    /// of 0 or 1 becomes 2 and initKO fills the bracket from the table; later calls skip this
    /// because Round is above 1. With no games played all points are 0, so the user's team is
    /// seeded first and the rest follow in name order.
    /// </summary>
    public bool isKOPhase(DivisionDefinition season, TeamDefinition selectedTeam1)
    {
        int round = this.storage.Division(season).Round;
        if (round <= 1 && season.rounds == 0 && season.KoTeams > 0)
        {
            round = 2;
            this.storage.Division(season).Round = round;
            this.initKO(season, selectedTeam1);
        }
        return round > season.rounds && season.KoTeams > 0;
    }

    /// <summary>
    /// Clears the season's team records and bracket, drops its entry from Divisions, marks it not
    /// running and resets the watched-video counter to 0. A video-locked season is therefore locked
    /// again by isSeasonLocked. The result is saved at once.
    /// </summary>
    public void ResetSeason(DivisionDefinition season)
    {
        foreach (TeamDefinition current in season.teams)
        {
            if (this.storage.Division(season).Teams.ContainsKey(current.uniqueID))
            {
                this.storage.Division(season).Teams.Remove(current.uniqueID);
            }
        }
        this.storage.Division(season).Ko = new Dictionary<string, DivisionKOStats>();
        if (this.storage.Divisions.ContainsKey(season.seasonID))
        {
            this.storage.Divisions.Remove(season.seasonID);
        }
        this.storage.Division(season).IsRunning = false;
        GameEngineSingleton<GameEngineStorage>.Instance.plist.setInt("VWC_" + season.itemID, 0);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Plays one round-robin round. Each team not yet paired asks getOpponent for its opponent, and
    /// both teams are marked so every pairing is scored once. Teams with a bye are skipped, and
    /// Round then rises by one. played is indexed by team number, so numbers must be below 999.
    /// </summary>
    private void simuRR(DivisionDefinition season, TeamDefinition selectedTeam1, Game.Team won)
    {
        int round = this.storage.Division(season).Round;
        bool[] played = new bool[999];
        for (int i = 0; i < season.teams.Count; i++)
        {
            TeamDefinition team = season.teams[i];
            if (!played[team.no])
            {
                bool home = true;
                bool finals = false;
                TeamDefinition opponent = this.getOpponent(season, team, ref home, ref finals);
                if (!(opponent == null))
                {
                    played[team.no] = true;
                    played[opponent.no] = true;
                    this.updateMatchStats(season, selectedTeam1, won, team, opponent);
                }
            }
        }
        this.storage.Division(season).Round = round + 1;
    }

    /// <summary>
    /// Same as simuRR but walks the teams group by group, so the table's positions refer to places
    /// within a group.
    /// </summary>
    private void simuRR_WMEM(DivisionDefinition season, TeamDefinition selectedTeam1, Game.Team won)
    {
        int round = this.storage.Division(season).Round;
        bool[] played = new bool[999];
        for (int i = 0; i < season.groupPhase.groups; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                TeamDefinition groupPhaseTeam = season.GetGroupPhaseTeam(i, j);
                if (!played[groupPhaseTeam.no])
                {
                    bool home = true;
                    bool finals = false;
                    TeamDefinition opponent = this.getOpponent(season, groupPhaseTeam, ref home, ref finals);
                    if (!(opponent == null))
                    {
                        played[groupPhaseTeam.no] = true;
                        played[opponent.no] = true;
                        this.updateMatchStats(season, selectedTeam1, won, groupPhaseTeam, opponent);
                    }
                }
            }
        }
        this.storage.Division(season).Round = round + 1;
    }

    /// <summary>
    /// Scores one pairing: both teams gain a game, a win gives 3 points and a draw 1 point to each
    /// side. If the user's team plays, won decides from the user's side whatever order the pair is
    /// in, and NotSet counts as a draw; other pairings are rolled. Last, the current rank R is
    /// copied to RP so the next sort can show movement.
    /// </summary>
    private void updateMatchStats(DivisionDefinition season, TeamDefinition selectedTeam1, Game.Team won, TeamDefinition team1, TeamDefinition team2)
    {
        bool team1Won = won == Game.Team.Team1;
        int points1 = this.storage.Division(season).Team(team1).P;
        int points2 = this.storage.Division(season).Team(team2).P;
        int games1 = this.storage.Division(season).Team(team1).G;
        int games2 = this.storage.Division(season).Team(team2).G;
        int won1 = this.storage.Division(season).Team(team1).W;
        int won2 = this.storage.Division(season).Team(team2).W;
        int lost1 = this.storage.Division(season).Team(team1).L;
        int lost2 = this.storage.Division(season).Team(team2).L;
        int draws1 = this.storage.Division(season).Team(team1).D;
        int draws2 = this.storage.Division(season).Team(team2).D;
        games1++;
        games2++;
        if ((team1 == selectedTeam1 || team2 == selectedTeam1) && won == Game.Team.NotSet)
        {
            points1++;
            points2++;
            draws1++;
            draws2++;
        }
        else if (team1 == selectedTeam1)
        {
            if (team1Won)
            {
                points1 += 3;
                won1++;
                lost2++;
            }
            else
            {
                points2 += 3;
                won2++;
                lost1++;
            }
        }
        else if (team2 == selectedTeam1)
        {
            if (team1Won)
            {
                points2 += 3;
                won2++;
                lost1++;
            }
            else
            {
                points1 += 3;
                won1++;
                lost2++;
            }
        }
        else
        {
            // Each roll lies between winFactor and twice winFactor. A lead of more than 15 is a
            // win and anything closer is a draw. Factors 80 and 60 give ranges 80 to 160 and 60 to
            // 120, so the weaker side wins only when it rolls high and the other rolls low.
            float roll1 = UnityEngine.Random.value * team1.winFactor + team1.winFactor;
            float roll2 = UnityEngine.Random.value * team2.winFactor + team2.winFactor;
            if (roll1 - roll2 > 15f)
            {
                points1 += 3;
                won1++;
                lost2++;
            }
            else if (roll2 - roll1 > 15f)
            {
                points2 += 3;
                won2++;
                lost1++;
            }
            else
            {
                points1++;
                points2++;
                draws1++;
                draws2++;
            }
        }
        this.storage.Division(season).Team(team1).G = games1;
        this.storage.Division(season).Team(team2).G = games2;
        this.storage.Division(season).Team(team1).P = points1;
        this.storage.Division(season).Team(team2).P = points2;
        this.storage.Division(season).Team(team1).W = won1;
        this.storage.Division(season).Team(team2).W = won2;
        this.storage.Division(season).Team(team1).L = lost1;
        this.storage.Division(season).Team(team2).L = lost2;
        this.storage.Division(season).Team(team1).D = draws1;
        this.storage.Division(season).Team(team2).D = draws2;
        int rank1 = this.storage.Division(season).Team(team1).R;
        int rank2 = this.storage.Division(season).Team(team2).R;
        this.storage.Division(season).Team(team1).RP = rank1;
        this.storage.Division(season).Team(team2).RP = rank2;
    }

    /// <summary>
    /// Empties all 28 slots, then seeds the first round from the current table so that seeds 1 and
    /// 2 can meet only in the final. Seed n is list index n - 1, so the table needs at least
    /// KoTeams teams; any KoTeams other than 8 or 16 leaves the bracket empty.
    /// </summary>
    private void initKO(DivisionDefinition season, TeamDefinition team1)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                this.saveSeasonKO(season, j, i, null, null, 0, 0);
                this.saveSeasonKOscores(season, j, i, string.Empty);
            }
        }
        List<TeamDefinition> list = this.sortSeason(season, team1);
        if (season.KoTeams == 8)
        {
            // Row k gives the quarterfinal in column 1 from the first two seeds and the one in
            // column 5 from the last two. Column 1 gets 1 v 8 and 4 v 5, and column 5 gets 2 v 7
            // and 3 v 6.
            int[,] seeds = new int[,]
            {
                {
                    1,
                    8,
                    2,
                    7
                },
                {
                    4,
                    5,
                    3,
                    6
                }
            };
            for (int k = 0; k < 2; k++)
            {
                this.saveSeasonKO(season, 1, k, list[seeds[k, 0] - 1], list[seeds[k, 1] - 1], 0, 0);
                this.saveSeasonKO(season, 5, k, list[seeds[k, 2] - 1], list[seeds[k, 3] - 1], 0, 0);
            }
        }
        else if (season.KoTeams == 16)
        {
            // Row l gives the tie in column 0 and the tie in column 6 at row l. nextKORound joins
            // rows 0 and 1 and rows 2 and 3, so 1 v 16 meets 8 v 9 in the quarterfinal.
            int[,] seeds = new int[,]
            {
                {
                    1,
                    16,
                    2,
                    15
                },
                {
                    8,
                    9,
                    7,
                    10
                },
                {
                    4,
                    13,
                    3,
                    14
                },
                {
                    5,
                    12,
                    6,
                    11
                }
            };
            for (int l = 0; l < 4; l++)
            {
                this.saveSeasonKO(season, 0, l, list[seeds[l, 0] - 1], list[seeds[l, 1] - 1], 0, 0);
                this.saveSeasonKO(season, 6, l, list[seeds[l, 2] - 1], list[seeds[l, 3] - 1], 0, 0);
            }
        }
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Returns how many bracket slots hold the team, which is the number of KO rounds it reached.
    /// In a 16-team bracket 1 means out in the first round and 4 means it played the final; an
    /// 8-team bracket counts from the quarterfinals. rank becomes 1 or 2 from a decided final and 3
    /// from a decided semifinal, and stays 999 for a team that went out earlier.
    /// </summary>
    private int getBestKORound(DivisionDefinition season, TeamDefinition team, ref int rank)
    {
        int result = 0;
        rank = 999;
        TeamDefinition team1 = null;
        TeamDefinition team2 = null;
        int wins1 = 0;
        int wins2 = 0;
        int winsNeeded = season.KoBestof / 2 + 1;
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                this.loadSeasonKO(season, i, j, ref team1, ref team2, ref wins1, ref wins2);
                if (!(team1 != team) || !(team2 != team))
                {
                    result++;
                    if (i != 3 || (wins1 != winsNeeded && wins2 != winsNeeded))
                    {
                        // Columns are scanned 0 to 6, so the semifinal in column 2 is seen before
                        // the final in column 3 and the one in column 4 after it. The 999 test
                        // keeps a final result from being overwritten by the later semifinal. A
                        // team from the column 2 semifinal first gets 3, which the final then
                        // replaces.
                        if ((i == 2 || i == 4) && (wins1 == winsNeeded || wins2 == winsNeeded) && (team1 == team || team2 == team) && rank == 999)
                        {
                            rank = 3;
                        }
                    }
                    else if ((team == team1 && wins1 > wins2) || (team == team2 && wins2 > wins1))
                    {
                        rank = 1;
                    }
                    else if ((team == team1 && wins1 < wins2) || (team == team2 && wins2 < wins1))
                    {
                        rank = 2;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Plays one game in every tie that has both teams and no winner yet, in play order. The user's
    /// tie takes won and the user's score, and the rest are rolled. Returns the number of games
    /// played, which the loops below use to keep going. userKO says the user is out, and a caller
    /// passes true to have the remaining bracket played to the end.
    /// </summary>
    private int simuKO(DivisionDefinition season, TeamDefinition selectedTeam1, TeamDefinition selectedTeam2, Game.Team won, bool userKO, int score1, int score2)
    {
        int gamesPlayed = 0;
        bool userWonTie = false;
        int winsNeeded = season.KoBestof / 2 + 1;
        TeamDefinition team1 = null;
        TeamDefinition team2 = null;
        int wins1 = 0;
        int wins2 = 0;
        int[] columns = new int[]
        {
            0,
            6,
            1,
            5,
            2,
            4,
            3
        };
        int[] tiesPerColumn = new int[]
        {
            4,
            4,
            2,
            2,
            1,
            1,
            1
        };
        for (int i = (season.KoTeams != 16) ? 2 : 0; i < 7; i++)
        {
            int column = columns[i];
            for (int j = 0; j < tiesPerColumn[i]; j++)
            {
                this.loadSeasonKO(season, column, j, ref team1, ref team2, ref wins1, ref wins2);
                if (!(team1 == null))
                {
                    if (!(team2 == null))
                    {
                        if (wins1 != winsNeeded && wins2 != winsNeeded)
                        {
                            int goals1;
                            int goals2;
                            // score1 is the user's goals and score2 the opponent's, swapped when
                            // the user is the slot's second side. Any won other than Team1 counts
                            // as a user loss here, since a KO game has no draw.
                            if (team1 == selectedTeam1)
                            {
                                if (won == Game.Team.Team1)
                                {
                                    wins1++;
                                }
                                else
                                {
                                    wins2++;
                                }
                                goals1 = score1;
                                goals2 = score2;
                            }
                            else if (team2 == selectedTeam1)
                            {
                                if (won == Game.Team.Team1)
                                {
                                    wins2++;
                                }
                                else
                                {
                                    wins1++;
                                }
                                goals1 = score2;
                                goals2 = score1;
                            }
                            else
                            {
                                // KO rolls have no draw: the higher value of random times
                                // winFactor wins, and equal rolls go to the second side.
                                float roll1 = UnityEngine.Random.value * team1.winFactor;
                                float roll2 = UnityEngine.Random.value * team2.winFactor;
                                if (roll1 > roll2)
                                {
                                    wins1++;
                                    // Random.Range with int arguments excludes the upper bound, so
                                    // the loser scores 0 or 1 and the winner 1 or 2 more; a
                                    // loser's 1 and a margin of 2 give 3:1.
                                    goals2 = UnityEngine.Random.Range(0, 2);
                                    goals1 = goals2 + UnityEngine.Random.Range(1, 3);
                                }
                                else
                                {
                                    wins2++;
                                    goals1 = UnityEngine.Random.Range(0, 2);
                                    goals2 = goals1 + UnityEngine.Random.Range(1, 3);
                                }
                            }
                            this.saveSeasonKO(season, column, j, team1, team2, wins1, wins2);
                            string scores = this.loadSeasonKOscores(season, column, j);
                            if (scores.Length > 0)
                            {
                                scores += " ";
                            }
                            this.saveSeasonKOscores(season, column, j, scores + goals1.ToString() + ":" + goals2.ToString());
                            gamesPlayed++;
                            // userWonTie marks that the user has just won their tie; userKO marks
                            // that the user is out.
                            if ((wins1 == winsNeeded && team1 == selectedTeam1) || (wins2 == winsNeeded && team2 == selectedTeam1))
                            {
                                userWonTie = true;
                            }
                            if ((wins1 == winsNeeded && team2 == selectedTeam1) || (wins2 == winsNeeded && team1 == selectedTeam1))
                            {
                                userKO = true;
                            }
                        }
                    }
                }
            }
        }
        // After any game, calls repeat with NotSet. If the user is out, this runs every remaining
        // tie and round. If the user just won a tie, it finishes the other ties and then moves
        // winners forward so the user's next tie is ready. With neither flag set, the user's tie
        // is still open and the other ties wait for the user's next game.
        if (userKO && gamesPlayed != 0)
        {
            while (this.simuKO(season, selectedTeam1, selectedTeam2, Game.Team.NotSet, userKO, 0, 0) != 0)
            {
            }
        }
        else if (userWonTie && gamesPlayed != 0)
        {
            while (this.simuKO(season, selectedTeam1, selectedTeam2, Game.Team.NotSet, userKO, 0, 0) != 0)
            {
            }
        }
        // nextKORound runs only when no game was left to play, and it runs before userKO is
        // tested, so winners advance whether or not the user is out. The 1 returned for a
        // knocked-out user keeps the caller's loop going into the new round until the final slot
        // is already filled.
        if (gamesPlayed == 0 && this.nextKORound(season) && userKO)
        {
            gamesPlayed = 1;
        }
        return gamesPlayed;
    }

    /// <summary>
    /// Moves winners one round inward on both halves: first-round pairs from columns 0 and 6 into
    /// columns 1 and 5, quarterfinal pairs into columns 2 and 4, and the two semifinals into the
    /// final at 3.0. Only the final step's result is returned, which is false once the final slot
    /// already holds a team.
    /// </summary>
    private bool nextKORound(DivisionDefinition season)
    {
        this.nextPair(season, 0, 0, 0, 1, 1, 0);
        this.nextPair(season, 0, 2, 0, 3, 1, 1);
        this.nextPair(season, 6, 0, 6, 1, 5, 0);
        this.nextPair(season, 6, 2, 6, 3, 5, 1);
        this.nextPair(season, 1, 0, 1, 1, 2, 0);
        this.nextPair(season, 5, 0, 5, 1, 4, 0);
        return this.nextPair(season, 2, 0, 4, 0, 3, 0);
    }

    /// <summary>
    /// Fills slot (newx, newy) with the winners of slots (x1, y1) and (x2, y2) and clears its
    /// scores. An occupied target is left alone and returns false. Otherwise it returns true even
    /// when a source tie is still open and nothing is written, so the target is tried again on the
    /// next call.
    /// </summary>
    private bool nextPair(DivisionDefinition season, int x1, int y1, int x2, int y2, int newx, int newy)
    {
        TeamDefinition team1 = null;
        TeamDefinition team2 = null;
        int wins1 = 0;
        int wins2 = 0;
        this.loadSeasonKO(season, newx, newy, ref team1, ref team2, ref wins1, ref wins2);
        if (!(team1 == null) || !(team2 == null))
        {
            return false;
        }
        int winsNeeded = season.KoBestof / 2 + 1;
        this.loadSeasonKO(season, x1, y1, ref team1, ref team2, ref wins1, ref wins2);
        TeamDefinition winner1 = null;
        if (wins1 == winsNeeded)
        {
            winner1 = team1;
        }
        else if (wins2 == winsNeeded)
        {
            winner1 = team2;
        }
        this.loadSeasonKO(season, x2, y2, ref team1, ref team2, ref wins1, ref wins2);
        TeamDefinition winner2 = null;
        if (wins1 == winsNeeded)
        {
            winner2 = team1;
        }
        else if (wins2 == winsNeeded)
        {
            winner2 = team2;
        }
        if (winner1 != null && winner2 != null)
        {
            this.saveSeasonKO(season, newx, newy, winner1, winner2, 0, 0);
            this.saveSeasonKOscores(season, newx, newy, string.Empty);
        }
        return true;
    }

    /// <summary>
    /// Seeds a round of 16 from six groups of four, A to F. Two slots pair runners-up, two pair a
    /// group winner with a runner-up, and four pair a group winner with the best third-placed team
    /// of three named groups. sortSeason_WMEM must run first because GetGroupRank reads places by
    /// index from its group-ordered list.
    /// </summary>
    private void initKO_EM(DivisionDefinition season, TeamDefinition team1)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                this.saveSeasonKO(season, j, i, null, null, 0, 0);
                this.saveSeasonKOscores(season, j, i, string.Empty);
            }
        }
        int myGroup = -1;
        List<TeamDefinition> list = this.sortSeason_WMEM(season, team1, ref myGroup);
        this.saveSeasonKO(season, 0, 0, this.GetGroupRank(list, SeasonManager.Group.A, 2), this.GetGroupRank(list, SeasonManager.Group.C, 2), 0, 0);
        // The third-place picks run in this order, and each sets the chosen team's points to 0. A
        // team chosen here then loses to any other third with points in a later pick over a shared
        // group, and B, F, A, C, D and E each recur.
        this.saveSeasonKO(season, 0, 1, this.GetGroupRank(list, SeasonManager.Group.D, 1), this.GetGroupRank(list, SeasonManager.Group.B, SeasonManager.Group.E, SeasonManager.Group.F, team1, 3), 0, 0);
        this.saveSeasonKO(season, 0, 2, this.GetGroupRank(list, SeasonManager.Group.B, 1), this.GetGroupRank(list, SeasonManager.Group.A, SeasonManager.Group.C, SeasonManager.Group.D, team1, 3), 0, 0);
        this.saveSeasonKO(season, 0, 3, this.GetGroupRank(list, SeasonManager.Group.F, 1), this.GetGroupRank(list, SeasonManager.Group.E, 2), 0, 0);
        this.saveSeasonKO(season, 6, 0, this.GetGroupRank(list, SeasonManager.Group.C, 1), this.GetGroupRank(list, SeasonManager.Group.A, SeasonManager.Group.B, SeasonManager.Group.F, team1, 3), 0, 0);
        this.saveSeasonKO(season, 6, 1, this.GetGroupRank(list, SeasonManager.Group.E, 1), this.GetGroupRank(list, SeasonManager.Group.D, 2), 0, 0);
        this.saveSeasonKO(season, 6, 2, this.GetGroupRank(list, SeasonManager.Group.A, 1), this.GetGroupRank(list, SeasonManager.Group.C, SeasonManager.Group.D, SeasonManager.Group.E, team1, 3), 0, 0);
        this.saveSeasonKO(season, 6, 3, this.GetGroupRank(list, SeasonManager.Group.B, 2), this.GetGroupRank(list, SeasonManager.Group.F, 2), 0, 0);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Seeds a round of 16 from eight groups A to H. Each slot pairs a group winner with the
    /// runner-up of its neighbouring group (A with B, C with D and so on), and the two crossings of
    /// a pair go to opposite halves: A1 v B2 in column 0 and B1 v A2 in column 6.
    /// </summary>
    private void initKO_WM(DivisionDefinition season, TeamDefinition team1)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                this.saveSeasonKO(season, j, i, null, null, 0, 0);
                this.saveSeasonKOscores(season, j, i, string.Empty);
            }
        }
        int myGroup = -1;
        List<TeamDefinition> list = this.sortSeason_WMEM(season, team1, ref myGroup);
        this.saveSeasonKO(season, 0, 0, this.GetGroupRank(list, SeasonManager.Group.A, 1), this.GetGroupRank(list, SeasonManager.Group.B, 2), 0, 0);
        this.saveSeasonKO(season, 0, 1, this.GetGroupRank(list, SeasonManager.Group.C, 1), this.GetGroupRank(list, SeasonManager.Group.D, 2), 0, 0);
        this.saveSeasonKO(season, 0, 2, this.GetGroupRank(list, SeasonManager.Group.E, 1), this.GetGroupRank(list, SeasonManager.Group.F, 2), 0, 0);
        this.saveSeasonKO(season, 0, 3, this.GetGroupRank(list, SeasonManager.Group.G, 1), this.GetGroupRank(list, SeasonManager.Group.H, 2), 0, 0);
        this.saveSeasonKO(season, 6, 0, this.GetGroupRank(list, SeasonManager.Group.B, 1), this.GetGroupRank(list, SeasonManager.Group.A, 2), 0, 0);
        this.saveSeasonKO(season, 6, 1, this.GetGroupRank(list, SeasonManager.Group.D, 1), this.GetGroupRank(list, SeasonManager.Group.C, 2), 0, 0);
        this.saveSeasonKO(season, 6, 2, this.GetGroupRank(list, SeasonManager.Group.F, 1), this.GetGroupRank(list, SeasonManager.Group.E, 2), 0, 0);
        this.saveSeasonKO(season, 6, 3, this.GetGroupRank(list, SeasonManager.Group.H, 1), this.GetGroupRank(list, SeasonManager.Group.G, 2), 0, 0);
        GameEngineSingleton<GameEngineStorage>.Instance.Save();
    }

    /// <summary>
    /// Index arithmetic on the list from sortSeason_WMEM: group C (2) at place 1 gives index 8.
    /// </summary>
    private TeamDefinition GetGroupRank(List<TeamDefinition> sorted, SeasonManager.Group group, int rank)
    {
        return sorted[(int)group * 4 + (rank - 1)];
    }

    /// <summary>
    /// Picks the best team at the given place among three groups by points, with ties going to the
    /// earliest listed group, unless the user's team ties the leader, in which case it takes the
    /// spot. Thirds on 4, 3 and 4 points give the first group's team. The pick's points field is
    /// set to 0 on the definition itself. sortSeason and sortGroup_WMEM reload points from storage,
    /// so only later picks in the same seeding see the 0.
    /// </summary>
    private TeamDefinition GetGroupRank(List<TeamDefinition> sorted, SeasonManager.Group group1, SeasonManager.Group group2, SeasonManager.Group group3, TeamDefinition selectedTeam, int rank)
    {
        TeamDefinition team1 = sorted[(int)group1 * 4 + (rank - 1)];
        TeamDefinition team2 = sorted[(int)group2 * 4 + (rank - 1)];
        TeamDefinition team3 = sorted[(int)group3 * 4 + (rank - 1)];
        int points1 = team1.points;
        int points2 = team2.points;
        int points3 = team3.points;
        TeamDefinition best = null;
        if (points1 >= points2 && points1 >= points3)
        {
            best = team1;
        }
        else if (points2 >= points1 && points2 >= points3)
        {
            best = team2;
        }
        else if (points3 >= points1 && points3 >= points2)
        {
            best = team3;
        }
        if ((team1 == selectedTeam || team2 == selectedTeam || team3 == selectedTeam) && best != selectedTeam && best.points == selectedTeam.points)
        {
            best = selectedTeam;
        }
        best.points = 0;
        return best;
    }

    /// <summary>
    /// LastFinishingRank is the league or group place until a KO phase ends, after which simuRound
    /// replaces it with 1, 2, 3 or 999 from the bracket.
    /// </summary>
    public bool DidWinSeason(DivisionDefinition season)
    {
        int seasonLastFinishingRank = this.getSeasonLastFinishingRank(season);
        return seasonLastFinishingRank == 1;
    }

    /// <summary>
    /// Returns the stored finishing rank and fills text. Places 1 to 3 get a congratulation, which
    /// group formats give only after reaching the KO phase because their rank is a group place.
    /// Otherwise a KO season reports either non-qualification or the furthest KO round, and a plain
    /// league reports the rank.
    /// </summary>
    public int GetSeasonResult(DivisionDefinition season, ref string text)
    {
        int seasonLastFinishingRank = this.getSeasonLastFinishingRank(season);
        text = string.Empty;
        if (seasonLastFinishingRank >= 1 && seasonLastFinishingRank <= 3 && (!season.isWorldcup && !season.isEuro || this.qualifiedForKOphase(season)))
        {
            string[] placeTexts = new string[]
            {
                string.Empty,
                "YOU ARE THE WINNER",
                "YOU WON SECOND PLACE",
                "YOU WON THIRD PLACE"
            };
            text = "CONGRATULATIONS ... " + placeTexts[seasonLastFinishingRank];
        }
        else if (this.hasSeasonGotKOphase(season))
        {
            if (!this.qualifiedForKOphase(season))
            {
                text = "SORRY, NOT QUALIFIED FOR KO ROUNDS";
                // Group formats leave out the rank, because it is only the place within the group.
                if (!season.isWorldcup && !season.isEuro)
                {
                    text = text + " ... YOUR RANK: " + seasonLastFinishingRank.ToString();
                }
            }
            else
            {
                // The KO round is getBestKORound's slot count, which starts at the quarterfinals
                // in an 8-team bracket, so 1 is added there to index the text. An 8-team
                // quarterfinal exit gives 1 + 1 = 2, QUARTERFINALS, and a 16-team first-round exit
                // stays 1, ROUND OF LAST 16.
                int koRound = this.getSeasonLastFinishingKORound(season);
                if (season.KoTeams == 8)
                {
                    koRound++;
                }
                string[] koRoundTexts = new string[]
                {
                    string.Empty,
                    "ROUND OF LAST 16",
                    "QUARTERFINALS",
                    "SEMIFINALS",
                    "FINALS"
                };
                text = "CONGRATULATIONS ... KO ROUND REACHED: " + koRoundTexts[koRound];
            }
        }
        else
        {
            text = "YOUR RANK: " + seasonLastFinishingRank.ToString();
        }
        return seasonLastFinishingRank;
    }

    public void SetSeasonTeam(DivisionDefinition divisionDefinition, GameModeDefinition gameMode, TeamDefinition teamDefinition)
    {
        this.storage.Division(divisionDefinition).TeamNo = teamDefinition.no;
    }

    public int GetSeasonTeam(DivisionDefinition divisionDefinition, GameModeDefinition gameMode)
    {
        return this.storage.Division(divisionDefinition).TeamNo;
    }

    /// <summary>
    /// Hands the season's current DivisionStats record from storage to
    /// PlayerAccount.UpdateDivision.
    /// </summary>
    public void SaveDivision(DivisionDefinition divisionDefinition)
    {
        DivisionStats statistics = this.storage.Division(divisionDefinition);
        GameEngineSingleton<PlayerAccount>.Instance.UpdateDivision(divisionDefinition, statistics, null, null);
    }

    /// <summary>
    /// Stores the season's configuration as JSON under "DivisionConfiguration_" plus seasonID, the
    /// key prefix that OnUserDataReceived reads back to restore the season name.
    /// </summary>
    public void SaveDivisionConfiguration(DivisionDefinition divisionDefinition)
    {
        DivisionConfiguration configuration = new DivisionConfiguration(divisionDefinition);
        GameEngineSingleton<PlayerAccount>.Instance.UpdatePlayerData("DivisionConfiguration_" + divisionDefinition.seasonID, JsonWrapper.SerializeObject(configuration));
    }

    /// <summary>
    /// Rebuilds local state from PlayFab data. Every season definition is reset to defaults, stored
    /// names come from writable user data, and progress comes only from read-only records keyed
    /// "Division_" plus the season id. Keys naming no known division are skipped.
    /// </summary>
    public void OnUserDataReceived(Dictionary<string, PlayFab.ClientModels.UserDataRecord> userData, Dictionary<string, PlayFab.ClientModels.UserDataRecord> userReadOnlyData)
    {
        foreach (DivisionDefinition current in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            current.SetDefaults();
        }
        foreach (string key in userData.Keys)
        {
            if (key.StartsWith("DivisionConfiguration_"))
            {
                string id = key.Replace("DivisionConfiguration_", string.Empty);
                DivisionDefinition divisionByID = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(id);
                if (divisionByID != null)
                {
                    DivisionConfiguration divisionConfiguration = JsonWrapper.DeserializeObject<DivisionConfiguration>(userData[key].Value);
                    divisionByID.seasonName = divisionConfiguration.Name;
                }
            }
        }
        // storage is replaced with an empty one before loading, so any progress not present in the
        // read-only records is dropped.
        this.storage = new DivisionStorage();
        foreach (string key in userReadOnlyData.Keys)
        {
            if (key.StartsWith("Division_"))
            {
                string id = key.Replace("Division_", string.Empty);
                DivisionDefinition divisionByID = GameEngineSingleton<GameProfile>.Instance.GetDivisionByID(id);
                if (divisionByID != null)
                {
                    DivisionStats value = JsonWrapper.DeserializeObject<DivisionStats>(userReadOnlyData[key].Value);
                    // Entries go straight into Divisions under the id taken from the key, the
                    // dictionary from which ResetSeason removes a season by seasonID.
                    this.storage.Divisions.Add(id, value);
                }
            }
        }
    }
}
