/*
 * Sets up one purchasable color palette entry. Initialize spawns its cell UI, hands the cell's
 * button and price text to the sibling Useable, wires the purchase and unlock callbacks, and fills
 * the cell's preview gradient. Buying the palette applies its colors to the bricks and stores it
 * as current; unlocking hides the price tag.
 */
using UnityEngine;
using CloudOnce;

public class ColorPalette : MonoBehaviour
{
    Useable mUseable;
    ColorCell mColorCell;

    public Color[] colors;
    [Header("ColorPalette")]
    public int stepsBetweenColors = 4;

    public Useable Useable { get { return mUseable; } }

    public void Initialize ()
    {
        // The cell is instantiated from the screen's shared prefab and must exist before
        // GetComponentInChildren below can find its ColorCell.
        GameObject childObj = Instantiate(BrickManager.Instance.colorPaletteScreen.colorPaletteChildPrefab);
        childObj.transform.SetParent(transform);
        childObj.transform.localPosition = Vector3.zero;
        childObj.transform.localScale = Vector3.one;
        childObj.SetActive(true);

        mColorCell = GetComponentInChildren<ColorCell>();
        mUseable = GetComponent<Useable>();
        mUseable.button = mColorCell.buyButton;
        mUseable.priceText = mColorCell.priceText;
        mUseable.onPurchased.AddListener(Purchased);
        mUseable.onUnlocked.AddListener(HidePriceTag);

        // The button, price text and listeners are all assigned before Useable.Initialize, so they
        // are in place for anything it triggers.
        mUseable.Initialize();

        mColorCell.colorTransition.Create(colors, stepsBetweenColors);
    }

    public void HidePriceTag()
    {
        // Each unlock recounts the unlocked palettes to report achievement progress.
        ColorPaletteScreen.Instance.CheckIfAllUnlocked();

        mColorCell.priceCanvasGroup.alpha = 0;
        mColorCell.SetShadowColor(colors);
        mUseable.SetPurchaseable(true);


    }

    void Purchased()
    {
        BrickManager.Instance.SetBrickColors(colors, stepsBetweenColors);
        ColorPaletteScreen.Instance.SaveCurrentColorPalette(this);
    }
}
