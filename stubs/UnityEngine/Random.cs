// Stand-in of the Unity engine: seeded random numbers, written from Unity's documented behaviour.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>
        /// A maximum below the minimum gives the minimum in this stub, where Unity swaps the two
        /// bounds.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);

        public static float Range(float min, float max) => min + (max - min) * value;

        // Both 0 and 1 can be returned.
        public static float value => rng.Next(0x1000001) / (float)0x1000000;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
