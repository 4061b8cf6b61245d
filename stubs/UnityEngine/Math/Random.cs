// Stand-in for UnityEngine.Random (Unity engine): System.Random inside, with a fixed seed.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The seed used at start and after EngineLoop.Reset, so runs repeat exactly.
        /// </summary>
        internal const int DefaultSeed = 20190417;

        private static System.Random s_Rng = new System.Random(DefaultSeed);

        /// <summary>
        /// Integer in [min, max): max is exclusive; equal bounds give min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return min + (int)(s_Rng.NextDouble() * ((long)max - min));
            }
            return max + 1 + (int)(s_Rng.NextDouble() * ((long)min - max));
        }

        /// <summary>
        /// Float in [min, max], both ends inclusive.
        /// </summary>
        public static float Range(float min, float max)
        {
            double t = s_Rng.Next(0, 0x1000001) / (double)0x1000000;
            return (float)(min + (max - min) * t);
        }

        internal static void ResetState()
        {
            s_Rng = new System.Random(DefaultSeed);
        }
    }
}
