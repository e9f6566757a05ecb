// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine.AudioModule): sources keep their
// clip, volume, pitch and play position; nothing is heard. A clip's length comes from its samples and
// frequency (a blank placeholder clip has length 0).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples;
        public int frequency = 44100;
        public int channels = 1;

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] bool paused;
        [System.NonSerialized] float position;

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || position < clip.length); }
        }

        public float time
        {
            get { return position; }
            set { position = value; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            position = 0f;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        // A one-shot does not change the source's own clip or play state.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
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
            if (!playing || paused || AudioListener.pause || clip == null)
            {
                return;
            }
            position += Time.unscaledDeltaTime * pitch;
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
