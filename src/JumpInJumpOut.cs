/*
 * Animates a CanvasGroup panel in and out with optional DOTween shake, scale, fade and rotation
 * tweens, plus a sound and UnityEvents at the start and end of each transition. Show and Hide
 * start ShowRoutine or HideRoutine as the tracked coroutine in mCoroutine. Each routine switches
 * mState before it animates, so VisibilityState reports the target state while tweens still run.
 * Each routine kills the other's tweens before starting its own. After a show, a positive
 * displayTime makes the same coroutine wait and then run the hide itself.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class JumpInJumpOut : MonoBehaviour
{

    public enum State
    {
        Visible = 0,
        Invisible = 1
    }


    public CanvasGroup canvasGroup;
    public bool showOnEnabled = false;
    /// <summary>
    /// When Show is called on a panel that is already visible and this is set, the panel runs a
    /// full hide and then shows again; otherwise the call only reports completion.
    /// </summary>
    public bool hideBeforeShow = false;
    /// <summary>
    /// Seconds the panel stays up after the show animation before it hides itself; zero or less
    /// keeps it shown until Hide is called.
    /// </summary>
    public float displayTime = 1f;

    [Header("Sound")]
    public AudioClip showSound;
    public AudioClip hideSound;

    public UnityEvent onShowStarted;
    public UnityEvent onShowFinished;
    public UnityEvent onHideStarted;
    public UnityEvent onHideFinished;

    private State mState = State.Invisible;
    private Coroutine mCoroutine;

    private Tween shakeTween;
    private Tween scaleTween;
    private Tween blendTween;
    private Tween rotationTween;

    public float showDuration = 0.5f;
    public float hideDuration = 0.5f;

    [Header("Blend")]
    public bool blendActive = true;
    public Ease showBlendEase = Ease.InOutQuad;
    public Ease hideBlendEase = Ease.InOutQuad;

    [Header("Scale")]
    public bool scaleActive = true;
    public Ease showScaleEase = Ease.InOutQuad;
    public Ease hideScaleEase = Ease.InOutQuad;
    public RangeFloat scaleMinMax = new RangeFloat(0f, 1f);

    [Header("Shake")]
    public bool shakeActive = true;
    public Ease showShakeEase = Ease.InOutQuad;
    public Ease hideShakeEase = Ease.InOutQuad;

    [Header("Rotation")]
    public bool rotationActive = true;
    public Vector3 rotationAxis = Vector3.up;
    public Ease showRotationEase = Ease.InOutQuad;
    public Ease hideRotationEase = Ease.InOutQuad;
    public RangeFloat showMinMaxRotation = new RangeFloat(-15f, 15f);
    public RangeFloat hideMinMaxRotation = new RangeFloat(-15f, 15f);


    public State VisibilityState
    {
        get { return mState; }
    }


    private void Awake()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        // The panel starts transparent and lets clicks pass through, which matches the Invisible
        // state set below.
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;

        if (scaleActive) transform.localScale = scaleMinMax.min.FillVector3();

        if (gameObject.activeInHierarchy)
        {
            mState = State.Invisible;
        }
        else
        {
            mState = State.Visible;
        }
    }

    private void OnEnable()
    {
        if (showOnEnabled) Show();
    }

    public void Show()
    {
        Show(null);
    }

    public void Hide()
    {
        Hide(null);
    }

    public void Show(Action onFinished)
    {
        // A coroutine cannot start on an inactive object, so here the call does nothing and
        // onFinished is never invoked. A running hide is stopped, so it cannot blank this show.
        if (gameObject.activeInHierarchy)
        {
            // When the panel is already Visible, the earlier routine keeps running, including its
            // displayTime wait and automatic hide, and the new routine takes the already-visible
            // branch.
            if (mState == State.Invisible && mCoroutine != null) StopCoroutine(mCoroutine);
            mCoroutine = StartCoroutine(ShowRoutine(onFinished));
        }
    }

    public void Hide(Action onFinished)
    {
        // When the panel is already transparent and not being shown, onHideStarted and onFinished
        // run at once with no sound or tween. onHideFinished is not raised on this path.
        if (canvasGroup.alpha == 0 && mState == State.Invisible)
        {
            if(onHideStarted != null) onHideStarted.Invoke();
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }

        // A running show is stopped as well, so its displayTime wait cannot start a second hide
        // later.
        if (mCoroutine != null) StopCoroutine(mCoroutine);
        if (gameObject.activeInHierarchy)
        {
            mCoroutine = StartCoroutine(HideRoutine(onFinished));
        }
    }

    private void KillAllTweens()
    {
        if(shakeTween != null) shakeTween.Kill();
        if (scaleTween != null) scaleTween.Kill();
        if (blendTween != null) blendTween.Kill();
        if (rotationTween != null) rotationTween.Kill();
    }

    public IEnumerator ShowRoutine(Action onFinished = null)
    {
        if (mState == State.Invisible)
        {
            AudioPoolHelper.Play(showSound);
            onShowStarted.Invoke();

            KillAllTweens();
            mState = State.Visible;

            if (shakeActive)
                shakeTween = transform.DOShakeScale(showDuration).SetEase(showShakeEase);

            if (scaleActive)
                scaleTween = transform.DOScale(scaleMinMax.max, showDuration).SetEase(showScaleEase);

            if (blendActive)
            {
                blendTween =
                    canvasGroup.DOFade(1, showDuration).SetEase(showBlendEase);
                canvasGroup.blocksRaycasts = true;
            }
            else
            {
                canvasGroup.alpha = 1f;
                canvasGroup.blocksRaycasts = true;
            }

            if (rotationActive)
            {
                // The axis is turned by the current rotation and scaled by a random angle, which
                // gives Euler angles for DORotate; identity rotation, axis up and a draw of 10
                // give (0, 10, 0).
                var rotation = transform.rotation * rotationAxis * showMinMaxRotation.Random();
                rotationTween =
                    transform.DORotate(rotation, showDuration).SetEase(showRotationEase);
            }

            // This waits for the show length rather than for the tweens, so the callbacks fire on
            // schedule even when every tween is turned off.
            yield return new WaitForSeconds(showDuration);
            onShowFinished.Invoke();
            
            if (onFinished != null)
            {
                onFinished();
            }

            if (displayTime > 0f)
            {
                yield return new WaitForSeconds(displayTime);

                if (displayTime > 0f)
                {
                    // The hide runs inside this coroutine, so stopping mCoroutine, as Hide does,
                    // also cancels the pending automatic hide.
                    yield return HideRoutine();
                }
            }
        }
        else
        {
            if (hideBeforeShow)
            {
                // After this hide the state is Invisible, so the nested ShowRoutine takes the
                // first branch and plays a full show with the caller's callback.
                yield return HideRoutine();
                yield return ShowRoutine(onFinished);
            }
            else
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            }
        }
    }

    public IEnumerator HideRoutine(Action onFinished = null)
    {
        if (mState == State.Visible)
        {
            AudioPoolHelper.Play(hideSound);
            if (onHideStarted != null) onHideStarted.Invoke();

            KillAllTweens();
            // The state is set before the fade, so a Show during the hide finds Invisible, stops
            // this coroutine and plays a full show.
            mState = State.Invisible;

            if (shakeActive)
                shakeTween = transform.DOShakeScale(hideDuration).SetEase(hideShakeEase);

            if (scaleActive)
                scaleTween = transform.DOScale(scaleMinMax.min, hideDuration).SetEase(hideScaleEase);

            if (blendActive)
                blendTween =
                    canvasGroup.DOFade(0, hideDuration).SetEase(hideBlendEase);

            if (rotationActive)
            {
                var rotation = transform.rotation * rotationAxis * hideMinMaxRotation.Random();
                rotationTween =
                    transform.DORotate(rotation, hideDuration).SetEase(hideRotationEase);
            }

            yield return new WaitForSeconds(hideDuration);

            // These final values are forced even when blending is off and no fade ran, so a
            // finished hide leaves the panel transparent and ignoring raycasts.
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;

            if (onFinished != null)
            {
                onFinished();
            }
            onHideFinished.Invoke();
        }
        else
        {
            // The panel is already hidden, so listeners and the callback still hear about the
            // request, but no sound plays and onHideFinished is not raised.
            if(onHideStarted != null) onHideStarted.Invoke();
            if (onFinished != null)
            {
                onFinished();
            }
        }
    }
}
