/*
 * Drives the Game scene as a player would and checks the shop, rewards, daily coins, ads and back
 * key. It reads JumpInJumpOut states, printed store and ad lines, coin counts and CloudVariables.
 * Restarting with Program.Start on the same folder keeps saved prefs and cloud variables, so a
 * test can check what persists across launches. Static state such as
 * CodelessIAPStoreListener.PayNextPurchase and CloudVariables is shared between tests; the
 * assembly attribute in TestHost keeps them from running in parallel.
 */
using System;
using CloudOnce;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The shop, its rewards, the daily coins, the ads and the back key.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Reads the named object's JumpInJumpOut state. The object must be active for GameObject.Find
    /// to reach it.
    /// </summary>
    private static JumpInJumpOut.State Jumper(string name)
    {
        return GameObject.Find(name).GetComponent<JumpInJumpOut>().VisibilityState;
    }

    // A launch on the data folder, returning what it printed.
    private static string Launch(string path)
    {
        // Restarts the Game scene on an existing folder, so earlier saves carry over.
        return TestHost.Capture(() => Program.Start(path, "Game"));
    }

    private static int Coins
    {
        get { return CoinAttractor.Instance.Coins; }
    }

    [Fact]
    public void ShopOpensWithPricesInTurnAndClosesByItsButton()
    {
        TestHost.Start();
        // The shop's items appear one after another. After 0.7 s the panel and the first row are
        // visible, but ShopInstallApp is not yet.
        TestHost.Run("wait 3", "click ShopButton", "wait 0.7");

        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("ShopPanel"));
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("ShopCoins100"));
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("ShopInstallApp"));

        // One and a half seconds more brings in the last item. "screen" prints the visible texts.
        string screen = TestHost.Run("wait 1.5", "screen");

        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("ShopInstallApp"));
        Assert.Contains("text ShopCoins100Price: 0.99 USD", screen);
        Assert.Contains("text ShopCoins500Coins: +500", screen);

        TestHost.Run("click ShopCloseButton", "wait 1");
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("ShopPanel"));
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("ShopCoins100"));
    }

    [Fact]
    public void StorePurchasesAnswerUnpaidAndGiveNothing()
    {
        TestHost.Start();
        // Without PayNextPurchase, the store declines each purchase and prints why.
        string output = TestHost.Run("wait 3", "click ShopButton", "wait 2",
            "click ShopCoins100", "click ShopAdFree", "click ShopDailyPackage");

        Assert.Contains("Store: purchase of coins100 failed: PaymentDeclined", output);
        Assert.Contains("Store: purchase of adfree failed: PaymentDeclined", output);
        Assert.Contains("Store: purchase of dailypackage failed: PaymentDeclined", output);
        // A declined purchase grants nothing: no coins, no flags, the ad block button stays and no
        // X2 offer appears.
        Assert.Equal(0, Coins);
        Assert.False(CloudVariables.AdFreeVersion);
        Assert.False(CloudVariables.DailyCoinPackage);
        Assert.True(GameObject.Find("AdBlockButton") != null);
        Assert.True(GameObject.Find("DailyPackageX2Offer") == null);
    }

    [Fact]
    public void PaidPurchasesGiveWhatTheySell()
    {
        TestHost.Start();
        TestHost.Run("wait 3", "click ShopButton", "wait 2");

        // PayNextPurchase is set again before each paid click below.
        CodelessIAPStoreListener.PayNextPurchase = true;
        string output = TestHost.Run("click ShopCoins100");
        Assert.Contains("Store: purchased coins100", output);
        // Coins arrive over time: 80 right after the purchase and all 100 within 4 s.
        Assert.Equal(80, Coins);
        TestHost.Run("wait 4");
        Assert.Equal(100, Coins);

        CodelessIAPStoreListener.PayNextPurchase = true;
        output = TestHost.Run("click ShopAdFree", "wait 1");
        // Going ad-free hides the banner and removes AdBlockButton, while ShopButton stays.
        Assert.Contains("Ad: banner YOUR_ADMOB_BANNER_UNIT_ID hidden", output);
        Assert.True(CloudVariables.AdFreeVersion);
        Assert.True(GameObject.Find("AdBlockButton") == null);
        Assert.True(GameObject.Find("ShopButton") != null);

        CodelessIAPStoreListener.PayNextPurchase = true;
        // The daily package adds its check mark and makes both the X2 offer and the daily present
        // visible.
        TestHost.Run("click ShopDailyPackage", "wait 2");
        Assert.True(CloudVariables.DailyCoinPackage);
        Assert.True(GameObject.Find("ShopDailyPackageCheck") != null);
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("ShopDailyPackageX2"));
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("DailyPackage"));

        CodelessIAPStoreListener.PayNextPurchase = true;
        TestHost.Run("click ShopDailyPackageX2", "wait 1");
        Assert.True(CloudVariables.DailyCoinPackageX2);
        Assert.True(GameObject.Find("ShopDailyPackageX2Check") != null);
    }

    [Fact]
    public void RewardsOpenTheirAddressGiveCoinsOnceAndStayRedeemed()
    {
        // The folder is kept for the restart below.
        string path = TestHost.Start();
        string output = TestHost.Run("wait 3", "click ShopButton", "wait 2",
            "click ShopFollow", "click ShopRate", "click ShopInstallApp", "wait 3");

        // Each reward opens its address and pays coins; the three together make 200.
        Assert.Contains("OpenURL: https://example.org/follow", output);
        Assert.Contains("OpenURL: https://example.org/rate", output);
        Assert.Contains("OpenURL: " + OtherApps.Instance.Current.link, output);
        Assert.Equal(200, Coins);

        // A second tap on any reward pays nothing more.
        TestHost.Run("click ShopFollow", "click ShopRate", "click ShopInstallApp", "wait 2");
        Assert.Equal(200, Coins);

        // On restart, the reward coin labels stay gone while the purchase labels remain.
        Program.Start(path, "Game");
        string screen = TestHost.Run("wait 3", "click ShopButton", "wait 2", "screen");
        Assert.DoesNotContain("ShopFollowCoins", screen);
        Assert.DoesNotContain("ShopRateCoins", screen);
        Assert.DoesNotContain("ShopInstallAppCoins", screen);
        Assert.Contains("ShopCoins100Coins: +100", screen);
    }

    [Fact]
    public void DailyCoinsShowOncePerDayWithAVideoOfferForTwiceAsMuch()
    {
        string path = TestHost.Start();
        // Owning the package, with the last collection a day back and saved before the restart,
        // makes the daily coins due.
        CloudVariables.DailyCoinPackage = true;
        CloudVariables.LastReceivedCoinsDate = DateTime.Now.AddDays(-1).Ticks;
        Cloud.Storage.Save();

        Program.Start(path, "Game");
        TestHost.Run("wait 2");
        AchievementButton present = BrickManager.Instance.dailyPackageAchievementButton;
        AchievementButton video = BrickManager.Instance.dailyPackageRewardedVideoAchievementButton;
        int value = present.PresentValue;

        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("DailyPackage"));
        // The daily value lies between 30 and 150, and the video offer shows twice that.
        Assert.InRange(value, 30, 150);
        Assert.Equal(2 * value, video.PresentValue);
        Assert.Equal(value.ToString(), present.valueDisplay.text);

        // Watching the video pays the doubled value; the 10 s wait covers the ad and the coins
        // arriving.
        string output = TestHost.Run("click DailyVideoPresent", "wait 10");
        Assert.Contains("Ad: rewarded video", output);
        Assert.Equal(2 * value, Coins);

        // Coins were collected the same day, so the present stays hidden on the next start.
        Program.Start(path, "Game");
        TestHost.Run("wait 2");
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("DailyPackage"));
    }

    [Fact]
    public void DailyCoinsNeedThePackageAndTheX2PackageDoublesThem()
    {
        string path = TestHost.Start();
        CloudVariables.DailyCoinPackageX2 = true;
        CloudVariables.LastReceivedCoinsDate = DateTime.Now.AddDays(-1).Ticks;
        Cloud.Storage.Save();
        Program.Start(path, "Game");
        TestHost.Run("wait 2");
        // The X2 package alone does not make the daily coins due.
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("DailyPackage"));

        CloudVariables.DailyCoinPackage = true;
        Cloud.Storage.Save();
        Program.Start(path, "Game");
        TestHost.Run("wait 2");
        int value = BrickManager.Instance.dailyPackageAchievementButton.PresentValue;
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("DailyPackage"));
        // With X2 the value is doubled, giving 60 to 300 and always even. The video offer doubles
        // it again.
        Assert.InRange(value, 60, 300);
        Assert.Equal(0, value % 2);
        Assert.Equal(2 * value, BrickManager.Instance.dailyPackageRewardedVideoAchievementButton.PresentValue);
    }

    [Fact]
    public void BannerNeedsEnoughSavedPlayTimeAndTheAdFreeVersionSkipsAllAds()
    {
        string path = TestHost.NewDataPath();
        // A fresh folder has no saved play time, so no banner shows.
        Assert.DoesNotContain("Ad: banner", Launch(path));

        // Saved play time past minTimeBeforeAds turns the banner on at the next launch.
        PlayerPrefs.SetFloat("gameTime", Game.Instance.minTimeBeforeAds + 1f);
        PlayerPrefs.Save();
        Assert.Contains("Ad: banner YOUR_ADMOB_BANNER_UNIT_ID shown", Launch(path));

        // The ad-free flag skips the banner and, after a lost run, the interstitial.
        CloudVariables.AdFreeVersion = true;
        Cloud.Storage.Save();
        string output = Launch(path);
        Assert.DoesNotContain("shown", output);
        Assert.True(GameObject.Find("AdBlockButton") == null);

        output = TestHost.Run("wait 1.2", "click GameButton", "wait 3");
        Assert.Contains("GameLost", output);
        Assert.DoesNotContain("Ad: interstitial", output);
    }

    // Loses a run with a golden present due, checks the ad break and the interstitial, then taps
    // the present and checks that its video pays.
    private static void LoseARunAndTapTheGoldenPresent()
    {
        // A golden present comes on every lost run at any height, and no coins spawn, so only the
        // present changes the coin count.
        BrickManager.Instance.goldenPresentPropability = 1f;
        BrickManager.Instance.goldenPresentMinHeight = 0f;
        BrickManager.Instance.coinProbability = 0f;
        // One brick stacked, then a tap while the next one still flies in far off the tower.
        string output = TestHost.Run("wait 3", "click GameButton", "wait 1.2", "click GameButton", "wait 0.5");

        // The ad break shows first and gives way to the interstitial within 2 s.
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("AdBreak"));
        output += TestHost.Run("wait 2");
        Assert.Contains("Ad: interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID", output);
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("AdBreak"));

        int value = BrickManager.Instance.goldenPresentAchievementButton.PresentValue;
        int coins = Coins;
        Assert.True(value > 0);
        output = TestHost.Run("click GoldenPresent", "wait 3");
        Assert.Contains("Ad: rewarded video", output);
        // The video pays exactly the present's value, and the present is removed afterwards.
        Assert.Equal(coins + value, Coins);
        Assert.True(GameObject.Find("GoldenPresent") == null);
    }

    [Fact]
    public void LostRunShowsTheAdBreakAndTheGoldenPresentPaysThroughTheVideo()
    {
        TestHost.Start();
        LoseARunAndTapTheGoldenPresent();

        // A shown interstitial is used up: the next lost run shows a new one.
        Assert.Contains("Ad: interstitial", TestHost.Run("wait 3", "click GameButton", "wait 1.2", "click GameButton", "wait 3"));
    }

    [Fact]
    public void AdsNotLoadedOnStartLoadWhenNeeded()
    {
        TestHost.Start();
        // A variant of the Game scene that loads neither ad on start, so both must load when first
        // needed. The same helper must still pass.
        EngineHost.RegisterScene("GameLoadingAdsLater", () =>
        {
            GameScene.Build();
            GameObject ads = GameObject.Find("Ads");
            ads.GetComponent<GoogleAds>().loadInInterstitialOnStart = false;
            ads.GetComponent<GoolgeRewardedVideo>().loadRewardedVideoOnStart = false;
            ads.GetComponent<GoolgeRewardedVideo>().controlButton = true;
        });
        Program.Run("scene GameLoadingAdsLater");
        LoseARunAndTapTheGoldenPresent();
    }

    [Fact]
    public void BackKeyClosesTheLastOpenedMenuThenQuits()
    {
        TestHost.Start();
        // With the shop and then the palette open, Escape closes only the palette, the one opened
        // last.
        TestHost.Run("wait 3", "click ShopButton", "wait 2", "click PaletteButton", "wait 2", "key Escape", "wait 1.5");

        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("PalettePanel"));
        Assert.Equal(JumpInJumpOut.State.Visible, Jumper("ShopPanel"));

        TestHost.Run("key Escape", "wait 1.5");
        Assert.Equal(JumpInJumpOut.State.Invisible, Jumper("ShopPanel"));
        // Closing a menu with the back key does not quit.
        Assert.False(EngineHost.QuitRequested);

        // A menu closed by its own button leaves nothing for the back key to close.
        TestHost.Run("click ShopButton", "wait 2", "click ShopCloseButton", "wait 1.5", "key Escape");
        Assert.True(EngineHost.QuitRequested);
    }
}
