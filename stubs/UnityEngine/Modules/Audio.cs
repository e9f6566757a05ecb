// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine.AudioModule): sources keep their
// clip, volume and play position; nothing is heard. A clip's length comes from its samples and
// frequency (a blank placeholder clip has length 0).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples;
        public int frequency = 44100;

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float position;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || position < clip.length); }
        }

        public void Play()
        {
            playing = true;
            position = 0f;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
        }

        // A one-shot does not change the source's own clip or play state.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }

        protected internal override void EngineAwake()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        protected internal override void EngineUpdate()
        {
            if (!playing || clip == null)
            {
                return;
            }
            position += Time.unscaledDeltaTime;
            if (position >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    position %= clip.length;
                }
                else
                {
                    playing = false;
                    position = 0f;
                }
            }
        }
    }
}
