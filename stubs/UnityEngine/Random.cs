// Stand-in for Unity's UnityEngine.Random: random numbers from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // 0..1 with both ends included.
        public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // Max excluded; an empty or reversed range gives min.
        public static int Range(int min, int max) => max > min ? min + rng.Next(max - min) : min;

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
