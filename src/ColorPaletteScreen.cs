/*
 * Manages the palette selection screen as a scene-wide single instance. Awake indexes child
 * palettes by their Useable ID, Initialize picks the starting palette from an ID saved in
 * PlayerPrefs, and purchases are written back there. The screen also reports unlock progress to an
 * achievement, answers price queries over the palettes, and shows or hides itself by fading an
 * overlay around the jump animation. Awake must run before Initialize and InitializeColorPalettes,
 * because both read the useables array it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CloudOnce;
using CloudOnce.Internal;
using DG.Tweening;
using SoftMasking;

public class ColorPaletteScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without any check, so the last screen to wake becomes the instance.
    /// </summary>
    static ColorPaletteScreen kInstance;

    public JumpInJumpOut jumpOutJumpIn;
    public GameObject colorPaletteChildPrefab;
    public GameObject scalingObject;
    public RectTransform canvasRectTransform;
    public CanvasGroup buttonOverlayCanvasGroup;
    public CanvasGroup visibilityCanvasGroup;
    public float blendingDuration = 0.5f;
    public Ease blendingEase = Ease.InOutCubic;

    RectTransform mRectTransform;
    SoftMask[] mSoftMasks;
    /// <summary>
    /// Keyed by Useable ID. Only children with both a Useable and a ColorPalette are added, and a
    /// repeated ID makes Dictionary.Add throw during Awake.
    /// </summary>
    Dictionary<string, ColorPalette> colorPaletteByID = new Dictionary<string, ColorPalette>();
    Useable[] useables;
    ColorPalette mCurrentColorPalette;
    ColorPalette mDefaultColorPalette;
    ColorPalette mStartColorPalette;

    /// <summary>
    /// Remains int.MaxValue until Start runs, and also when there are no useables.
    /// </summary>
    int mMinPriceAvaliable = int.MaxValue;

    public static ColorPaletteScreen Instance { get { return kInstance; } }
    public ColorPalette Current { get { return mCurrentColorPalette; } }
    public ColorPalette StartColorPalette { get { return mStartColorPalette; } }
    public int MinPrice { get { return mMinPriceAvaliable; } }

    public void Awake ()
    {
        kInstance = this;
        mRectTransform = GetComponent<RectTransform>();
        // The screen starts invisible; Show sets the alpha back to 1.
        visibilityCanvasGroup.alpha = 0;

        useables = GetComponentsInChildren<Useable>();
        for (int i = 0; i < useables.Length; i++)
        {
            ColorPalette colorPalette = useables[i].GetComponent<ColorPalette>();
            if (colorPalette != null)
            {
                colorPaletteByID.Add(useables[i].ID, colorPalette);
            }
        }
    }
	
    public void InitializeColorPalettes()
    {
        for (int i = 0; i < useables.Length; i++)
        {
            // Every Useable child is expected to carry a ColorPalette here, because the result is
            // used without a null check.
            useables[i].GetComponent<ColorPalette>().Initialize();
        }
    }

    public bool IsDefaultColorPalette()
    {
        return mDefaultColorPalette == mCurrentColorPalette;
    }

    /// <summary>
    /// The first Useable child is both the default palette and the fallback start palette. A saved
    /// ID replaces it only if the ID is known and that palette is unlocked, so a saved ID for a
    /// locked palette leaves the first child as current.
    /// </summary>
    public void Initialize()
    {
        string startColorPaletteID = PlayerPrefs.GetString("startColorPaletteID", string.Empty);
        mStartColorPalette = useables[0].GetComponent<ColorPalette>();
        mDefaultColorPalette = mStartColorPalette;
        if (startColorPaletteID != string.Empty && colorPaletteByID.ContainsKey(startColorPaletteID))
        {
            ColorPalette colorPalette = colorPaletteByID[startColorPaletteID];
            if (colorPalette.GetComponent<Useable>().Unlocked)
            {
                mStartColorPalette = colorPalette;
            }
        }
        mCurrentColorPalette = mStartColorPalette;
    }

    public void SaveCurrentColorPalette(ColorPalette colorPalette)
    {
        mCurrentColorPalette = colorPalette;

        Useable useable = colorPalette.GetComponent<Useable>();
        if (useable != null)
        {
            // Initialize reads this ID on the next launch, and PlayerPrefs.Save writes it to disk
            // right away.
            PlayerPrefs.SetString("startColorPaletteID", useable.ID);
        }
        PlayerPrefs.Save();
    }
	
    void Start ()
    {
        for (var i = 0; i < useables.Length; i++)
        {
            // Takes the lowest start price over all palettes, locked or not; GetMinLockedPrice
            // limits this to locked ones.
            if (mMinPriceAvaliable > useables[i].startPrice)
            {
                mMinPriceAvaliable = useables[i].startPrice;
            }
        }
	}
	
    public void CheckIfAllUnlocked()
    {
        int unlockedCount = 0;
        for (var i = 0; i < useables.Length; i++)
        {
            if (useables[i].Unlocked)
            {
                ++unlockedCount;
            }
        }
        // Reports the unlocked count against the total as achievement progress, and passes the
        // callback's result to the achievement button along with the configured coin reward.
        AchievementHelper.Increment(Achievements.AllColorsUnlocked, unlockedCount, useables.Length, (result) =>
            {
                BrickManager.Instance.achievementButton.AchievementUnlocked(result, string.Empty, BrickManager.Instance.achievementCoinReward);
            });
    }

    /// <summary>
    /// Counts down from the total, so 5 palettes with 2 unlocked return 3.
    /// </summary>
    public int NotUnlockedCount()
    {
        int count = useables.Length;
        for (var i = 0; i < useables.Length; i++)
        {
            if (useables[i].Unlocked)
            {
                --count;
            }
        }
        return count;
    }

    public int GetMinLockedPrice()
    {
        // Returns int.MaxValue when every palette is unlocked.
        int minLockedPrice = int.MaxValue;
        for (var i = 0; i < useables.Length; i++)
        {
            if (minLockedPrice > useables[i].startPrice && !useables[i].Unlocked)
            {
                minLockedPrice = useables[i].startPrice;
            }
        }
        return minLockedPrice;
    }

    /// <summary>
    /// Collects the soft masks, waits one frame, then enables all of them.
    /// </summary>
    IEnumerator ActivateSoftMask ()
    {
        mSoftMasks = GetComponentsInChildren<SoftMask>();
        yield return null;
        for (var i = 0; i < mSoftMasks.Length; i++)
        {
            mSoftMasks[i].enabled = true;
        }
    }

    public void Show()
    {
        AudioPoolHelper.Play(BrickManager.Instance.clickSound);
        // Registers Hide with MenuExit so the menu exit action can close this screen; Hide
        // unregisters it again.
        MenuExit.Instance.RegisterMenuAction(Hide);
        visibilityCanvasGroup.alpha = 1;
        jumpOutJumpIn.Show(() => {});
        // The overlay fades out while the screen jumps in.
        buttonOverlayCanvasGroup.DOFade(0, blendingDuration).SetEase(blendingEase);
    }

    /// <summary>
    /// Disables every soft mask except the first, waits one frame, then starts the hide animation.
    /// </summary>
    IEnumerator HideRoutine()
    {
        mSoftMasks = GetComponentsInChildren<SoftMask>();
        for (var i = 1; i < mSoftMasks.Length; i++)
        {
            mSoftMasks[i].enabled = false;
        }
        yield return null;
        jumpOutJumpIn.Hide();    
    }

    public void Hide()
    {
        MenuExit.Instance.UnregisterMenuAction(Hide);
        // The overlay fades back in only after the jump-out finishes, and the screen turns
        // invisible only once that fade completes.
        jumpOutJumpIn.Hide(() => {
            buttonOverlayCanvasGroup.DOFade(1, blendingDuration).SetEase(blendingEase).OnComplete(() => visibilityCanvasGroup.alpha = 0);
        });
    }
}
