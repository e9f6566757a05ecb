/*
 * Holds inspector-set flags for debug builds, analytics, ad test views, simulated platform or
 * service conditions, presentation mode and an editor frame-rate cap, as a generic singleton tied
 * to a prefab named GameProfile.
 */
using UnityEngine;

/// Inherits from GameEngineSingleton
[Prefab("GameProfile")]
public class GameEngineGameProfile<T> : GameEngineSingleton<T> where T : GameEngineSingleton<T>
{
    /// Build Settings
    [Header("Buildsettings")]
    public bool isDebugBuild = false;
    public bool isExperimentalBuild = false;
    /// Analytics
    [Header("Analytics")]
    public bool disableAnalytics = false;
    public bool debugAnalytics = false;
    public bool sendAnalyticsInEditorMode = false;

    /// Ads
    [Header("Ads")]
    public bool showAdTestView = false;

    /// Simulation
    [Header("Simualtion")]
    public bool simulateAndroidTV = false;
    /// <summary>
    /// Every flag here starts false, so each simulation has to be switched on.
    /// </summary>
    public bool simulateOfflineMode = false;
    public bool simulatePlayfabError = false;

    /// Presentation
    [Header("Presentation")]
    public bool presentationMode = false;

    /// FPS
    [Header("FPS")]
    public int limitFPSInEditor = 60;

    public void Awake()
    {
    }
}
