// Stand-in for the tweening library's Ease enum and EaseManager (not the library): the eases src/ uses, with their maths.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        OutCubic,
        InOutCubic,
        InExpo
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>
        /// Eased fraction (0..1) of time over duration. An ease without its own case is OutQuad.
        /// </summary>
        public static float Evaluate(Ease easeType, float time, float duration)
        {
            float t = time / duration;
            switch (easeType)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * t * t;
                    }
                    t -= 1f;
                    return -0.5f * (t * (t - 2f) - 1f);
                case Ease.OutCubic:
                    t -= 1f;
                    return t * t * t + 1f;
                case Ease.InOutCubic:
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InExpo:
                    return time == 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0));
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
