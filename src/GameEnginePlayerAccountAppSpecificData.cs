/*
 * Tags a value with a platform and game version so title data can carry overrides; GetValue picks
 * the value that applies to Android and the running build.
 */
using System.Collections.Generic;

public class GameEnginePlayerAccountAppSpecificData<T>
{
    public T Value;
    public string Platform = "All";
    public string Version = "All";

    public static T GetValue(List<GameEnginePlayerAccountAppSpecificData<T>> list, T defaultValue)
    {
        T val = defaultValue;

        if (list == null || list.Count == 0) return val;

        foreach (GameEnginePlayerAccountAppSpecificData<T> entry in list)
        {
            if (entry.Platform != "All" && entry.Platform != "Android") continue;
            if (entry.Version != "All" && entry.Version != GameEngine.buildConfiguration.gameVersion) continue;
            
            // Later matches overwrite earlier ones, so the last matching entry wins; if nothing
            // matches, the default is returned.
            val = entry.Value;
        }
        return val;
    }

    public static void Test(T value)
    {
    }
}
