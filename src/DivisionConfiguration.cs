/// <summary>
/// The player's settings of a division kept in the player data: its edited name.
/// </summary>
public class DivisionConfiguration
{
    public string Name;

    public DivisionConfiguration()
    {
    }

    public DivisionConfiguration(DivisionDefinition division)
    {
        Name = division.seasonName;
    }
}
