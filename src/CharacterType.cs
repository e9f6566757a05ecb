/// <summary>
/// Prefab configuration of a character.
/// </summary>
public enum CharacterType
{
    Default
}
