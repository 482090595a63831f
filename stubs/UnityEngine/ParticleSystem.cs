// Stand-in for Unity's UnityEngine.ParticleSystem: it knows whether it was told to play; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
