using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

[System.Serializable]
public class DivisionDefinition : ItemDefinition
{
    public bool IsLocked()
    {
        return false;
    }
    public bool isWorldcup
    {
        get
        {
            // Identity comes from the asset name, so renaming the asset changes this result.
            return (this.name == "DivisionWorldcup");
        }
    }
    public bool isEuro
    {
        get
        {
            return (this.name == "DivisionEM");
        }
    }
    public string seasonName
    {
        get
        {
            if (string.IsNullOrEmpty(nameSeasonEdited_))
                return itemName;
            return nameSeasonEdited_;
        }
        set
        {
            // Setting the default name back clears the edit, so isCustomized turns false again.
            if (value == itemName)
                nameSeasonEdited_ = string.Empty;
            else
                nameSeasonEdited_ = value;
        }
    }
    public string seasonID
    {
        get
        {
            return itemName;
        }
    }
    /// <summary>
    /// Returns true if logo or name is customized
    /// </summary>
    /// <value></value>
    public bool isCustomized
    {
        get
        {
            // logoCustom and ballCustomTexture are only filled once logo, ballTexture or a Load
            // call has run; reading this first does not load them.
            if (seasonName != itemName || logoCustom != null || ballCustomTexture != null)
                return true;
            return false;
        }
    }
    bool logoDirty = true;
    bool ballDirty = true;
    Sprite logoCustom;
    /// <summary>
    /// Returns Sprite. If custom Logo defined in constructor, it returned custom Sprite. Otherwise default Sprite is returned.
    /// </summary>
    public Sprite logo
    {
        get
        {
            // Loaded lazily once per enable. The stored path is keyed by seasonID, and a null path
            // leaves the default sprite.
            if (logoDirty)
                LoadCustomLogo(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("DivisionLogoPath_" + seasonID));
            logoDirty = false;
            if (logoCustom != null)
                return logoCustom;
            return itemSprite;
        }
    }
    public Texture2D ballTexture
    {
        get
        {
            if (ballDirty)
                LoadCustomBall(GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("DivisionBallPath_" + seasonID));
            ballDirty = false;
            if (ballCustomTexture != null)
                return ballCustomTexture;
            return defaultBallTexture;
        }
    }
    public void OnEnable()
    {
        // Forces the stored logo and ball to be re-read after the asset is loaded again.
        logoDirty = true;
        ballDirty = true;                
    }

    /// <summary>
    /// Not saved with the asset; an edited season name does not survive a reload.
    /// </summary>
    [NonSerialized]
    public string nameSeasonEdited_;

    public Texture2D defaultBallTexture;
    Texture2D ballCustomTexture;

    //Trophy sprite
    public Sprite spriteTrophy;
    public string trophyCategory;//eSports, PS4
    public bool isLeague;
    public bool isSeason;
    public bool isQuickGameEligible;
    public string seasonInfo;
    public string info;
    public int rounds;
    public int KoTeams; //A league with KO
    public int KoBestof;//e.g. 2 for Best of 2
    public bool showPokale;
    public bool createsQuickGameTrophies;
    public int maxWinCoinsTrophy;
    public string divisionWonText;

    public List<TeamDefinition> teams;   //These list can be customized!

    List<TeamDefinition> teamsSortedName;
    public List<TeamDefinition> TeamsSortedName   //Get the teams only if necessary!
    {
        get
        {
            // Built once and cached; later changes to teams are not seen while the cache is
            // non-empty.
            if (teamsSortedName == null || teamsSortedName.Count == 0)
            {
                teamsSortedName = new List<TeamDefinition>(teams);
                teamsSortedName.Sort(delegate (TeamDefinition x, TeamDefinition y)
                {
                    return String.Compare(x.nameTeam, y.nameTeam);
                });
            }
            return teamsSortedName;
        }
    }

    List<TeamDefinition> teamsSortedStrength;
    public List<TeamDefinition> TeamsSortedStrength   //Get the teams only if necessary!
    {
        get
        {
            if (teamsSortedStrength == null || teamsSortedStrength.Count == 0)
            {
                teamsSortedStrength = new List<TeamDefinition>(teams);
                // Ascending, so the weakest team by overall skill comes first.
                teamsSortedStrength.Sort(SortTeamsStrength);
            }
            return teamsSortedStrength;
        }
    }

    public GroupPhase groupPhase;

    [HideInInspector]
    public int[,] roundTable;   //Runtime value

    static Comparison<TeamDefinition> teamComparison;

