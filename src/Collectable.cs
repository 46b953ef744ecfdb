using UnityEngine;

/// <summary>
/// Something to pick up whose sprite fades with its distance from the view's centre, the other way
/// round from the guide lines: near it is opaque (blendRange.max), and the farther the distance
/// lies within fadeDistanceRange, the closer the alpha gets to blendRange.min.
/// </summary>
public class Collectable : MonoBehaviour
{
    [Header("Collectable")]
    public SpriteRenderer spriteRenderer;
    public RangeFloat fadeDistanceRange = new RangeFloat(3f, 10f);
    public RangeFloat blendRange = new RangeFloat(0.1f, 1f);

    public virtual void RefreshCollectableVisibility(float distance)
    {
        Color color = spriteRenderer.color;
        color.a = blendRange.ValueFromPercent(1f - fadeDistanceRange.PercentFromValue(distance));
        spriteRenderer.color = color;
    }
}
