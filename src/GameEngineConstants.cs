/*
 * Serializable per-platform value holders for the inspector. Each has one field per platform, and
 * get and set read and write the android field. The non-Editor variants can also override the
 * value while running inside the Unity editor.
 */
using UnityEngine;

[System.Serializable]
public class PlatformSpecificEditorBool {
	public bool iOS;
	public bool android;
	public bool webGL;
	public bool macOS;
	public bool windows;
	public bool xboxOne;
	/// <summary>
	/// Unlike PlatformSpecificBool, the Editor variants have no editor override, so get returns
	/// android as stored.
	/// </summary>
	public bool get() {
		return android;
	}
	public void set(bool value) {
		android = value;
	}
}
[System.Serializable]
public class PlatformSpecificEditorInt {
	public int iOS;
	public int android;
	public int webGL;
	public int macOS;
	public int windows;
	public int xboxOne;
	public int get() {
		return android;
	}
	public void set(int value) {
		android = value;
	}
}
[System.Serializable]
public class PlatformSpecificEditorString {
	[Multiline]
	public string iOS = string.Empty;
	[Multiline]
	public string android = string.Empty;
	[Multiline]
	public string webGL = string.Empty;
	[Multiline]
	public string macOS = string.Empty;
	[Multiline]
	public string windows = string.Empty;
	[Multiline]
	public string xboxOne = string.Empty;

	public string get() {
		return android;
	}

	public void set(string value) {
		android = value;
	}
} 
[System.Serializable]
public class PlatformSpecificBool {
	public bool iOS;
	public bool android;
	public bool webGL;
	public bool macOS;
	public bool windows;
	public bool xboxOne;
	public bool overrideInsideEditor;
	public bool overrideInsideEditorValue;
	public bool get() {
		// The override applies only in the editor and only when overrideInsideEditor is ticked.
		// Player builds ignore it.
		if (Application.isEditor && overrideInsideEditor) {
			return overrideInsideEditorValue;
		}
		return android;
	}
	public void set(bool value) {
		android = value;
	}
}
	[System.Serializable]
public class PlatformSpecificInt {
	public int iOS;
	public int android;
	public int webGL;
	public int macOS;
	public int windows;
	public int xboxOne;
	public bool overrideInsideEditor;
	public int overrideInsideEditorValue;
	public int get() {
		if (Application.isEditor && overrideInsideEditor) {
			return overrideInsideEditorValue;
		}
		return android;
	}
	public void set(int value) {
		android = value;
	}
}
[System.Serializable]
public class PlatformSpecificString {
	public bool overrideInsideEditor;
	[Multiline]
	public string fallback = string.Empty;
	[Multiline]
	public string iOS = string.Empty;
	[Multiline]
	public string android = string.Empty;
	[Multiline]
	public string webGL = string.Empty;
	[Multiline]
	public string macOS = string.Empty;
	[Multiline]
	public string windows = string.Empty;
	[Multiline]
	public string xboxOne = string.Empty;
	[Multiline]
	public string overrideInsideEditorValue = string.Empty;

	/// <summary>
	/// An empty string counts as unset, so an empty override in the editor or an empty android
	/// value returns fallback instead.
	/// </summary>
	public string get() {
		if (Application.isEditor && overrideInsideEditor) {
			if  (overrideInsideEditorValue.Length == 0) {
				return fallback;
			}
			return overrideInsideEditorValue;
		}
		if (android.Length == 0) {
			return fallback;
		}
		return android;
	}

	/// <summary>
	/// Writes only android. fallback and the other platform fields keep their values.
	/// </summary>
	public void set(string value) {
		android = value;
	}
}
