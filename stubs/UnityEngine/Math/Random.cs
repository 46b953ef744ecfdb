// Stand-in for the Unity engine's Random (not the engine): System.Random behind Unity's calls.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random kRandom = new System.Random();

        /// <summary>Min inclusive, max exclusive (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max > min ? kRandom.Next(min, max) : min;
        }

        /// <summary>Min and max both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value { get { return (float)(kRandom.Next(0, 16777217) / 16777216.0); } }
    }
}
