using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A click widens the moving brick through BrickManager.ExtendGameAction, then buys the power-up
/// through its Useable; when the action refuses, nothing is bought and the not-available text
/// shows. As with SlowDownPowerup, a drag begun after the last press suppresses the click.
/// </summary>
public class ExtendPowerup : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IPointerClickHandler
{
    public Useable useable;
    // A result at or above max is refused, so with 1.6 the brick grows back to the start width of
    // 1.4 at most.
    public RangeFloat sizeRange = new RangeFloat(0.5f, 1.6f);

    private bool mDragging;

    public void Extend()
    {
        if (useable.button != null && !useable.button.interactable)
        {
            return;
        }

        if (BrickManager.Instance.ExtendGameAction(useable, sizeRange))
        {
            useable.PurchaseCustomized(string.Empty, true);
            BrickManager.Instance.powerUpMenu.CheckForAchievements();
        }
        else
        {
            useable.ShowNotAvaliableText();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mDragging)
        {
            return;
        }
        Extend();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mDragging = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mDragging = false;
    }
}
