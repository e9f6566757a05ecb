// Stand-in for Unity's UnityEngine.Random (UnityEngine.CoreModule): the engine's shared random generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // a float in [0, 1], both ends included
        public static float value => s_Rng.Next(0, 0x1000001) / (float)0x1000000;

        // inclusive of both ends
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // min inclusive, max exclusive; Range(n, n) is n; with max < min the result lies in (max, min]
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return minInclusive + (int)(s_Rng.NextInt64((long)maxExclusive - minInclusive));
            if (maxExclusive < minInclusive) return minInclusive - (int)(s_Rng.NextInt64((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
