/*
 * Holds the list of build configurations and the name of the active one. It is loaded as a prefab
 * from Resources.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CloudScriptVariables {
	public string key;
	public string value;
}

public class GameEngineBuildSettings : MonoBehaviour {

	/// Editor configuration

	[ReadOnly, SerializeField]
	public string activeConfigurationName;
	[SerializeField]
	public List<GameEngineBuildConfiguration> configurations;

	/// Internal settings

	[NonSerialized, HideInInspector] public GameEngineBuildConfiguration activeConfiguration;

    /// <summary>
    /// Loads the prefab named GameEngineBuildSettings from a Resources folder and returns its
    /// component.
    /// </summary>
    public static GameEngineBuildSettings getPrefab() {
        return (Resources.Load("GameEngineBuildSettings") as GameObject).GetComponent<GameEngineBuildSettings>();
    }

    public GameEngineBuildConfiguration GetActiveConfiguration() {
        // Searches the list by name. The first match wins, and null is returned when nothing
        // matches.
        foreach (GameEngineBuildConfiguration c in configurations) {
            if (c.configurationName == activeConfigurationName) {
                return c;
            }
        }
        return null;
    }



}
