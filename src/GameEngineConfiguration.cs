/*
 * Singleton that, at Awake, resolves the active build configuration from the build settings
 * prefab. It logs an error when no configuration matches the active name.
 */
using UnityEngine;

[Prefab("")]
public class GameEngineConfiguration : GameEngineSingleton<GameEngineConfiguration> {
    [ReadOnly] public GameEngineBuildConfiguration buildConfiguration;

	/// <summary>
	/// Subclasses that override this must call it, because buildConfiguration is set only here.
	/// </summary>
	public virtual void Awake() {
        GameEngineBuildSettings buildSettings = GameEngineBuildSettings.getPrefab();
        buildConfiguration = buildSettings.GetActiveConfiguration();
        if (buildConfiguration == null) {
            Debug.LogError("GameEngineConfiguration: Build error. No configuration active or missing. Built with: '" + buildSettings.activeConfigurationName + "'");
        } else {
            Debug.Log("GameEngineConfiguration: Active build configuration: " + buildConfiguration.configurationName);
        }
	}
}
