/// <summary>
/// TEMP until issue 9 brings SeasonManager (drop at merge): GameProfile.IsDivisionEnd, which tells
/// whether the last match ended the selected division (and, with won, that the player won it).
/// Only season matches ask, and none can be played before issue 9.
/// </summary>
public static class GameProfileDivisionEnd
{
    public static bool IsDivisionEnd(this GameProfile profile, bool won)
    {
        return false;
    }
}
