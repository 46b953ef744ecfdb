using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A click turns the tower into ground bricks through BrickManager.Compress, then buys the
/// power-up through its Useable; when the action refuses, nothing is bought and the not-available
/// text shows. As with SlowDownPowerup, a drag begun after the last press suppresses the click.
/// </summary>
public class CompressPowerup : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IPointerClickHandler
{
    public Useable useable;

    private bool mDragging;

    public void Compress()
    {
        if (useable.button != null && !useable.button.interactable)
        {
            return;
        }

        string replacementText;
        if (BrickManager.Instance.Compress(useable, out replacementText))
        {
            useable.PurchaseCustomized(replacementText, true);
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
        Compress();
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
