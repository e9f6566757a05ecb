// Stand-in for Unity's ParticleSystem (UnityEngine.ParticleSystemModule): no particles are simulated, so playing
// shows nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
