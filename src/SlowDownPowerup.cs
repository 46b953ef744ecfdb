/*
 * Activates the slow-down power-up when its control is clicked, unless a drag began after the
 * pointer went down; a non-interactable button blocks it, a refused slow-down shows the
 * not-available text, and success charges the Useable and checks achievements.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SlowDownPowerup : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IPointerClickHandler
{
	public Useable useable;

	bool mDragging;

	public void SlowDown()
	{
		if(useable.button != null)
		{
			if (!useable.button.interactable)
			{
				return;
			}
		}
		if(!BrickManager.Instance.SlowDown(useable))
		{
			useable.ShowNotAvaliableText();
			return;
		}
		useable.PurchaseCustomized(string.Empty, true);

		BrickManager.Instance.powerUpMenu.CheckForAchievements();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(mDragging)
		{
			return;
		}
		SlowDown();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{		
		mDragging = true;
	}

	public void OnPointerDown(PointerEventData data)
	{
		mDragging = false;
	}
}
