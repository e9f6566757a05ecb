using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class PhotonProbe : GameEngineSingletonPhoton<PhotonProbe>
{
}

[Prefab("PhotonProbePrefab")]
public class PhotonPrefabProbe : GameEngineSingletonPhoton<PhotonPrefabProbe>
{
    public int level;
}

public class PhotonQuitProbe : GameEngineSingletonPhoton<PhotonQuitProbe>
{
}

public class ComponentTests
{
    /// <summary>A new object that stays asleep until the test has filled in its components' fields.</summary>
    static GameObject Asleep(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void DestroyOnAwakeRemovesItsObjectWithItsChildren()
    {
        TestHost.Boot();
        var go = new GameObject("Editor only");
        var child = new GameObject("Child");
        child.transform.SetParent(go.transform);

        go.AddComponent<GameEngineDestroyOnAwake>();
        EngineHost.RunFrames(1);

        // Unity's overloaded == reports destroyed objects as null. Assert.Null would fail here,
        // because the C# reference still exists.
        Assert.True(go == null);
        Assert.True(child == null);
    }

    [Fact]
    public void ObjectsHideThemselvesOrTheirMeshAtTheirStepOfTheLifecycle()
    {
        TestHost.Boot();
        var onAwake = Asleep("Hidden on awake");
        onAwake.transform.position = new Vector3(1, 2, 3);
        SaveTransformOnStart neverStarted = onAwake.AddComponent<SaveTransformOnStart>();
        // Deactivating in Awake means Start never runs, so the saved position stays zero although
        // the object sits at (1, 2, 3).
        onAwake.AddComponent<SetDeactiveOnAwake>();
        var onStart = Asleep("Hidden on start");
        MeshRenderer mesh = onStart.AddComponent<MeshRenderer>();
        onStart.AddComponent<SetMeshDeactiveOnAwake>();
        onStart.AddComponent<SetDeactiveOnStart>();

        onAwake.SetActive(true);
        onStart.SetActive(true);
        // The Awake steps act at once, but SetDeactiveOnStart waits for Start in a later frame.
        Assert.False(onAwake.activeSelf);
        Assert.True(onStart.activeSelf);
        Assert.False(mesh.enabled);
        EngineHost.RunFrames(2);

        Assert.False(onStart.activeSelf);
        Assert.Equal(Vector3.zero, neverStarted.position);
    }

    [Fact]
    public void DepthBufferIsTurnedOnOnlyWhereTheCameraHadNone()
    {
        TestHost.Boot();
        var plain = new GameObject("Camera").AddComponent<GameEngineCameraEnableDepthBuffer>();
        Camera normals = new GameObject("Normals camera").AddComponent<Camera>();
        // A camera that already asks for DepthNormals must keep it; only one with none gets Depth.
        normals.depthTextureMode = DepthTextureMode.DepthNormals;
        normals.gameObject.AddComponent<GameEngineCameraEnableDepthBuffer>();

        EngineHost.RunFrames(1);

        Assert.Equal(DepthTextureMode.Depth, plain.GetComponent<Camera>().depthTextureMode);
        Assert.Equal(DepthTextureMode.DepthNormals, normals.depthTextureMode);
    }

    [Fact]
    public void SaveTransformOnStartKeepsWhereTheObjectWasWhenItStarted()
    {
        TestHost.Boot();
        var go = new GameObject("Goal keeper");
        SaveTransformOnStart saved = go.AddComponent<SaveTransformOnStart>();
        // The transform is set before the first frame, so Start records it; the later move to zero
        // must not be saved.
        go.transform.position = new Vector3(4, 0, -2);
        go.transform.rotation = Quaternion.Euler(0, 90, 0);

        EngineHost.RunFrames(1);
        go.transform.position = Vector3.zero;
        EngineHost.RunFrames(1);

        Assert.Equal(new Vector3(4, 0, -2), saved.position);
        // 90 is in degrees: a quaternion's y for this turn would be about 0.707.
        Assert.Equal(90f, saved.rotation.y, 3);
    }

    [Fact]
    public void RandomObjectEnablerShowsBetweenMinAndMaxDistinctObjects()
    {
        TestHost.Boot();
        // A fixed seed keeps the 60 runs repeatable. Both 2 and 3 must appear, so maxAmount is
        // inclusive.
        UnityEngine.Random.InitState(5);
        var counts = new HashSet<int>();
        for (int run = 0; run < 60; run++)
        {
            var go = Asleep("Crowd");
            GameObject[] people = Enumerable.Range(0, 5).Select(i => new GameObject("Fan" + i)).ToArray();
            var enabler = go.AddComponent<RandomObjectEnabler>();
            enabler.gameObjects = people;
            enabler.minAmount = 2;
            enabler.maxAmount = 3;
            go.SetActive(true);
            counts.Add(people.Count(p => p.activeSelf));
        }
        Assert.Equal(new[] { 2, 3 }, counts.OrderBy(c => c));

        var few = Asleep("Few");
        GameObject[] two = { new GameObject("A"), new GameObject("B") };
        var tooMany = few.AddComponent<RandomObjectEnabler>();
        tooMany.gameObjects = two;
        // Asking for more objects than exist shows all of them, without an error.
        tooMany.minAmount = tooMany.maxAmount = 5;
        few.SetActive(true);
        Assert.All(two, p => Assert.True(p.activeSelf));
    }

    [Fact]
    public void MultiplierIsPickableUntilCollectedAndShowsTheViewedSide()
    {
        TestHost.Boot();
        var go = new GameObject("x3");
        SphereCollider trigger = go.AddComponent<SphereCollider>();
        Multiplier multiplier = go.AddComponent<Multiplier>();
        multiplier.multiplier = 3;
        EngineHost.RunFrames(1);
        Assert.True(go.activeSelf);
        Assert.True(trigger.enabled);

        // Collected(false) returns the factor but leaves the pickup visible and its trigger on.
        Assert.Equal(3, multiplier.Collected(false));
        Assert.True(go.activeSelf);
        Assert.True(trigger.enabled);
        multiplier.showSelf = false;
        multiplier.UpdateState();
        Assert.False(go.activeSelf);
        Assert.False(trigger.enabled);

        // With showSelf back on, a collect still keeps it hidden.
        multiplier.showSelf = true;
        Assert.Equal(3, multiplier.Collected(true));
        Assert.False(go.activeSelf);
        Assert.False(trigger.enabled);
    }

    [Fact]
    public void MoodAreaSwitchesTheMixerWhileTheBallIsInsideAndCutsTheReverbAfterLeaving()
    {
        TestHost.Boot();
        var mixer = new AudioMixer();
        AudioMixerSnapshot tunnel = mixer.FindSnapshot("Tunnel");
        var area = Asleep("Tunnel");
        area.AddComponent<MeshRenderer>();
        area.AddComponent<BoxCollider>().isTrigger = true;
        area.transform.localScale = new Vector3(4, 4, 4);
        MoodArea mood = area.AddComponent<MoodArea>();
        mood.audioMixer = mixer;
        mood.audioSnapshot = tunnel;
        area.SetActive(true);
        var ball = new GameObject("Ball");
        ball.AddComponent<SphereCollider>();
        // Unity raises trigger events only when one side has a Rigidbody; a kinematic one lets the
        // test move the ball by hand.
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.transform.position = new Vector3(10, 0, 0);
        // The area's own mesh is hidden once it is active.
        Assert.False(area.GetComponent<MeshRenderer>().enabled);

        ball.transform.position = Vector3.zero;
        EngineHost.Wait(0.1f);
        Assert.Same(tunnel, mixer.currentSnapshot);
        Assert.True(mixer.GetFloat("reverbLevel", out float reverb) && reverb == 0f);

        // On leaving, the snapshot switches back at once, but the reverb drops to -80 only after a
        // delay between 0.1 s and 0.6 s.
        ball.transform.position = new Vector3(10, 0, 0);
        EngineHost.Wait(0.1f);
        Assert.Equal("Default", mixer.currentSnapshot.name);
        mixer.GetFloat("reverbLevel", out reverb);
        Assert.Equal(0f, reverb);
        EngineHost.Wait(0.5f);
        mixer.GetFloat("reverbLevel", out reverb);
        Assert.Equal(-80f, reverb);

        // Exit and enter pairs ending inside must cancel the pending cut, so the reverb stays at
        // 0. A null collider is accepted.
        mood.OnTriggerExit(null);
        mood.OnTriggerEnter(null);
        mood.OnTriggerExit(null);
        mood.OnTriggerEnter(null);
        EngineHost.Wait(1f);
        mixer.GetFloat("reverbLevel", out reverb);
        Assert.Equal(0f, reverb);
        Assert.Same(tunnel, mixer.currentSnapshot);
    }

    [Fact]
    public void CameraFieldOfViewKeepsTheDesignedHorizontalViewOnOtherScreens()
    {
        TestHost.Boot();
        int width = Screen.width, height = Screen.height;
        // Screen size is static and shared by all tests, so it is restored in finally.
        try
        {
            Camera main = new GameObject("Main").AddComponent<Camera>();
            Camera ui = new GameObject("UI").AddComponent<Camera>();
            GameEngineCamera rig = GameEngineSingleton<GameEngineCamera>.Instance;

            Screen.width = 1136;
            Screen.height = 640;
            // The designed screen of 1136 by 640 keeps the vertical field of view at 60 degrees.
            rig.UpdateCameraFOV_VerticalMinus();
            Assert.Equal(60f, main.fieldOfView, 2);

            Screen.width = 1024;
            Screen.height = 768;
            // Keeps the horizontal view: tan 30° × 1136/640 = 1.0248, times 768/1024 gives 0.7686,
            // and 2 × atan of that is 75.09°. Passing a camera updates only that one; the call
            // with no argument reaches the UI camera too.
            rig.UpdateCameraFOV_VerticalMinus(main);
            Assert.Equal(75.09f, main.fieldOfView, 1);
            Assert.Equal(60f, ui.fieldOfView, 2);
            rig.UpdateCameraFOV_VerticalMinus();
            Assert.Equal(75.09f, ui.fieldOfView, 1);
        }
        finally
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    [Fact]
    public void ColorizerMovesOnlyThePartsSwatchUVsAndPaintsItsTextureCell()
    {
        TestHost.Boot();
        var mesh = new Mesh { uv = new[] { new Vector2(0.3f, 0.9f), new Vector2(0.1f, 0.9f), new Vector2(0.3f, 0.5f) } };
        var texture = new Texture2D(10, 10);
        var go = new GameObject("Player");
        SkinnedMeshRenderer skin = go.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        skin.sharedMaterial = new Material { mainTexture = texture };
        var colorizer = go.AddComponent<GameEngineAnimatedCharacterMeshUVColorizer>();
        colorizer.meshRenderer = skin;
        colorizer.parts = new[] { "shirt", "shorts", "socks" };

        Assert.Equal(1, colorizer.GetPartIndex("shorts"));
        Assert.Equal(-1, colorizer.GetPartIndex("cap"));
        // After the calls on part 1, only the first vertex moves, from 0.9 to 1.7. The part index
        // -1 must change nothing and must not throw.
        colorizer.Colorize(1, 2);
        colorizer.Colorize(1, 1);
        colorizer.Colorize(1, 4);
        colorizer.Colorize(-1, 1);

        // The renderer gets its own copy, and the shared mesh keeps its UVs.
        Assert.NotSame(mesh, skin.sharedMesh);
        Assert.Equal(0.9f, mesh.uv[0].y, 4);
        Vector2[] uv = skin.sharedMesh.uv;
        Assert.Equal(1.7f, uv[0].y, 4);
        Assert.Equal(0.9f, uv[1].y, 4);
        Assert.Equal(0.5f, uv[2].y, 4);

        Color before = texture.GetPixel(2, 5);
        // On the 10 by 10 texture, cell (1, 1) covers x 2 to 3 and y 6 to 7. The call with swatch
        // 9 must leave that cell and its neighbours as they are.
        colorizer.ModifyColor(1, 1, Color.red);
        colorizer.ModifyColor(1, 9, Color.green);
        Assert.Equal(Color.red, texture.GetPixel(2, 6));
        Assert.Equal(Color.red, texture.GetPixel(3, 7));
        Assert.Equal(before, texture.GetPixel(1, 7));
        Assert.Equal(before, texture.GetPixel(2, 5));
        Assert.Equal(before, texture.GetPixel(2, 8));
    }

    [Fact]
    public void SharingAPictureSavesItAsPngAndHandsItToTheShareSheet()
    {
        TestHost.Boot();
        var picture = new Texture2D(2, 2);
        picture.SetPixel(1, 0, Color.red);
        picture.Apply();
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // The share sheet is read from the console, so Console.Out is captured and restored in
        // finally.
        Console.SetOut(log);
        try
        {
            GameEngineSingleton<GameEngineSharing>.Instance.ShareTexture2D("My result", "3:1 win", picture);
            GameEngineSingleton<GameEngineSharing>.Instance.ShareText("My Profile ID", "ABC123");
        }
        finally
        {
            Console.SetOut(console);
        }

        // The picture goes to shareImage.png under persistentDataPath. Reloading it checks the red
        // pixel survived the PNG round trip.
        string file = Path.Combine(Application.persistentDataPath, "shareImage.png");
        var loaded = new Texture2D(1, 1);
        Assert.True(loaded.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal(Color.red, loaded.GetPixel(1, 0));
        Assert.Contains("\"My result\": 3:1 win [" + file + "]", log.ToString());
        Assert.Contains("\"My Profile ID\": ABC123", log.ToString());
    }

    [Fact]
    public void PhotonSingletonIsCreatedOnceAndKeptAcrossSceneLoads()
    {
        TestHost.Boot();

        EngineHost.RegisterScene("Empty", () => { });
        PhotonProbe probe = GameEngineSingletonPhoton<PhotonProbe>.Instance;
        SceneManager.LoadScene("Empty");
        EngineHost.RunFrames(1);

        // The created object is named after the type and survives the scene load.
        Assert.Equal("PhotonProbe", probe.gameObject.name);
        Assert.True(GameEngineSingletonPhoton<PhotonProbe>.Instance == probe);
        Assert.True(probe != null);
    }

    [Fact]
    public void PhotonSingletonIsFoundInTheSceneOrByNameAndRefusesDuplicates()
    {
        TestHost.Boot();
        // An object named "<Type>(Clone)" is taken as the singleton's home. Boot between cases
        // resets the lookup.
        var named = new GameObject("PhotonProbe(Clone)");
        Assert.Same(named, GameEngineSingletonPhoton<PhotonProbe>.Instance.gameObject);

        TestHost.Boot();
        PhotonProbe placed = new GameObject("Network").AddComponent<PhotonProbe>();
        Assert.Same(placed, GameEngineSingletonPhoton<PhotonProbe>.Instance);

        TestHost.Boot();
        new GameObject("One").AddComponent<PhotonProbe>();
        new GameObject("Two").AddComponent<PhotonProbe>();
        // Two instances placed in the scene make the lookup throw instead of picking one.
        Assert.Throws<Exception>(() => GameEngineSingletonPhoton<PhotonProbe>.Instance);
    }

    [Fact]
    public void PhotonSingletonLoadsItsPrefabOrMakesAnEmptyOneWhenItIsMissing()
    {
        TestHost.Boot();
        // No prefab file exists yet, so an empty object named after the type is made, with the
        // field at its default.
        PhotonPrefabProbe made = GameEngineSingletonPhoton<PhotonPrefabProbe>.Instance;
        Assert.Equal("PhotonPrefabProbe", made.gameObject.name);
        Assert.Equal(0, made.level);

        TestHost.Boot();
        string resources = Directory.CreateDirectory(Path.Combine(EngineHost.DataPath, "Resources")).FullName;
        File.WriteAllText(Path.Combine(resources, "PhotonProbePrefab.json"),
            "{\"name\": \"PhotonProbePrefab\", \"components\": [{\"type\": \"PhotonPrefabProbe\", \"level\": 4}]}");
        // With the JSON prefab present, the instance is a clone of it and carries the serialized
        // level of 4.
        EngineHost.ResourcesPath = resources;

        PhotonPrefabProbe loaded = GameEngineSingletonPhoton<PhotonPrefabProbe>.Instance;

        Assert.Equal(4, loaded.level);
        Assert.Equal("PhotonProbePrefab(Clone)", loaded.gameObject.name);
    }

    [Fact]
    public void PhotonSingletonIsNotRemadeWhileTheAppQuits()
    {
        TestHost.Boot();
        PhotonQuitProbe probe = GameEngineSingletonPhoton<PhotonQuitProbe>.Instance;
        EngineHost.Quit();
        UnityEngine.Object.DestroyImmediate(probe.gameObject);

        // Assert.Null checks for a real null. Instance must therefore return null, not the
        // destroyed object, and must not make a new one while quitting.
        Assert.Null(GameEngineSingletonPhoton<PhotonQuitProbe>.Instance);
    }
}
