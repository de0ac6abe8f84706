// Stand-in for Unity's Random.
namespace UnityEngine
{
    // One shared generator, deterministic for a given seed.
    public static class Random
    {
        private static readonly object gate = new object();
        private static int currentSeed = System.Environment.TickCount;
        private static System.Random generator = new System.Random(currentSeed);

        public static int seed
        {
            get { lock (gate) return currentSeed; }
            set
            {
                lock (gate)
                {
                    currentSeed = value;
                    generator = new System.Random(value);
                }
            }
        }

        // 0..1, both ends included.
        public static float value
        {
            get { lock (gate) return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
        }

        // min..max, both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // min..max-1; min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
                return minInclusive;
            lock (gate) return generator.Next(minInclusive, maxExclusive);
        }

        // A point inside or on a sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }
    }
}
