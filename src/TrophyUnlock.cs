/// <summary>
/// What unlocks a trophy; the catalog's "Type" names one of these values.
/// </summary>
public enum TrophyUnlock
{
    WinDivision
}
