/*
 * Checks how GameEngineSingleton<T>.Instance gets its object: one already in the loaded scene, one
 * instantiated from a prefab in the resources folder, or a newly created object named after the
 * type. It also checks whether that object survives a scene load. SceneBoundSingleton carries the
 * attribute whose instance the last test expects to be destroyed when a scene loads.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[SceneLoadShouldDestroyInstance]
public class SceneBoundSingleton : GameEngineSingleton<SceneBoundSingleton>
{
}

public class SingletonTests
{
    [Fact]
    public void InstanceIsFoundInTheSceneAndKeptAcrossASceneLoad()
    {
        TestHost.Boot();
        EngineHost.RegisterScene("Test", () => new GameObject("Camera rig").AddComponent<GameEngineCamera>());
        SceneManager.LoadScene("Test");
        EngineHost.RunFrames(1);
        GameEngineCamera inScene = Object.FindObjectOfType<GameEngineCamera>();

        // Assert.Same checks the reference. After the load, Unity's overloaded == is used instead,
        // which also fails if the kept object was destroyed.
        Assert.Same(inScene, GameEngineSingleton<GameEngineCamera>.Instance);
        SceneManager.LoadScene("Menu");
        EngineHost.RunFrames(1);
        Assert.True(GameEngineSingleton<GameEngineCamera>.Instance == inScene);
    }

    [Fact]
    public void InstanceIsLoadedFromItsPrefab()
    {
        TestHost.Boot();
        string resources = Directory.CreateDirectory(Path.Combine(EngineHost.DataPath, "Resources")).FullName;
        File.WriteAllText(Path.Combine(resources, "GameEngineCamera.json"),
            "{\"name\": \"GameEngineCamera\", \"components\": [{\"type\": \"GameEngineCamera\", \"designTimeWidth\": 2048}]}");
        EngineHost.ResourcesPath = resources;

        GameEngineCamera camera = GameEngineSingleton<GameEngineCamera>.Instance;

        Assert.Equal(2048, camera.designTimeWidth);
        // Unity names an instantiated copy with a "(Clone)" suffix, so this shows the instance
        // came from the prefab written above and not from a scene object.
        Assert.Equal("GameEngineCamera(Clone)", camera.gameObject.name);
    }

    [Fact]
    public void InstanceIsCreatedAndASceneBoundOneIsDestroyedOnLoad()
    {
        TestHost.Boot("Menu");

        GameEngineCrypt crypt = GameEngineSingleton<GameEngineCrypt>.Instance;
        SceneBoundSingleton sceneBound = GameEngineSingleton<SceneBoundSingleton>.Instance;
        SceneManager.LoadScene("Menu");
        EngineHost.RunFrames(1);

        Assert.Equal("GameEngineCrypt", crypt.gameObject.name);
        Assert.True(GameEngineSingleton<GameEngineCrypt>.Instance == crypt);
        // Unity's == reports the destroyed component as null, so the scene-bound instance did not
        // survive the Menu load; Instance then has to yield another object.
        Assert.True(sceneBound == null);
        Assert.NotSame(sceneBound, GameEngineSingleton<SceneBoundSingleton>.Instance);
    }
}
