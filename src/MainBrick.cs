/*
 * Breaks a brick apart once. Dissolve starts a single coroutine that lets the brick fall under a
 * Rigidbody2D, shakes it and fades its sprite over BrickManager.Instance.resizeDuration, then
 * destroys the GameObject.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class MainBrick : MonoBehaviour
{
    public Ease dissolveEase = Ease.OutCubic;
    public float dissolveGravityScale = 0.5f;

    private Coroutine mDissolveCoroutine;
    private SpriteRenderer mSpriteRenderer;

    public SpriteRenderer SpriteRenderer
    {
        get { return mSpriteRenderer; }
    }

    /// <summary>
    /// Overrides must call this base method, or SpriteRenderer stays null and the fade in
    /// DissolveRoutine fails.
    /// </summary>
    public virtual void Awake()
    {
        mSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Dissolve()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a call
        // on a brick that was already removed does nothing.
        if (this == null)
        {
            return;
        }

        // This handle is never cleared, so later calls during the dissolve are ignored.
        if (mDissolveCoroutine == null)
        {
            mDissolveCoroutine = StartCoroutine(DissolveRoutine());
        }
    }

    private IEnumerator DissolveRoutine()
    {
        var rigidBody = GetComponent<Rigidbody2D>();

        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody2D>();
        }

        rigidBody.gravityScale = dissolveGravityScale;

        transform.DOShakeRotation(BrickManager.Instance.resizeDuration, 2f, 1, 90f, true).SetEase(dissolveEase);
        transform.DOShakeScale(BrickManager.Instance.resizeDuration).SetEase(dissolveEase);

        yield return
            mSpriteRenderer.DOFade(0f, BrickManager.Instance.resizeDuration)
                .SetEase(dissolveEase)
                .OnComplete(() =>
                {
                    // The object may be destroyed elsewhere before the fade ends.
                    if (this != null)
                        Destroy(gameObject);
                })
                .WaitForCompletion();
    }
}
