using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the engine stand-in afresh for a test, with a new data folder and the host's scenes.</summary>
public static class TestHost
{
    public static string Boot(string scene = null)
    {
        string data = Path.Combine(Path.GetTempPath(), "football-test-" + Guid.NewGuid().ToString("N"));
        EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        EngineHost.Boot(data);
        Scenes.Register();
        if (scene != null)
        {
            SceneManager.LoadScene(scene);
            EngineHost.RunFrames(1);
        }
        return data;
    }
}
