/// <summary>
/// Result of one player in the last match.
/// </summary>
public class PlayerResult
{
    public int score;
    public PlayerDefinition playerDefinition;
    public CharacterDefinition characterDefinition;
}
