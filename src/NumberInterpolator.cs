/*
 * Animates a number in a TextMeshPro label from currentValue to a new value with a DOTween tween.
 * On each update it rewrites the text as prefix, optional sign, shortened number and suffix.
 * InterpolateTo replaces any running interpolation. A routine that runs to its end sets the exact
 * target and raises onInterpolationFinished.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class NumberInterpolator : MonoBehaviour
{
    public float currentValue;

    public string prefix = string.Empty;
    public int cutAfter = 2;
    public string suffix = string.Empty;

    public bool plusMinusDetection = true;
    public string plus = "+ ";
    public string minus = "- ";

    public float interpolationTime = 1f;
    public Ease interpolationEase = Ease.Linear;
    public float instantShowDifference;

    public TextMeshProUGUI targetTextMeshPro;
    public UnityEvent onInterpolationRefresh;
    public UnityEvent onInterpolationFinished;

    private Tween tween;
    private Coroutine routine;

    public void InterpolateTo(float newValue)
    {
        // The running interpolation stops, so it cannot finish with its old target.
        if (routine != null) StopCoroutine(routine);
        routine = StartCoroutine(InterpolateToRoutine(newValue));
    }

    public IEnumerator InterpolateToRoutine(float newValue)
    {
        if (tween != null && tween.IsPlaying())
        {
            tween.Kill();
        }

        var isPlus = true;

        // The sign shows the direction of the change, not the sign of the value, so going from 10
        // to 7 writes the minus text before a positive 7; an unchanged value counts as plus.
        if (plusMinusDetection && newValue < currentValue)
        {
            isPlus = false;
        }

        // Changes no larger than instantShowDifference skip the animation and jump straight to the
        // final text; with the default of 0, only an unchanged value skips it.
        if (Mathf.Abs(newValue - currentValue) > instantShowDifference)
        {
            tween =
                DOTween.To(
                        () => { return currentValue; },
                        x => currentValue = x, newValue, interpolationTime)
                    .SetEase(interpolationEase)
                    .OnUpdate(() =>
                    {
                        SetText(isPlus);

                        onInterpolationRefresh.Invoke();
                    });

            yield return tween.WaitForCompletion();
        }

        // The exact target is set even when no tween ran.
        currentValue = newValue;

        SetText(isPlus);
        onInterpolationFinished.Invoke();
    }

    private void SetText(bool isPlus)
    {
        var fullText = string.Empty;
        var mainString = string.Empty;

        if (plusMinusDetection)
        {
            if (isPlus)
                mainString = plus + GetCutOffValueString();
            else
                mainString = minus + GetCutOffValueString();
        }
        else
        {
            mainString = GetCutOffValueString();
        }

        if (prefix != string.Empty)
        {
            fullText += prefix;
        }

        fullText += mainString;

        if (suffix != string.Empty)
        {
            fullText += suffix;
        }

        targetTextMeshPro.text = fullText;
    }

    private string GetCutOffValueString()
    {
        return currentValue.CutAfter(cutAfter).ToString();
    }
}
