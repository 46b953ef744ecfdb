using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The coin counter that coins fly into. It starts the colour tutorial once the coins reach
/// BrickManager.minCoinsBeforeColorTutorial and no other tutorial runs. It shows the count, and
/// once a frame after the count changed it refreshes the useables and shows the palette notifier
/// when the cheapest locked palette becomes affordable.
/// </summary>
public class CoinAttractor : MonoBehaviour
{
    private static CoinAttractor kInstance;

    public TextMeshProUGUI coinText;

    private int mCoins;
    // The count the last refresh saw; -1 until the first frame.
    private int mShownCoins = -1;

    public static CoinAttractor Instance
    {
        get { return kInstance; }
    }

    public int Coins
    {
        get { return mCoins; }
    }

    private void Awake()
    {
        kInstance = this;
    }

    public void AddCoins(int count)
    {
        mCoins += count;
    }

    /// <summary>
    /// Spends price coins and calls onPaid. With too few coins nothing is spent and it returns
    /// false.
    /// </summary>
    public bool UseScoins(int price, Action onPaid)
    {
        if (mCoins < price)
        {
            return false;
        }

        mCoins -= price;
        if (onPaid != null)
        {
            onPaid();
        }
        return true;
    }

    /// <summary>
    /// Runs after Update, so a buyer has already raised its price when the buttons are refreshed.
    /// </summary>
    private void LateUpdate()
    {
        // Checked every frame, so a tutorial running when the coins arrive only delays this one.
        BrickManager brickManager = BrickManager.Instance;
        if (!brickManager.ColorTutorialDone && !brickManager.IsInsideTutorial && mCoins >= brickManager.minCoinsBeforeColorTutorial)
        {
            brickManager.StartChangeColorTutorial();
        }

        if (mCoins == mShownCoins)
        {
            return;
        }

        int lastCoins = mShownCoins;
        mShownCoins = mCoins;
        coinText.SetText(mCoins.ToString());

        brickManager.RefreshUseables();

        // Not on the first frame: the coins loaded at the start do not become affordable, so a
        // notifier hidden in an earlier launch stays hidden.
        int minLockedPrice = ColorPaletteScreen.Instance.GetMinLockedPrice();
        if (lastCoins >= 0 && lastCoins < minLockedPrice && mCoins >= minLockedPrice)
        {
            brickManager.colorPaletteNotifier.Show();
        }
    }
}
