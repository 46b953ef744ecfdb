using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Background effects behind the tower (the effects live under BrickManager's effect rotator and
/// zoom target). Every effectInterval seconds one of them fades in to effectIntensity with the
/// chance visibilityPropability, and the others fade out; BrickManager sets both values from the
/// height reached.
/// </summary>
public class BackgroundEffects : MonoBehaviour
{
    public float visibilityPropability;
    public float effectIntensity;
    public CanvasGroup[] effects;
    public float effectInterval = 5f;
    public float fadeDuration = 1f;

    private Coroutine mEffectLoopCoroutine;

    public void StartEffectLoop()
    {
        StopEffectLoop();
        mEffectLoopCoroutine = StartCoroutine(EffectLoopRoutine());
    }

    /// <summary>
    /// Ends the loop and fades every effect out.
    /// </summary>
    public void DimOut()
    {
        StopEffectLoop();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].DOFade(0f, fadeDuration);
        }
    }

    /// <summary>
    /// Ends the loop and hides every effect at once.
    /// </summary>
    public void End()
    {
        StopEffectLoop();
        for (int i = 0; i < effects.Length; i++)
        {
            DOTween.Kill(effects[i]);
            effects[i].alpha = 0f;
        }
    }

    private void StopEffectLoop()
    {
        // StopCoroutine(null) does nothing, so this is safe before the first loop.
        StopCoroutine(mEffectLoopCoroutine);
        mEffectLoopCoroutine = null;
    }

    private IEnumerator EffectLoopRoutine()
    {
        while (true)
        {
            CanvasGroup shown = visibilityPropability >= Random.Range(0f, 1f) ? effects.Random() : null;
            for (int i = 0; i < effects.Length; i++)
            {
                DOTween.Kill(effects[i]);
                effects[i].DOFade(effects[i] == shown ? effectIntensity : 0f, fadeDuration);
            }
            yield return new WaitForSeconds(effectInterval);
        }
    }
}
