/*
 * Shows a captured texture in a UI panel and animates it in and out with DOTween. Awake puts the
 * panel in its hidden state (transparent, inactive, minimum scale) so a show starts from there;
 * ShowScreenshot assigns the texture, activates the object and asks jumpInJumpOut to show.
 * ShowRoutine and HideRoutine run the enabled blend, scale, shake and rotation tweens side by side
 * for one duration, then raise their finish events, and a positive displayTime makes ShowRoutine
 * chain into HideRoutine by itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using TMPro;

public class ScreenshotDisplayer : MonoBehaviour
{
	public bool showOnEnabled = true;
	public float showDuration = 0.5f;
	public float hideDuration = 0.5f;

	public bool activateDeactivate = true; 

	[Header("Blend")]
	public bool blendActive = true;
	public Ease showBlendEase = Ease.InOutQuad;
	public Ease hideBlendEase = Ease.InOutQuad;

	[Header("Scale")]
	public bool scaleActive = true;
	public Ease showScaleEase = Ease.InOutQuad;
	public Ease hideScaleEase = Ease.InOutQuad; 
	public RangeFloat scaleMinMax = new RangeFloat(0, 1, false);

	[Header("Shake")]
	public bool shakeActive = true;
	public Ease showShakeEase = Ease.InOutQuad;
	public Ease hideShakeEase = Ease.InOutQuad;

	[Header("Rotation")]
	public bool rotationActive = true;
	public Vector3 rotationAxis = Vector3.up;
	public Ease showRotationEase = Ease.InOutQuad;
	public Ease hideRotationEase = Ease.InOutQuad;
	public RangeFloat showMinMaxRotation = new RangeFloat(-15, 15, false);
	public RangeFloat hideMinMaxRotation = new RangeFloat(-15, 15, false);

	public RawImage screeshot;

	public CanvasGroup canvasGroup;

	public TextMeshProUGUI captionText;
	public TextMeshProUGUI scoreText;
	public TextMeshProUGUI underlineText;

	public JumpInJumpOut jumpInJumpOut;

	public bool hideBeforeShow;
	public float displayTime;

	public UnityEngine.Events.UnityEvent onShowFinished;
	public UnityEngine.Events.UnityEvent onHideFinished;

	Coroutine mCoroutine;

	/// <summary>
	/// Each reset matches the value the show tweens animate away from; with a flag off, that
	/// property keeps its authored value.
	/// </summary>
	void Awake()
	{
		if (blendActive)
		{
			canvasGroup.alpha = 0;
		}
		if (activateDeactivate)
		{
			gameObject.SetActive(false);
		}
		if (scaleActive)
		{
			transform.localScale = scaleMinMax.min.FillVector3();
		}		
	}

	public void SetSettings(string caption = "", string score="", string underlineText="")
	{
		captionText.text = caption;
		scoreText.text = score;
		this.underlineText.text = underlineText;
	}

	public void ShowScreenshot(Texture image)
	{
		screeshot.texture = image;
		gameObject.SetActive(true);
		jumpInJumpOut.Show();
	}



	public void Hide()
	{
		// activeInHierarchy is false when this object or any parent is inactive, and then nothing
		// is hidden.
		if(!gameObject.activeInHierarchy)
		{
			return;
		}
		jumpInJumpOut.Hide();
	}

	public IEnumerator ShowRoutine()
	{
		if (shakeActive)
		{
			transform.DOShakeScale(showDuration, 1f, 10, 90, true).SetEase(showShakeEase);
		}
		if (scaleActive)
		{
			transform.DOScale(scaleMinMax.max, showDuration).SetEase(showScaleEase);
		}
		if (blendActive)
		{
			canvasGroup.DOFade(1, showDuration).SetEase(showBlendEase);
		}
		if (rotationActive)
		{
			// The axis is turned into the object's current orientation and scaled by a random
			// angle, and the result is used as target Euler angles: with identity rotation, axis
			// up and a draw of 10 this gives (0, 10, 0).
			Vector3 euler = transform.rotation * rotationAxis * showMinMaxRotation.Random();
			transform.DORotate(euler, showDuration).SetEase(showRotationEase);
		}
		
		// The tweens run on their own; this wait only lines the finish event up with their shared
		// duration.
		yield return new WaitForSeconds(showDuration);
		onShowFinished.Invoke();
		// The nested HideRoutine runs inside this coroutine, so the panel hides itself after
		// displayTime; zero or less leaves it shown.
		if (displayTime > 0)
		{
			yield return new WaitForSeconds(displayTime);
			yield return HideRoutine();
		}
	}

	public IEnumerator HideRoutine()
	{
		if (shakeActive)
		{
			transform.DOShakeScale(hideDuration, 1f, 10, 90, true).SetEase(hideShakeEase);
		}
		if (scaleActive)
		{
			transform.DOScale(scaleMinMax.min, hideDuration).SetEase(hideScaleEase);
		}
		if (blendActive)
		{
			canvasGroup.DOFade(0, hideDuration).SetEase(hideBlendEase);
		}
		if (rotationActive)
		{
			Vector3 euler = transform.rotation * rotationAxis * hideMinMaxRotation.Random();
			transform.DORotate(euler, hideDuration).SetEase(hideRotationEase);
		}
		yield return new WaitForSeconds(hideDuration);
		// Deactivation comes before onHideFinished, so listeners already see the object inactive.
		if (activateDeactivate)
		{
			gameObject.SetActive(false);
		}
		onHideFinished.Invoke();
	}

}
