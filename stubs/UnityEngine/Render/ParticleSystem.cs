// Stand-in for the Unity engine's ParticleSystem (not the engine): counts what it emits. Each particle lives
// its start lifetime; while playing, the emission rate and bursts emit over Time.time (worked out when the
// system is next used), and Emit adds particles at once. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;
            private bool mTwoConstants;

            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
                mTwoConstants = false;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
                mTwoConstants = true;
            }

            public float constant { get { return constantMax; } set { constantMin = constantMax = value; } }

            internal float Pick() { return mTwoConstants ? Random.Range(constantMin, constantMax) : constantMax; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color color)
            {
                colorMin = colorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }

            public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;

            public Burst(float time, MinMaxCurve count)
            {
                this.time = time;
                this.count = count;
            }
        }

        public struct MainModule
        {
            private ParticleSystem mSystem;

            internal MainModule(ParticleSystem system) { mSystem = system; }

            public float duration { get { return mSystem.mDuration; } set { mSystem.mDuration = Math.Max(0.05f, value); } }
            public bool loop { get { return mSystem.mLoop; } set { mSystem.mLoop = value; } }
            public MinMaxCurve startLifetime { get { return mSystem.mStartLifetime; } set { mSystem.mStartLifetime = value; } }
            public MinMaxGradient startColor { get { return mSystem.mStartColor; } set { mSystem.mStartColor = value; } }
        }

        public struct EmissionModule
        {
            private ParticleSystem mSystem;

            internal EmissionModule(ParticleSystem system) { mSystem = system; }

            public bool enabled { get { return mSystem.mEmissionEnabled; } set { mSystem.mEmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return mSystem.mRate; } set { mSystem.mRate = value; } }
            public int burstCount { get { return mSystem.mBursts.Count; } }

            public void SetBursts(Burst[] bursts)
            {
                mSystem.mBursts = new List<Burst>(bursts);
                mSystem.mFired = new bool[bursts.Length];
            }

            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, mSystem.mBursts.Count);
                mSystem.mBursts.CopyTo(0, bursts, 0, n);
                return n;
            }
        }

        public struct ShapeModule
        {
            private ParticleSystem mSystem;

            internal ShapeModule(ParticleSystem system) { mSystem = system; }

            public float radius { get { return mSystem.mRadius; } set { mSystem.mRadius = value; } }
        }

        private float mDuration = 5f;
        private bool mLoop = true;
        private MinMaxCurve mStartLifetime = 5f;
        private MinMaxGradient mStartColor = Color.white;
        private bool mEmissionEnabled = true;
        private MinMaxCurve mRate = 10f;
        private List<Burst> mBursts = new List<Burst>();
        private bool[] mFired = new bool[0];
        private float mRadius = 1f;

        private bool mPlaying;
        private bool mEmitting;
        private float mTime;
        private float mLastUpdate;
        private float mRateCarry;
        private List<float> mDeaths = new List<float>();

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying { get { Advance(); return mPlaying; } }
        public bool isEmitting { get { Advance(); return mEmitting; } }
        public bool isStopped { get { Advance(); return !mPlaying && mDeaths.Count == 0; } }
        public int particleCount { get { Advance(); return mDeaths.Count; } }
        public float time { get { Advance(); return mTime; } }

        public bool IsAlive()
        {
            Advance();
            return mPlaying || mDeaths.Count > 0;
        }

        public void Play()
        {
            Advance();
            if (!mPlaying)
            {
                mPlaying = mEmitting = true;
                mTime = 0f;
                mRateCarry = 0f;
                mFired = new bool[mBursts.Count];
            }
        }

        public void Stop()
        {
            Advance();
            mPlaying = mEmitting = false;
        }

        public void Clear()
        {
            Advance();
            mDeaths.Clear();
        }

        public void Emit(int count)
        {
            Advance();
            Spawn(count, Time.time);
        }

        private void Spawn(int count, float at)
        {
            for (int i = 0; i < count; i++)
            {
                mDeaths.Add(at + mStartLifetime.Pick());
            }
        }

        /// <summary>Emits what the rate and bursts gave since the last call, then drops the dead particles.</summary>
        private void Advance()
        {
            float now = Time.time;
            float left = now - mLastUpdate;
            mLastUpdate = now;
            while (mEmitting && left > 0f)
            {
                float step = Math.Min(left, mDuration - mTime);
                float start = now - left;
                for (int i = 0; i < mBursts.Count && i < mFired.Length; i++)
                {
                    if (!mFired[i] && mBursts[i].time >= mTime && mBursts[i].time < mTime + step)
                    {
                        mFired[i] = true;
                        Spawn((int)mBursts[i].count.Pick(), start + mBursts[i].time - mTime);
                    }
                }
                if (mEmissionEnabled)
                {
                    mRateCarry += mRate.constantMax * step;
                    int n = (int)mRateCarry;
                    mRateCarry -= n;
                    Spawn(n, start + step);
                }
                mTime += step;
                left -= step;
                if (mTime >= mDuration)
                {
                    if (mLoop)
                    {
                        mTime = 0f;
                        mFired = new bool[mBursts.Count];
                    }
                    else
                    {
                        mEmitting = false;
                    }
                }
            }
            mDeaths.RemoveAll(d => d <= now);
            if (mPlaying && !mEmitting && mDeaths.Count == 0)
            {
                mPlaying = false;
            }
        }
    }
}
