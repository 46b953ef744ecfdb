using System;

/// <summary>
/// A whole-number range; both ends can be rolled.
/// </summary>
[Serializable]
public struct RangeInt
{
    public int min;
    public int max;

    public RangeInt(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// A roll from min to max, both included: 30..150 can give 30, 80 or 150.
    /// </summary>
    public int Random()
    {
        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// 0 gives min, 1 gives max, rounded to the nearest whole number: 0.5 within 50..500 gives 275.
    /// </summary>
    public int ValueFromPercent(float percent)
    {
        return (int)MathF.Round(min + (max - min) * percent);
    }
}
