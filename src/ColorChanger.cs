/*
 * Keeps fading a UI graphic to random colors. Each fade gets a new random duration, and the loop
 * waits that long before starting the next one. It starts on enable when startOnEnable is set, or
 * on demand through StartColorChange.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ColorChanger : MonoBehaviour
{
	public MaskableGraphic graphics;
	public RangeFloat colorChangeDurationRange = new RangeFloat(1.0f, 1.0f);
	public bool useStrongColor = true;
	public bool startOnEnable = true;

	void Awake ()
	{
		if (graphics == null)
		{
			graphics = GetComponent<MaskableGraphic>();
		}
	}
	
	void OnEnable()
	{
		if (graphics == null)
		{
			return;
		}
		if (startOnEnable)
		{
			StartCoroutine(ColorChangeLoop());
		}
	}
	
	public void StartColorChange()
	{
		if (graphics == null)
		{
			return;
		}
		StartCoroutine(ColorChangeLoop());
	}
	
	IEnumerator ColorChangeLoop ()
	{
		while (true)
		{
			// The same duration is used for both the cross-fade and the wait, so each fade
			// finishes just as the next one begins.
			float duration = colorChangeDurationRange.Random(0);
			graphics.CrossFadeColor(useStrongColor ? CommonFunction.RandomStrongColor() : CommonFunction.RandomColor(), duration, true, true, true);
			yield return new WaitForSeconds(duration);
		}
	}
}
