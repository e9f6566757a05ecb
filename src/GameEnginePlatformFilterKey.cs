/// <summary>
/// Platform list and version bounds that DisabledByFilterRules uses to hide items.
/// </summary>
public class GameEnginePlatformFilterKey
{
    public string platform;
    public string minVersion;
    public string maxVersion;
}
