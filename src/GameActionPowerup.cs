using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A click acts through BrickManager (extend, save state or compress), then buys the power-up
/// through its Useable; when the action refuses, nothing is bought and the not-available text
/// shows. As with SlowDownPowerup, a drag begun after the last press suppresses the click.
/// </summary>
public class GameActionPowerup : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IPointerClickHandler
{
    public enum GameAction
    {
        Extend,
        SaveState,
        Compress
    }

    public GameAction action;
    public Useable useable;
    // Extend only. A result at or above max is refused, so with 1.6 the brick grows back to the
    // start width of 1.4 at most.
    public RangeFloat sizeRange = new RangeFloat(0.5f, 1.6f);

    private bool mDragging;

    public void Use()
    {
        if (useable.button != null && !useable.button.interactable)
        {
            return;
        }

        string replacementText = string.Empty;
        bool done;
        switch (action)
        {
            case GameAction.Extend:
                done = BrickManager.Instance.ExtendGameAction(useable, sizeRange);
                break;
            case GameAction.SaveState:
                done = BrickManager.Instance.SaveStateGameAction(useable, out replacementText);
                break;
            default:
                done = BrickManager.Instance.Compress(useable, out replacementText);
                break;
        }

        if (done)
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
        Use();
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
