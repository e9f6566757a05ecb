// Stand-in for Unity's ParticleSystem (UnityEngine.ParticleSystemModule): keeps whether it is playing and for
// how long (a non-looping system stops after its duration); no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 5f;

        [System.NonSerialized] bool playing;

        public float time { get; private set; }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
            time = 0f;
        }

        public void Stop()
        {
            playing = false;
        }

        protected internal override void EngineAwake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        protected internal override void EngineUpdate()
        {
            if (!playing)
            {
                return;
            }
            time += Time.deltaTime;
            if (!loop && time >= duration)
            {
                playing = false;
            }
        }
    }
}
