// Stand-in for the Unity engine's Random (not the engine): System.Random behind Unity's calls; InitState reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random kRandom = new System.Random();

        public static void InitState(int seed)
        {
            kRandom = new System.Random(seed);
        }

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

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f, radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 p;
                do
                {
                    p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (p.sqrMagnitude > 1f);
                return p;
            }
        }

        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            return Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax));
        }

        public static Color ColorHSV()
        {
            return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f);
        }
    }
}
