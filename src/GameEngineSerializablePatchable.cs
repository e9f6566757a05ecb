/*
 * Inspector-serialized int and bool settings whose value a downloaded patch plist can override,
 * looked up by patchString. The first read of value subscribes to
 * GameEnginePatch.patchDownloadedDelegate and loads at once. Later downloads refresh the value
 * through the same handler. When no plist is loaded or the path is missing, defaultValue is used.
 */
using UnityEngine;

[System.Serializable]
public class GameEngineSerializablePatchableInt {
	
	public int defaultValue;
	public string patchString;

	/// <summary>
	/// NonSerialized, so each deserialized instance starts unsubscribed and subscribes on its own
	/// first read.
	/// </summary>
	[System.NonSerialized]
	public bool initialized;
	int _value;

	public GameEngineSerializablePatchableInt()
	{
		initialized = false;
	}	

	public void OnPatchDownloaded() {

		// Resetting to the default first means that a path missing from a newer patch falls back
		// to it.
		_value = defaultValue;

		if (GameEngineSingleton<GameEnginePatch>.Instance.plist == null)
		{
			return;
		}

		var ret = GameEngineSingleton<GameEnginePatch>.Instance.plist.GetValueForPath(patchString);
		if (ret != null) {
			_value = System.Convert.ToInt32(ret);
		}
	}

	public int value { 
		get { 
			if (!initialized) {
				initialized = true;
				GameEnginePatch.patchDownloadedDelegate += OnPatchDownloaded;
				OnPatchDownloaded();
			}
			return _value;
		}
	}
}

[System.Serializable]
public class GameEngineSerializablePatchableBool {
	
	public bool defaultValue;
	public string patchString;

	[System.NonSerialized]
	public bool initialized;
	bool _value;

	public GameEngineSerializablePatchableBool()
	{
		initialized = false;
	}	
	
	public void OnPatchDownloaded() {

		// Resetting to the default first means that a path missing from a newer patch falls back
		// to it.
		_value = defaultValue;

		if (GameEngineSingleton<GameEnginePatch>.Instance.plist == null)
		{
			return;
		}

		var ret = GameEngineSingleton<GameEnginePatch>.Instance.plist.GetValueForPath(patchString);
		if (ret != null) {
			_value = System.Convert.ToBoolean(ret);
		}
	}

	public bool value { 
		get { 
			if (!initialized) {
				initialized = true;
				GameEnginePatch.patchDownloadedDelegate += OnPatchDownloaded;
				OnPatchDownloaded();
			}
			return _value;
		}
	}
}
