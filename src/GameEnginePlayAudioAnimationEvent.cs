/*
 * Plays the set clip once through the audio singleton, or does nothing without a clip.
 */
using UnityEngine;

public class GameEnginePlayAudioAnimationEvent : MonoBehaviour {

	public AudioClip audioClip;

	public void PlayAudioAnimationEvent()
	{
		if (audioClip != null) {
			GameEngineSingleton<GameEngineAudio>.Instance.PlayOneShot (audioClip, true, 1);
		}
	}
}
