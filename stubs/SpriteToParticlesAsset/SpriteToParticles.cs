// Stand-in for SpriteToParticles from the "Sprite To Particles" asset-store package: an emitter that is
// started and stopped; it emits nothing here.
using UnityEngine;

namespace SpriteToParticlesAsset
{
    public class SpriteToParticles : MonoBehaviour
    {
        [System.NonSerialized] bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
