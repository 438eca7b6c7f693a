// Stand-in for the Unity engine's Random.
namespace UnityEngine
{
    public sealed class Random
    {
        private static System.Random s_random = new System.Random();

        private Random() { }

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        // A value in [0, 1], both ends included.
        public static float value { get { return s_random.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // Both bounds inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max exclusive; min when max <= min.
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }
}
