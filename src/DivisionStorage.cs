using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// The season states of all divisions by season id. A new storage starts from the states saved in
/// the game's storage (key "Division_" + season id, written by PlayerAccount.UpdateDivision).
/// </summary>
public class DivisionStorage
{
    public Dictionary<string, DivisionStats> Divisions = new Dictionary<string, DivisionStats>();

    public DivisionStorage()
    {
        foreach (DivisionDefinition division in GameEngineSingleton<GameProfile>.Instance.seasonDefinitions)
        {
            string json = GameEngineSingleton<GameEngineStorage>.Instance.plist.getString("Division_" + division.seasonID, null);
            if (json != null)
            {
                Divisions[division.seasonID] = JsonWrapper.DeserializeObject<DivisionStats>(json);
            }
        }
    }

    /// <summary>
    /// The division's state; a division never played gets a fresh one.
    /// </summary>
    public DivisionStats Division(DivisionDefinition division)
    {
        DivisionStats stats;
        if (!Divisions.TryGetValue(division.seasonID, out stats))
        {
            stats = new DivisionStats();
            Divisions.Add(division.seasonID, stats);
        }
        return stats;
    }
}
