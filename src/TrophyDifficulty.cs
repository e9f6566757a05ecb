/// <summary>
/// Difficulty of a trophy; the catalog's "Difficulty" names one of these values.
/// </summary>
public enum TrophyDifficulty
{
    Easy,
    Normal,
    Hard
}
