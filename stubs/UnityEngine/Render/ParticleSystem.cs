// Stand-in for the Unity engine's ParticleSystem (not the engine): its modules hold their values; Emit draws
// nothing.

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMax;

            public MinMaxCurve(float constant)
            {
                constantMax = constant;
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            private ParticleSystem mSystem;

            internal MainModule(ParticleSystem system) { mSystem = system; }

            public MinMaxCurve startLifetime { get { return mSystem.mStartLifetime; } set { mSystem.mStartLifetime = value; } }
            public MinMaxGradient startColor { get { return mSystem.mStartColor; } set { mSystem.mStartColor = value; } }
        }

        public struct ShapeModule
        {
            private ParticleSystem mSystem;

            internal ShapeModule(ParticleSystem system) { mSystem = system; }

            public float radius { get { return mSystem.mRadius; } set { mSystem.mRadius = value; } }
        }

        private MinMaxCurve mStartLifetime = 5f;
        private MinMaxGradient mStartColor = Color.white;
        private float mRadius = 1f;

        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Emit spawns count particles at once using
        /// the main and shape module settings.
        /// </summary>
        public void Emit(int count)
        {
        }
    }
}
