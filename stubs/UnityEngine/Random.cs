// Stand-in for UnityEngine.Random, with a fixed seed so that runs repeat; seed re-seeds it.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random random;
        private static int currentSeed = 1;

        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; random = null; }
        }

        private static System.Random Generator
        {
            get { return random ?? (random = new System.Random(currentSeed)); }
        }

        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : Generator.Next(min, max);
        }
    }
}
