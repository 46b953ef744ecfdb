// Stand-in for the tweening library's Tween and Tweener (not the library): a value animated over time on the frame loop.
using System;
using DG.Tweening.Core.Easing;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Object mTarget;
        internal float mDuration;
        internal float mElapsed;
        internal Ease mEase = Ease.OutQuad;
        internal bool mActive = true;
        internal bool mStarted;
        internal Action mStartup;
        internal Action<float> mApply;
        internal TweenCallback mOnUpdate;
        internal TweenCallback mOnComplete;

        internal bool TargetGone
        {
            get { return (object)mTarget != null && mTarget == null; }
        }

        /// <summary>
        /// One frame: start values are read at the first step, then the eased fraction is applied.
        /// </summary>
        internal void Step(float dt)
        {
            if (!mStarted)
            {
                mStarted = true;
                mStartup();
            }
            mElapsed += dt;
            if (mElapsed >= mDuration)
            {
                Finish();
                return;
            }
            mApply(EaseManager.Evaluate(mEase, mElapsed, mDuration));
            if (mOnUpdate != null)
            {
                mOnUpdate();
            }
        }

        /// <summary>
        /// Jumps to the end value, sends OnUpdate and OnComplete, and ends the tween.
        /// </summary>
        internal void Finish()
        {
            if (TargetGone)
            {
                mActive = false;
                return;
            }
            if (!mStarted)
            {
                mStarted = true;
                mStartup();
            }
            mApply(1f);
            if (mOnUpdate != null)
            {
                mOnUpdate();
            }
            mActive = false;
            if (mOnComplete != null)
            {
                mOnComplete();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Action startup, Action<float> apply)
        {
            mTarget = target;
            mDuration = duration;
            mStartup = startup;
            mApply = apply;
            TweenRunner.Instance.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }
    }

    /// <summary>
    /// Control calls. As in the library they are extension methods, so a null tween is ignored.
    /// </summary>
    public static class TweenExtensions
    {
        // src/ never asks a killed tween to complete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.mActive = false;
            }
        }

        public static void Complete(this Tween t)
        {
            if (t != null && t.mActive)
            {
                t.Finish();
            }
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.mActive;
        }

        public static UnityEngine.CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return t == null ? null : new TweenWait(t);
        }

        private sealed class TweenWait : UnityEngine.CustomYieldInstruction
        {
            private readonly Tween mTween;

            public TweenWait(Tween tween)
            {
                mTween = tween;
            }

            public override bool keepWaiting
            {
                get { return mTween.mActive; }
            }
        }
    }
}
