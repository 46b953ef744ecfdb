using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cell a ColorPalette creates under itself: its buy button, price tag and colour strip. Once
/// the palette is unlocked the shadow takes the palette's first colour.
/// </summary>
public class ColorCell : MonoBehaviour
{
    public Button buyButton;
    public TextMeshProUGUI priceText;
    public ColorTransition colorTransition;
    public CanvasGroup priceCanvasGroup;
    public Image shadowImage;

    public void SetShadowColor(Color[] colors)
    {
        shadowImage.color = colors[0];
    }
}
