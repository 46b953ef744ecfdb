// Stand-in for the tweening library's DOTween entry class (not the library): generic tweens and kill by target.
using System;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(null, duration, () => start = getter(), f => setter(ShortcutExtensions.Lerp(start, endValue, f)));
        }

        /// <summary>
        /// Kills the running tweens whose target is the given object; returns how many.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            return TweenRunner.Instance.KillTarget(targetOrId);
        }
    }
}
