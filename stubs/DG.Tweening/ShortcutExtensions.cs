// Stand-in for the tweening library's shortcut extensions (not the library): the DO* calls src/ makes on engine types.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Exact at both ends, unlike a + (b - a) * f.
        internal static float Lerp(float a, float b, float f)
        {
            return a * (1f - f) + b * f;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.position.y, f =>
            {
                Vector3 p = target.position;
                p.y = Lerp(start, endValue, f);
                target.position = p;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.localPosition.x, f =>
            {
                Vector3 p = target.localPosition;
                p.x = Lerp(start, endValue, f);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return new Tweener(target, duration, () => start = target.localScale, f => target.localScale = Lerp(start, end, f));
        }

        /// <summary>
        /// World rotation to the given euler angles, each axis the short way round.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                start = target.rotation.eulerAngles;
                change = new Vector3(ShortAngle(endValue.x - start.x), ShortAngle(endValue.y - start.y), ShortAngle(endValue.z - start.z));
            }, f => target.rotation = Quaternion.Euler(start + change * f));
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// randomness is ignored in this stub, where each axis gets its own independent random
        /// offset; in DOTween it sets how random the shake's direction is, from 0 to 180.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = ShakePoints(strength, duration, vibrato, fadeOut);
            return new Tweener(target, duration, () => start = target.localScale, f => target.localScale = start + ShakeOffset(points, f));
        }

        /// <summary>
        /// As in DOShakeScale, randomness is ignored in this stub, unlike DOTween, where it
        /// controls how random the shake's direction is.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            Vector3[] points = ShakePoints(strength, duration, vibrato, fadeOut);
            return new Tweener(target, duration, () => start = target.localRotation,
                f => target.localRotation = f >= 1f ? start : start * Quaternion.Euler(ShakeOffset(points, f)));
        }

        /// <summary>
        /// vibrato shakes a second: random offsets up to strength on each axis, shrinking to zero
        /// with fadeOut; the path starts and ends at no offset.
        /// </summary>
        private static Vector3[] ShakePoints(float strength, float duration, int vibrato, bool fadeOut)
        {
            int count = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            Vector3[] points = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float size = fadeOut ? strength * (1f - (float)i / count) : strength;
                points[i] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * size;
            }
            return points;
        }

        private static Vector3 ShakeOffset(Vector3[] points, float f)
        {
            if (f >= 1f)
            {
                return Vector3.zero;
            }
            float at = Mathf.Max(0f, f) * (points.Length - 1);
            int i = (int)at;
            return Lerp(points[i], points[i + 1], at - i);
        }

        /// <summary>
        /// snapping is ignored in this stub, so the position always moves smoothly; in DOTween,
        /// true snaps the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = Vector2.zero;
            return new Tweener(target, duration, () => start = target.anchoredPosition,
                f => target.anchoredPosition = new Vector2(Lerp(start.x, endValue.x, f), Lerp(start.y, endValue.y, f)));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.orthographicSize, f => target.orthographicSize = Lerp(start, endValue, f));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.alpha, f => target.alpha = Lerp(start, endValue, f));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, f =>
            {
                Color c = target.color;
                c.a = Lerp(start, endValue, f);
                target.color = c;
            });
        }
    }
}