    void roundrobin(int[,] s, int n)
    {
        int roundCount,evenTeamCount;
        // An odd n gets a wildcard slot: n=5 gives evenTeamCount 6 and roundCount 5, and n=4 gives
        // 4 and 3. Only rows below roundCount and columns below n are written, so s must be at
        // least that large.
        if (n % 2 != 0) //if the number of teams is uneven
            evenTeamCount = n + 1; //add another
        else
            evenTeamCount = n;

        if (n % 2 != 0) //if the number of teams is uneven
            roundCount = n; //put  a wildcard instead of the last team
        else
            roundCount = n - 1;
        //For all days
        int i, m;
        for (i = 0; i < roundCount; i++)
        {
            //First half of matrix
            for (m = 0; m < i; m++) //k<j insures that you are in the first (upper "diagonal" of the) half of the matrix
            {
                s[i, m] = (roundCount + i - m + 1 + evenTeamCount) % evenTeamCount; //adds up the ordered combinations, so they match with team A
            }
            //Second half
            for (m = i; m < n; m++) //k>=j insures that you are in the second half (lower "diagonal") of the matrix
            {
                s[i, m] = (roundCount + i - m + evenTeamCount) % evenTeamCount; //adds up a second set o ordered combinations, which combinations match with team B (team B being the one with more games in that round)
            }
        }

        //Sorting of matrix

        i = 0;
        for (m=evenTeamCount-2;m>0;m--)
        {
            // Steps i back by 2 modulo roundCount. With roundCount 5 it visits rows 3, 1, 4, 2.
            i = (i - 2 + roundCount) % roundCount; //makes sequence: each times it should increment with 2, it add the whole sequence with number of rounds (max value of a given team)  and does modulo on the number of rounds
            s[i, 0] = s[i, m]; //put the value of j, where k=j, in the first column of the matrix A=a
            s[i, m] = 0; //sets the value in the row i of column j to 0
        }
        if (evenTeamCount != n) //if the number of teams is uneven
        {
            for (m=0;m<roundCount;m++)
            {
                // For an odd n, -1 on the diagonal marks the round in which that team rests.
                s[m, m] = -1; // the diagonal is occupied by the games of the wildcard: all teams makes  a match with the wildcard: wildcard is "rest"
            }
        }
    }

    public void BuildRoundTable()
    {
        // The table is always teams.Count square. In a group phase only teamsPerGroup columns are
        // filled, so teamsPerGroup must not exceed teams.Count.
        roundTable = new int[teams.Count, teams.Count];

        if (groupPhase.hasGroupPhase)
            roundrobin(roundTable, groupPhase.teamsPerGroup);
        else
            roundrobin(roundTable, teams.Count);
    }

    public TeamDefinition GetGroupPhaseTeam(int group, int team)
    {
        // Groups lie back to back in groupPhaseTeams; e.g. 4 per group, group 2, team 1 gives
        // index 9. Past the end returns null, but a negative index is not caught.
        int index = group * groupPhase.teamsPerGroup + team;
        if (index >= groupPhase.groupPhaseTeams.Length)
            return null;
        return groupPhase.groupPhaseTeams[index];
    }

    //
    // Sorting
    //
    public int SortTeamsStrength(TeamDefinition team1, TeamDefinition team2)
    {
        // Orders by goal + defense + offense. Equal totals compare as 0, so their order after Sort
        // is not fixed.
        float overallskill1 = team1.GetOverallSkill();
        float overallskill2 = team2.GetOverallSkill();
        if (overallskill1 > overallskill2)
            return 1;
        else if (overallskill1 < overallskill2)
            return -1;
        else
            return 0;
    }

    //
    // Logo customization
    //
    public void LoadCustomLogo(string path)
    {
        // The flag is cleared even for a null path or a failed load, so a missing file is not
        // retried until OnEnable.
        logoDirty = false;
        if (path == null)
            return;
        Texture2D textureCustom = null;   //defaults to null   
        try
        {
            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                textureCustom = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                textureCustom.LoadImage(bytes);
                if (logoCustom != null) { Destroy(logoCustom.texture); Destroy(logoCustom); }
                logoCustom = Sprite.Create(textureCustom, new Rect(0, 0, textureCustom.width, textureCustom.height), new Vector2(0.5f, 0.5f), 100);
                // The path is stored only when the file exists. Read errors are swallowed and
                // leave the previous sprite in place.
                GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("DivisionLogoPath_" + seasonID, path);   //Remembers path for next game
            }
        }
        catch { }
    }
    public void LoadCustomBall(string path)
    {
        ballDirty = false;
        if (path == null)
            return;
        Texture2D textureCustom = null;   //defaults to null   
        try
        {
            if (File.Exists(path))
            {
                byte[] bytes = File.ReadAllBytes(path);
                textureCustom = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                textureCustom.LoadImage(bytes);
                if (ballCustomTexture != null) Destroy(ballCustomTexture);
                ballCustomTexture = textureCustom;
                GameEngineSingleton<GameEngineStorage>.Instance.plist.setString("DivisionBallPath_" + seasonID, path);   //Remembers path for next game
            }
        }
        catch { }
    }
    public void ResetCustomize()
    {
        try
        {
            // File errors are swallowed, so the in-memory reset below always runs.
            string path = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("DivisionLogoPath_" + seasonID);
            if (path != null && File.Exists(path))
                File.Delete(path);
            path = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("DivisionBallPath_" + seasonID);
            if (path != null && File.Exists(path))
                File.Delete(path);
        }
        catch { }

        // SetDefaults only clears the edited name; the images are dropped on the next lines.
        SetDefaults();
        logoCustom = null;
        ballCustomTexture = null;
    }
    public void SetDefaults()
    {
        nameSeasonEdited_ = string.Empty;
    }
}
