/*
 * Registers this object's AudioListener with the audio singleton at Awake.
 */
using UnityEngine;

public class GameEngineAudioSetAudioListener : MonoBehaviour {
	public void Awake() {
		GameEngineAudio.Instance.audioListener = GetComponent<AudioListener>();
	}
}
