/*
 * Slides UI RectTransforms across a canvas, either as a DOTween tween or by placing them a given
 * fraction of the way along a path. FlyIn or FlyOut wraps a moving rect and its canvas in a
 * RectData. A direction method then builds a start/end pair from the canvas size and the rect's
 * current anchored position. Move either tweens to the end or interpolates directly. Fly-in paths
 * run from one canvas width or height away to zero, and fly-out paths run the opposite way.
 */
using DG.Tweening;
using UnityEngine;

public static class AnimationExtension2D
{
    /// <summary>
    /// Holds a start and end anchored position and converts between a linear progress fraction and
    /// a point on that segment.
    /// </summary>
    public struct StartEnd2D
    {
        public Vector2 start;
        public Vector2 end;

        public StartEnd2D(Vector2 start, Vector2 end)
        {
            this.start = start;
            this.end = end;
        }

        /// <summary>
        /// Interpolates each axis linearly with no clamping: start (0,0), end (100,50) and percent
        /// 0.5 give (50,25), and values outside 0..1 extrapolate past the ends.
        /// </summary>
        public Vector2 ValueFromPercent(float percent)
        {
            return new Vector2(start.x + (end.x - start.x) * percent, start.y + (end.y - start.y) * percent);
        }

        /// <summary>
        /// Works on the passed range, not on this instance. Any component below the range start
        /// returns 0 and any above the end returns 1, so the range is expected to run in increasing
        /// coordinates. Otherwise x is used unless its start and end are equal, then y, and if both
        /// are equal the result is 1. Example: range (0,0)-(200,0) and value (50,0) gives 50/200 =
        /// 0.25.
        /// </summary>
        public float PercentFromValue(StartEnd2D range, Vector2 value)
        {
            if (value.x < range.start.x || value.y < range.start.y)
            {
                return 0;
            }
            if (value.x > range.end.x || value.y > range.end.y)
            {
                return 1;
            }

            float axisValue, valueStart, valueEnd;
            if (range.start.x <= value.x && range.end.x >= value.x && range.start.x != range.end.x)
            {
                axisValue = value.x;
                valueStart = range.start.x;
                valueEnd = range.end.x;
            }
            else if (range.start.y <= value.y && range.end.y >= value.y && range.start.y != range.end.y)
            {
                axisValue = value.y;
                valueStart = range.start.y;
                valueEnd = range.end.y;
            }
            else
            {
                return 1;
            }
            return (axisValue - valueStart) / (valueEnd - valueStart);
        }

        public override string ToString()
        {
            return "start: " + start + " end: " + end;
        }
    }

    /// <summary>
    /// Places the rect immediately at the interpolated point without tweening and returns that
    /// point, so a caller can drive the slide from its own progress value.
    /// </summary>
    public static Vector2 Move(RectData rectData, StartEnd2D positions, float percent)
    {
        Vector2 value = positions.ValueFromPercent(percent);
        rectData.movingRect.anchoredPosition = value;
        return value;
    }

    /// <summary>
    /// When beginFromStart is true, the rect snaps to the path start first, so the tween covers the
    /// full path; with false it tweens from wherever the rect currently is. The false argument
    /// turns off DOTween's snapping to whole values.
    /// </summary>
    public static Tweener Move(RectData rectData, float duration, Ease ease, StartEnd2D positions, bool beginFromStart = true)
    {
        if (beginFromStart)
        {
            rectData.movingRect.anchoredPosition = positions.start;
        }
        return rectData.movingRect.DOAnchorPos(positions.end, duration, false).SetEase(ease);
    }

    /// <summary>
    /// Only records the direction; nothing moves until a direction method such as Left or Top is
    /// called on the returned RectData.
    /// </summary>
    public static RectData FlyIn(this RectTransform thisRectTransform, RectTransform canvasRect)
    {
        return new RectData(thisRectTransform, canvasRect, true);
    }

    public static RectData FlyOut(this RectTransform thisRectTransform, RectTransform canvasRect)
    {
        return new RectData(thisRectTransform, canvasRect, false);
    }

