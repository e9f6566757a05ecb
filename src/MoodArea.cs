/*
 * Invisible trigger volume that switches the audio mixer to its own snapshot and enables reverb
 * while something is inside, then transitions back to the "Default" snapshot and mutes reverb half
 * a second after leaving.
 */
using UnityEngine;

public class MoodArea : MonoBehaviour 
{
	public float 						startDB = -5;

	public UnityEngine.Audio.AudioMixer 			audioMixer;
	public UnityEngine.Audio.AudioMixerSnapshot		audioSnapshot;

	private UnityEngine.Audio.AudioMixerSnapshot	defaultSnapshot;

	bool								isMoodActive	= false;

	public void Awake()
	{
		GetComponent<MeshRenderer>().enabled  = false;

		defaultSnapshot 				= audioMixer.FindSnapshot("Default");
	}
	
	public void OnTriggerEnter(Collider collider) 
	{
		 if (isMoodActive)
		 {
		 	return;
		 }

		isMoodActive 						= true;

		// Cancels a pending ReverbDone from a recent exit, so re-entering within 0.5 s does not
		// mute the reverb.
		CancelInvoke("ReverbDone");

        audioMixer.SetFloat("reverbLevel", 0);
		audioSnapshot.TransitionTo(0.5f);
	}

	public void OnTriggerExit(Collider collider) 
	{
		 if ( ! isMoodActive)
		 {
		 	return;
		 }

		// Reverb is muted only after the 0.5 s snapshot transition ends.
		Invoke("ReverbDone", 0.5f);

		isMoodActive						= false;

		defaultSnapshot.TransitionTo(0.5f);
	}

	public void ReverbDone()
	{
        audioMixer.SetFloat("reverbLevel", -80f);
	}
}
