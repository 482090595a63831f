// Stand-in for Unity's UnityEngine.ParticleSystem: it knows whether it was told to play, whether it emits and how its particles start; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        private bool emissionEnabled = true;
        private float speedMultiplier = 1f, lifetime = 5f;

        // The emission and main modules are views on the system, as in the engine: setting a copy sets the system.
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public float startSpeedMultiplier { get => system.speedMultiplier; set => system.speedMultiplier = value; }
            public float startLifetime { get => system.lifetime; set => system.lifetime = value; }
        }
    }
}
