using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the engine stand-in afresh for a test, with a new data folder and the host's scenes.</summary>
public static class TestHost
{
    /// <summary>A new start of the app; with `data`, on the storage of an earlier start.</summary>
    public static string Boot(string scene = null, string data = null)
    {
        data = data ?? Path.Combine(Path.GetTempPath(), "football-test-" + Guid.NewGuid().ToString("N"));
        EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        ForgetStaticHandlers();
        EngineHost.Boot(data);
        Scenes.Register();
        if (scene != null)
        {
            SceneManager.LoadScene(scene);
            EngineHost.RunFrames(1);
        }
        return data;
    }

    /// <summary>The match's clock at the end of its last period, as the debug menu's "End Period" puts it: the
    /// final whistle comes in the next frame.</summary>
    public static void RunOutTheClock()
    {
        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        game.period = game.overtime ? 3 : 1;
        game.timeAdd = 1;
        game.time = (game.timeTable[game.period] + 1) * 3600;
    }

    /// <summary>As at a new start of the app: no handler of an earlier test's objects stays subscribed to the
    /// game's static events, and no singleton still counts the app as quitting.</summary>
    static void ForgetStaticHandlers()
    {
        var types = typeof(GameEngineMenu).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => Enumerable.Repeat(t, 1).Concat(BaseTypes(t))).Distinct();
        foreach (FieldInfo f in types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
        {
            if (!f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name == "quitting"))
            {
                f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
            }
        }
    }

    static System.Collections.Generic.IEnumerable<Type> BaseTypes(Type t)
    {
        for (Type b = t.BaseType; b != null && b.IsGenericType; b = b.BaseType)
        {
            yield return b;
        }
    }
}
