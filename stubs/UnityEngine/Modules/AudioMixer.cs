// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerSnapshot: exposed parameters are kept,
// snapshots are looked up by name and a transition makes its snapshot the mixer's current one.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [System.NonSerialized] Dictionary<string, AudioMixerSnapshot> found;
        [System.NonSerialized] Dictionary<string, float> floats;

        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>
        /// Any name yields a snapshot here; Unity returns null for one the mixer lacks.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            found = found ?? new Dictionary<string, AudioMixerSnapshot>();
            AudioMixerSnapshot snapshot;
            if (!found.TryGetValue(name, out snapshot))
            {
                snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
                found[name] = snapshot;
            }
            return snapshot;
        }

        public bool SetFloat(string name, float value)
        {
            floats = floats ?? new Dictionary<string, float>();
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return floats != null && floats.TryGetValue(name, out value);
        }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        /// <summary>
        /// Switches at once, ignoring timeToReach; Unity blends over that time.
        /// </summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.currentSnapshot = this;
            }
        }
    }
}
