/// <summary>
/// Title-data event collection, extended with a free-text Detail field.
/// </summary>
public class EventCollection : GameEnginePlayerAccountTitleDataEventCollection
{
    public string Detail;
}
