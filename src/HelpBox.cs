using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// The tutorials' highlight: it sits on a target and pulses its scale between the bounds of
/// scaleRange. Given an event, the show routines wait until it fires.
/// </summary>
public class HelpBox : MonoBehaviour
{
    public RangeFloat scaleRange = new RangeFloat(1f, 1.5f);
    public float pulseDuration = 0.5f;
    public float hideDuration = 0.25f;
    public TextMeshProUGUI text;
    public GameObject overlay;

    private Coroutine mPulseCoroutine;

    /// <summary>
    /// Highlights target after showDelay. With an inputEvent it waits for the event, calls
    /// onInput, and unless keepAfterInput hides after hideDelay.
    /// </summary>
    public IEnumerator ShowSelectionWaitForInput(GameObject target, bool keepAfterInput, float hideDelay, Action onInput, UnityEvent inputEvent, float showDelay)
    {
        if (showDelay > 0f)
        {
            yield return new WaitForSeconds(showDelay);
        }
        Show(target);
        yield return WaitForInput(!keepAfterInput, hideDelay, onInput, inputEvent);
    }

    /// <summary>
    /// Highlights target, with the texts when showText and the overlay behind it when showOverlay.
    /// With an inputEvent it waits for the event, calls onInput, and when hideAfterInput hides
    /// after hideDelay. Without one it returns at once and the box stays.
    /// </summary>
    public IEnumerator ShowHelpBoxRoutine(GameObject target, string title, string message, string buttonText, bool hideAfterInput, bool showText, bool showOverlay, float hideDelay, Action onInput, UnityEvent inputEvent)
    {
        if (text != null)
        {
            text.gameObject.SetActive(showText);
            text.SetText(title + "\n" + message + "\n" + buttonText);
        }
        if (overlay != null)
        {
            overlay.SetActive(showOverlay);
        }
        Show(target);
        yield return WaitForInput(hideAfterInput, hideDelay, onInput, inputEvent);
    }

    public IEnumerator HideHelpBoxRoutine()
    {
        if (!gameObject.activeSelf)
        {
            yield break;
        }
        StopPulse();
        yield return transform.DOScale(0f, hideDuration).WaitForCompletion();
        gameObject.SetActive(false);
    }

    public void HideHelpBox()
    {
        StopPulse();
        gameObject.SetActive(false);
    }

    private void Show(GameObject target)
    {
        StopPulse();
        gameObject.SetActive(true);
        transform.position = target.transform.position;
        transform.localScale = Vector3.zero;
        mPulseCoroutine = StartCoroutine(PulseRoutine());
    }

    private IEnumerator WaitForInput(bool hideAfterInput, float hideDelay, Action onInput, UnityEvent inputEvent)
    {
        if (inputEvent == null)
        {
            yield break;
        }

        bool fired = false;
        UnityAction listener = () => fired = true;
        inputEvent.AddListener(listener);
        while (!fired)
        {
            yield return null;
        }
        inputEvent.RemoveListener(listener);

        if (onInput != null)
        {
            onInput();
        }
        if (hideAfterInput)
        {
            if (hideDelay > 0f)
            {
                yield return new WaitForSeconds(hideDelay);
            }
            yield return HideHelpBoxRoutine();
        }
    }

    private IEnumerator PulseRoutine()
    {
        while (true)
        {
            yield return transform.DOScale(scaleRange.max, pulseDuration).WaitForCompletion();
            yield return transform.DOScale(scaleRange.min, pulseDuration).WaitForCompletion();
        }
    }

    private void StopPulse()
    {
        if (mPulseCoroutine != null)
        {
            StopCoroutine(mPulseCoroutine);
            mPulseCoroutine = null;
        }
        DOTween.Kill(transform);
    }
}
