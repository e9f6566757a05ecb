/*
 * Each frame, sets a 2D AudioSource's volume from its distance to the main camera, to a target, or
 * to the world origin when there is no target.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameEngineAudioSourceDistance : MonoBehaviour {
	public float volume;
	public bool useMainCameraAsTarget;
	public Transform target;
	public float minDistance;
	public float maxDistance;

	AudioSource audioSource;
	Camera mainCamera;

	void Start() {
		audioSource = GetComponent<AudioSource>();
		// A spatial blend of 0 makes the source 2D, so distance is heard only through the volume
		// set in Update.
		audioSource.spatialBlend = 0;
		mainCamera = Camera.main;
	}

	void Update() {
		if (audioSource != null) {
			float distance = 0;
			if (useMainCameraAsTarget) {
				distance = Vector3.Distance(transform.position, mainCamera.transform.position);
			} else {
				if (target == null) {
					distance = Vector3.Distance(transform.position, Vector3.zero);
				} else {
					distance = Vector3.Distance(transform.position, target.position);
				}
			}
			// The distance is scaled between minDistance and maxDistance with an output range of 1
			// to 0. The result is multiplied by volume and clamped to 0..1.
			audioSource.volume = Mathf.Clamp01(GameEngineMath.ScaleValueInvertedWithSourceClamped(distance, minDistance, maxDistance, 1f, 0f) * volume);
		}
	}
}