    public static Tweener Left(this RectData rectData, float duration, Ease ease, bool beginFromStart = true)
    {
        return Move(rectData, duration, ease, rectData.LeftPositions(), beginFromStart);
    }

    public static Tweener Right(this RectData rectData, float duration, Ease ease, bool beginFromStart = true)
    {
        return Move(rectData, duration, ease, rectData.RightPositions(), beginFromStart);
    }

    public static Tweener Top(this RectData rectData, float duration, Ease ease, bool beginFromStart = true)
    {
        return Move(rectData, duration, ease, rectData.TopPositions(), beginFromStart);
    }

    public static Tweener Bottom(this RectData rectData, float duration, Ease ease, bool beginFromStart = true)
    {
        return Move(rectData, duration, ease, rectData.BottomPositions(), beginFromStart);
    }

    public static Vector2 Left(this RectData rectData, float percent)
    {
        return Move(rectData, rectData.LeftPositions(), percent);
    }

    public static Vector2 Right(this RectData rectData, float percent)
    {
        return Move(rectData, rectData.RightPositions(), percent);
    }

    public static Vector2 Top(this RectData rectData, float percent)
    {
        return Move(rectData, rectData.TopPositions(), percent);
    }

    public static Vector2 Bottom(this RectData rectData, float percent)
    {
        return Move(rectData, rectData.BottomPositions(), percent);
    }

    /// <summary>
    /// Left paths use the negative canvas width. With a canvas width of 1080, flying in goes from x
    /// -1080 to 0 and flying out goes from 0 to -1080, both built from the current anchored
    /// position via SetX.
    /// </summary>
    public static StartEnd2D LeftPositions(this RectData rectData)
    {
        float start;
        float end;
        if (rectData.flyIn)
        {
            start = -rectData.canvasRect.sizeDelta.x;
            end = 0;
        }
        else
        {
            start = 0;
            end = -rectData.canvasRect.sizeDelta.x;
        }
        return new StartEnd2D(rectData.movingRect.anchoredPosition.SetX(start), rectData.movingRect.anchoredPosition.SetX(end));
    }
    
    /// <summary>
    /// Mirror of LeftPositions on the positive x side.
    /// </summary>
    public static StartEnd2D RightPositions(this RectData rectData)
    {
        float start;
        float end;
        if (rectData.flyIn)
        {
            start = rectData.canvasRect.sizeDelta.x;
            end = 0;
        }
        else
        {
            start = 0;
            end = rectData.canvasRect.sizeDelta.x;
        }
        return new StartEnd2D(rectData.movingRect.anchoredPosition.SetX(start), rectData.movingRect.anchoredPosition.SetX(end));
    }
    
    /// <summary>
    /// Top paths use the positive canvas height on y. Paths are rebuilt from the current anchored
    /// position on every call, so they follow wherever the rect is now.
    /// </summary>
    public static StartEnd2D TopPositions(this RectData rectData)
    {
        float start;
        float end;
        if (rectData.flyIn)
        {
            start = rectData.canvasRect.sizeDelta.y;
            end = 0;
        }
        else
        {
            start = 0;
            end = rectData.canvasRect.sizeDelta.y;
        }
        return new StartEnd2D(rectData.movingRect.anchoredPosition.SetY(start), rectData.movingRect.anchoredPosition.SetY(end));
    }

    /// <summary>
    /// Mirror of TopPositions on the negative y side.
    /// </summary>
    public static StartEnd2D BottomPositions(this RectData rectData)
    {
        float start;
        float end;
        if (rectData.flyIn)
        {
            start = -rectData.canvasRect.sizeDelta.y;
            end = 0;
        }
        else
        {
            start = 0;
            end = -rectData.canvasRect.sizeDelta.y;
        }
        return new StartEnd2D(rectData.movingRect.anchoredPosition.SetY(start), rectData.movingRect.anchoredPosition.SetY(end));
    }
}
