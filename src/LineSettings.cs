/*
 * Controls a line's CanvasGroup alpha. Show and Hide fade it between the two ends of blendRange,
 * or it is set directly from a distance. The class also stores a score and a broken flag for other
 * code to read.
 */
using DG.Tweening;
using UnityEngine;

public class LineSettings : MonoBehaviour
{
    [Header("Line Settings")]
    public CanvasGroup canvasGroup;
    public RangeFloat fadeDistanceRange = new RangeFloat(0f, 3f);
    public RangeFloat blendRange = new RangeFloat(0.1f, 1f);
    public float fadeInOutDuration = 1f;

    private bool mBrokeLine;
    private float mScore;

    public float Score
    {
        get { return mScore; }
    }

    public virtual void SetScore(float score)
    {
        mScore = score;
    }

    public bool BrokeLine
    {
        get { return mBrokeLine; }
    }

    public void SetLineBroken()
    {
        mBrokeLine = true;
    }

    public void BrokeLineReset()
    {
        mBrokeLine = false;
    }

    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            // A freshly activated line starts at the low alpha, so the fade below rises from it
            // rather than from a leftover value.
            canvasGroup.alpha = blendRange.min;
        }
        if (canvasGroup != null)
        {
            canvasGroup.DOFade(blendRange.max, fadeInOutDuration);
        }
    }

    public void Hide()
    {
        if (canvasGroup != null)
        {
            canvasGroup.DOFade(blendRange.min, fadeInOutDuration);
        }
    }

    public void RefreshLineVisibility(float distance = 0f)
    {
        // The distance is placed within fadeDistanceRange as a percent, and the alpha is taken at
        // that same percent within blendRange.
        var percent = fadeDistanceRange.PercentFromValue(distance);
        canvasGroup.alpha = blendRange.ValueFromPercent(percent);
    }
}
