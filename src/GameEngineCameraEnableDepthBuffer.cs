/*
 * At Start, even in edit mode, turns on the camera's depth texture if it has none.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class GameEngineCameraEnableDepthBuffer : MonoBehaviour {
	void Start () {
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None) {
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
