using System.Collections.Generic;

/// <summary>
/// The game's title data; each field is read from the title-data key of the same name.
/// </summary>
public class PlayerAccountTitleData : GameEnginePlayerAccountTitleData
{
    public GameConfiguration GameConfiguration;
    public Dictionary<string, PlayerAccountTitleDataGameMode> GameMode;
    public PlayerAccountPrivacyPolicy PrivacyPolicy;
    public PlayerAccountTitleDataRankings Rankings;
    public PlayerAccountTitleDataTournamentsConfiguration Tournaments;

    public override void OnTitleDataReceived()
    {
        base.OnTitleDataReceived();

        // Sections the menus read without checks get empty defaults.
        if (PrivacyPolicy == null)
        {
            PrivacyPolicy = new PlayerAccountPrivacyPolicy();
        }

        if (Rankings == null)
        {
            Rankings = new PlayerAccountTitleDataRankings();
        }

        if (Rankings.Statistics == null)
        {
            Rankings.Statistics = new List<PlayerAccountTitleDataRanking>();
        }

        if (Tournaments == null)
        {
            Tournaments = new PlayerAccountTitleDataTournamentsConfiguration();
        }
    }
}
