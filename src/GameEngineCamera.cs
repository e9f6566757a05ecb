/*
 * Keeps the design resolution's horizontal field of view on any screen by recomputing the vertical
 * field of view from the current aspect ratio.
 */
using UnityEngine;

[Prefab]
public class GameEngineCamera: GameEngineSingleton<GameEngineCamera> {
	/// Internal

	float hFOVInRads;

	/// Configure

	public float designTimeVerticalFieldOfView = 60;
	public int designTimeWidth = 1136;
	public int designTimeHeight = 640;

	public void Awake() {
	}

	public void UpdateCameraFOV_VerticalMinus(Camera camera = null) {
		float designTimeAspectRatio = (float)designTimeWidth / designTimeHeight;
		float designTimeVerticalFieldOfViewInRads = designTimeVerticalFieldOfView * Mathf.Deg2Rad;
		// At 60 degrees and 1136x640 (aspect 1.775), the horizontal field of view is about 91.4
		// degrees. On a 4:3 screen, the resulting vertical field of view is about 75.1 degrees.
		hFOVInRads = 2 * Mathf.Atan( Mathf.Tan( designTimeVerticalFieldOfViewInRads / 2 ) * designTimeAspectRatio );

		/// Now we have the same FOV as the original aspect ratio

		float currentAspectRatio = (float)Screen.width / Screen.height;
		float currentVerticalFieldOfViewInRads = 2 * Mathf.Atan( Mathf.Tan( hFOVInRads / 2 ) / currentAspectRatio );

		Debug.Log("GameEngineCamera: Screen resolution change. Recomputing aspect ratio (" + currentAspectRatio + ") and field of view (" + currentVerticalFieldOfViewInRads * Mathf.Rad2Deg + ")");
		Debug.Log("GameEngineCamera: Orientation " + Screen.orientation + " w/h: " + Screen.width + "/" + Screen.height);

		// With no camera argument, every active Camera returned by FindObjectsOfType is updated.
		if (camera == null) {
			Object[] cameras = FindObjectsOfType(typeof(Camera));
			foreach (Camera c in cameras) {
				c.fieldOfView = currentVerticalFieldOfViewInRads * Mathf.Rad2Deg;
			}
		} else {
			camera.fieldOfView = currentVerticalFieldOfViewInRads * Mathf.Rad2Deg;
		}
	}
}
