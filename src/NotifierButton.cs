/*
 * Shows a notification panel through JumpInJumpOut, makes it blink between minVisibility and full
 * alpha while shown, and hides it when its button is clicked. PlayerPrefs keeps the state under
 * saveName: Show writes 1 and Hide writes 0. Awake restores the saved state unless showOnce is
 * set. With showOnce, the inspector value decides, and any saved key blocks every later Show.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(JumpInJumpOut))]
public class NotifierButton : MonoBehaviour
{
    public JumpInJumpOut jumpInJumpOut;

    public Button button;
    public bool showOnce = false;
    public bool visible = false;

    public float blinkingFadeInDuration = 1f;
    public float blinkingFadeOutDuration = 1f;
    public Ease fadeInEase = Ease.InExpo;
    public Ease fadeOutEase = Ease.InExpo;

    private Coroutine mCoroutine;
    private Tweener mTween;

    public float minVisibility = 0.7f;
    public string saveName = "notificationDefault";
    private bool mAlreadyShowed = false;

    public bool Showing
    {
        get { return mAlreadyShowed; }
    }

    private void Awake()
    {
        button.onClick.AddListener(Hide);

        if (jumpInJumpOut == null)
        {
            jumpInJumpOut = GetComponent<JumpInJumpOut>();
        }

        if (PlayerPrefs.HasKey(saveName))
        {
            if (!showOnce)
            {
                // The saved flag replaces the inspector value only when the button may show more
                // than once; a missing key keeps the inspector value.
                visible = PlayerPrefs.GetInt(saveName, visible ? 1 : 0) == 1;
            }
        }

        if (visible)
        {
            // This show passes no callback, so a button restored as visible does not blink until
            // Show or CustomShowed starts blinking.
            jumpInJumpOut.Show();
        }
        else
        {
            jumpInJumpOut.Hide();
            mAlreadyShowed = true;
            
        }
    }

    public void CustomShowed()
    {
        // Blinking does not restart while a blink coroutine is held or a fade is playing, and only
        // Hide and CustomStartHiding clear mCoroutine.
        if (mCoroutine != null || mTween != null && mTween.IsPlaying())
            return;
        
        StartBlinking();
    }

    private bool CancelShow()
    {
        // With showOnce and an existing key, Show is cancelled, so a saved showOnce button never
        // shows again. Otherwise the button is saved as shown.
        if (PlayerPrefs.HasKey(saveName))
        {
            if (showOnce)
            {
                return true;
            }

            PlayerPrefs.SetInt(saveName, 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt(saveName, 1);
            PlayerPrefs.Save();
        }

        return false;
    }

    public void CustomStartHiding()
    {
        if (mCoroutine != null) StopCoroutine(mCoroutine);
        mCoroutine = null;
        if (mTween != null) mTween.Kill();
    }

    public void Show()
    {
        if (CancelShow()) return;

        visible = true;
        // StartBlinking is the show's completion callback, so blinking begins when the show
        // animation ends, or at once if the panel is already visible and hideBeforeShow is off.
        jumpInJumpOut.Show(StartBlinking);
    }

    public void Hide()
    {
        if (mCoroutine != null) StopCoroutine(mCoroutine);
        mCoroutine = null;
        if (mTween != null) mTween.Kill();

        visible = false;
        jumpInJumpOut.Hide();

        PlayerPrefs.SetInt(saveName, visible ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void StartBlinking()
    {
        // A second Show restarts the blinking instead of starting a second loop.
        if (mCoroutine != null) StopCoroutine(mCoroutine);
        mCoroutine = StartCoroutine(BlinkingRoutine());
    }

    private IEnumerator BlinkingRoutine()
    {
        // Fades down to minVisibility, back up to 1, then repeats until the coroutine is stopped.
        while (true)
        {
            mTween = jumpInJumpOut.canvasGroup.DOFade(minVisibility, blinkingFadeOutDuration).SetEase(fadeOutEase);
            yield return mTween.WaitForCompletion();
            mTween = jumpInJumpOut.canvasGroup.DOFade(1f, blinkingFadeInDuration).SetEase(fadeInEase);

            yield return mTween.WaitForCompletion();
        }
    }
}
