using System;

/// <summary>
/// A float range. Random rolls a value between min and max; ValueFromPercent and PercentFromValue
/// map between a value and its position in the range (0 at min, 1 at max).
/// </summary>
[Serializable]
public struct RangeFloat
{
    public float min;
    public float max;
    public bool wholeNumbers;

    public RangeFloat(float min, float max)
    {
        this.min = min;
        this.max = max;
        wholeNumbers = false;
    }

    /// <summary>
    /// With wholeNumbers set, Random() rolls whole steps from min, as Random(1f) does.
    /// </summary>
    public RangeFloat(float min, float max, bool wholeNumbers)
    {
        this.min = min;
        this.max = max;
        this.wholeNumbers = wholeNumbers;
    }

    public float Random()
    {
        return Random(wholeNumbers ? 1f : 0f);
    }

    /// <summary>
    /// A step above 0 rounds the roll to whole steps from min, never past max: a pitch in
    /// 0.75..1.25 with a step of 0.1 is one of 0.75, 0.85, ..., 1.25. A step of 0 keeps any value.
    /// </summary>
    public float Random(float step)
    {
        float value = UnityEngine.Random.Range(min, max);
        if (step > 0f)
        {
            value = Math.Min(min + MathF.Round((value - min) / step) * step, max);
        }
        return value;
    }

    /// <summary>
    /// 0 gives min, 1 gives max, 0.5 the middle; other percents go on along the same line.
    /// </summary>
    public float ValueFromPercent(float percent)
    {
        return min + (max - min) * percent;
    }

    /// <summary>
    /// The value's position in the range, clamped to 0..1: 52.5 within 5..100 gives 0.5.
    /// An empty range gives 0.
    /// </summary>
    public float PercentFromValue(float value)
    {
        if (max == min)
        {
            return 0f;
        }
        return Math.Clamp((value - min) / (max - min), 0f, 1f);
    }
}
