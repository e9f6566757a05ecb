/*
 * Audio singleton that stores two mute flags through GameEngineStorage, plays and fades a single
 * background AudioSource, and plays one-shot clips such as the click sound. Awake assigns the
 * stored flags through the property setters, so the listener volume is applied at startup. Update
 * advances any fade that SetBackGroundMusicVolume starts, one frame at a time, until the target is
 * reached.
 */
using UnityEngine;
using System.Collections;

[Prefab]
public class GameEngineAudio : GameEngineSingleton<GameEngineAudio> {
	bool _muteAllAudio;
	bool _muteMusic;
	public bool muteAllAudio {
		get {
			return _muteAllAudio;
		}
		// Muting sets the global AudioListener.volume, which silences every source. The flag is
		// also saved so Awake can restore it.
		set {
			_muteAllAudio = value;
			if (_muteAllAudio) {
				AudioListener.volume = 0;
			} else {
				AudioListener.volume = 1;
			}
			GameEngineStorage.Instance.plist.setBool("MuteAllAudio", _muteAllAudio);
		}
	}
	public bool muteMusic {
		get {
			return _muteMusic;
		}
		// This only saves the flag. Music that is already playing keeps playing, because the flag
		// is checked only when PlayBackgroundMusic starts playback.
		set {
			_muteMusic = value;
			GameEngineStorage.Instance.plist.setBool("MuteMusic", _muteMusic);
		}
	}
	public bool canPlayBackgroundMusic {
		get {
			if (_muteMusic || _muteAllAudio)  {
				return false;
			}
			return true;
		}
	}

    public AudioClip clickSound;
	public AudioSource audioSourceBackground;
	public AudioSource audioSourceUI;
	public AudioListener audioListener;

    void Awake() {
		muteAllAudio = GameEngineStorage.Instance.plist.getBool("MuteAllAudio", false);
		muteMusic = GameEngineStorage.Instance.plist.getBool("MuteMusic", false);
    }

	public void PlayBackgroundMusic() {
		if (canPlayBackgroundMusic) {
			audioSourceBackground.Play();
		}
	}

	public void StopBackgroundMusic() {
		audioSourceBackground.Stop();
	}

	public bool IsBackgroundMusicPlaying() {
		return audioSourceBackground.isPlaying;
	}

	bool audioFade = false;
	float audioFadeTarget;
	float audioFadeTime;
	bool audioFadeUp;
	float audioFadeDiff;
	public void Update() {
		if (!audioFade) {
			return;
		}
		// The full difference is spread over fadeTime seconds. Going from 0.2 to 1.0 over 2 s
		// gives a diff of 0.8, so the volume rises 0.4 per second and snaps to the target once it
		// passes it.
		float newVolume = audioSourceBackground.volume + audioFadeDiff * Time.deltaTime / audioFadeTime;
		if (audioFadeUp && newVolume > audioFadeTarget) {
			newVolume = audioFadeTarget;
			audioFade = false;
		} else if (!audioFadeUp && newVolume < audioFadeTarget) {
			newVolume = audioFadeTarget;
			audioFade = false;
		}
		audioSourceBackground.volume = newVolume;
	}

	/// <summary>
	/// A fadeTime of exactly zero sets the volume at once and cancels any running fade.
	/// </summary>
	public void SetBackGroundMusicVolume(float volume, float fadeTime = 0.0f) {
		if (fadeTime == 0.0f) {
			audioFade = false;
			audioSourceBackground.volume = volume;
		} else {
			audioFade = true;
			audioFadeTarget = volume;
			audioFadeTime = fadeTime;
			audioFadeDiff = volume - audioSourceBackground.volume;
			if (audioFadeDiff > 0) {
				audioFadeUp = true;
			} else {
				audioFadeUp = false;
			}
		}
	}
	public float GetBackGroundMusicVolume() {
		return audioSourceBackground.volume;
	}

	public void PlayOneShot(AudioClip clip, bool useUIAudioSource = false, float volume = 1.0f) {
		if (clip == null) {
			return;
		}
		// Time scale is forced to 1 only for this call and restored afterwards.
		float prevTimeScale = Time.timeScale;
		Time.timeScale = 1.0f;
		// The clip goes to the UI source when that is requested and the source exists. Otherwise
		// it plays at the listener's position, or at the world origin if there is no listener.
		if (useUIAudioSource && audioSourceUI != null) {
			audioSourceUI.PlayOneShot(clip, volume);
		} else if (audioListener != null && audioListener.transform != null) {
			AudioSource.PlayClipAtPoint(clip, audioListener.transform.position, volume);
		} else {
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
		}
		Time.timeScale = prevTimeScale;
	}

	public void Click(bool forceImmediately = false) {
		if (forceImmediately) {
			PlayOneShot(clickSound);
			return;
		}
		StartCoroutine(ClickCoroutine());
	}

	/// <summary>
	/// Waits one frame, then plays the click on the UI source.
	/// </summary>
	IEnumerator ClickCoroutine() {
		yield return null;
		PlayOneShot(clickSound, true);
	}
}
