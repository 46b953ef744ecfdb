/*
 * Checks what carries over between launches, and the services around a run: the welcome line, the
 * colour tutorial and palettes, achievements and presents, leaderboard lines, sharing, screenshots
 * and saves. Restart quits, then starts the program again on the same data path, so a test can
 * compare state before and after. Files under that path, such as PlayerPrefs.json, cloud.txt and
 * the Screenshots folder, are read or edited directly. MissFirstDrop ends a run after one tap, and
 * StartWithPowerUpTutorialDone saves a pref before restarting so that the power-up tutorial does
 * not take the first coins.
 */
using System.IO;
using System.Linq;
using CloudOnce;
using TMPro;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    // The brick sweeps out to +-4.5 once it has flown in; a tap at the far end misses the brick
    // below, so the first drop ends the run at a height of one.
    private static string MissFirstDrop()
    {
        BrickManager.Instance.movingDistance = 9f;
        // The wait of 4 lets the brick fly in and reach the end of its sweep before the tap, and
        // the wait of 3 gives the loss time to print.
        return TestHost.Run("wait 4", "click GameButton", "wait 3");
    }

    private static string Restart(string path)
    {
        // Quit comes first so that the session's saves are written before the next start reads
        // them.
        Application.Quit();
        Program.Start(path, "Game");
        return path;
    }

    private static string StartWithPowerUpTutorialDone()
    {
        string path = TestHost.Start();
        PlayerPrefs.SetInt("powerUpMenuMoveTutorialDone", 1);
        PlayerPrefs.Save();
        return Restart(path);
    }

    private static ColorPalette Palette(int n)
    {
        // A name that Find does not return makes GetComponent throw.
        return GameObject.Find("Palette" + n).GetComponent<ColorPalette>();
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void ALaterStartShowsTheWelcomeLine()
    {
        string path = TestHost.Start();
        MissFirstDrop();
        // GameTime above zero after a played run is what the next launch reads.
        Assert.True(Game.Instance.GameTime > 0f);

        Restart(path);
        TestHost.Run("wait 1.5");

        // This passes if the shown text is found in welcomeText.
        Assert.Contains(Text("MessageText"), BrickManager.Instance.welcomeText);
    }

    [Fact]
    public void FirstCoinsRunTheColourTutorialAndABoughtPaletteColoursTheBricks()
    {
        TestHost.Start();
        BrickManager bm = BrickManager.Instance;
        NotifierButton notifier = bm.colorPaletteNotifier;
        ColorPalette palette = Palette(2);
        // The moving brick comes to rest over the tower, so a tap that is taken places it.
        bm.movingDistance = 0f;
        // The entrance tutorial's lines come first.
        TestHost.Run("wait 6");

        // The power-up tutorial takes the same coins first; the colour tutorial follows it.
        CoinAttractor.Instance.AddCoins(10);
        // The 40 seconds let the power-up tutorial run to its end before the colour tutorial is
        // checked.
        TestHost.Run("wait 1", "click PowerUpMenuButton", "wait 40");
        Assert.True(notifier.visible);
        // The notifier's saved flag reads 1.
        Assert.Equal(1, PlayerPrefs.GetInt(notifier.saveName));
        Assert.Equal(bm.changeColorTutorialText, Text("MessageText"));

        TestHost.Run("click PaletteButton", "wait 2");
        Assert.False(notifier.visible);
        // Play is not held while the palette waits to be bought.
        int bricks = Object.FindObjectsOfType<Brick>().Length;
        TestHost.Run("click GameButton", "wait 1");
        // One more brick shows that the tap was taken.
        Assert.Equal(bricks + 1, Object.FindObjectsOfType<Brick>().Length);
        // That tap may have collected a coin over the first brick.
        int coins = CoinAttractor.Instance.Coins;
        TestHost.Run("click Palette2/Cell(Clone)/Buy", "wait 1");

        // The second palette costs 10 coins.
        Assert.Equal(coins - 10, CoinAttractor.Instance.Coins);
        Assert.True(bm.ColorTutorialDone);
        Assert.Same(palette, ColorPaletteScreen.Instance.Current);
        Brick ground = Object.FindObjectsOfType<Brick>().Where(b => b.groundBrick).OrderBy(b => b.transform.position.y).First();
        // The lowest ground brick takes the palette's first colour.
        Assert.Equal(palette.colors[0], ground.SpriteRenderer.color);
    }

    [Fact]
    public void BuyingEveryPaletteUnlocksAllColoursWithAPresent()
    {
        StartWithPowerUpTutorialDone();
        CoinAttractor.Instance.AddCoins(100);
        TestHost.Run("wait 1", "click PaletteButton", "wait 2");

        string output = TestHost.Run("click Palette2/Cell(Clone)/Buy", "click Palette3/Cell(Clone)/Buy", "click Palette4/Cell(Clone)/Buy", "wait 1");

        // The 100 coins buy palettes 2 to 4 and leave exactly 0. Buying the last one unlocks
        // AllColorsUnlocked, whose present holds 50.
        Assert.Equal(0, CoinAttractor.Instance.Coins);
        Assert.Contains("Achievement unlocked: AllColorsUnlocked", output);
        Assert.Contains(BrickManager.Instance.presentPool.ActiveObjects, p => p.GetComponent<AchievementButton>().PresentValue == 50);
    }

    [Fact]
    public void AnUnlockShowsAPresentWithTheRewardCoins()
    {
        TestHost.Start();
        // Every brick unlocks the coin rain, and the reset for the new run keeps it unlocked.
        BrickManager.Instance.coinProbability = 1f;
        string output = MissFirstDrop();

        Assert.Contains("Achievement unlocked: HeightOfOne", output);
        Assert.True(Achievements.HeightOfOne.IsUnlocked);
        Assert.True(Achievements.CoinRain.IsUnlocked);
        Assert.Contains(BrickManager.Instance.presentPool.ActiveObjects, p => p.GetComponent<AchievementButton>().PresentValue == 50);
        // The reached goal, too, gives its present.
        Assert.Contains("achievementID=CoinRain", output);

        TestHost.Run("click Present(Clone)", "wait 5");
        // Tapping one present gives exactly 50 coins.
        Assert.Equal(50, CoinAttractor.Instance.Coins);

        output = TestHost.Run("click AchievementsButton", "wait 0.5");
        Assert.Contains("Achievements overlay:", output);
        Assert.Contains("HeightOfOne: unlocked", output);
    }

    [Fact]
    public void TheLeaderboardShowsTheOverlayTheRankAndTheLinesAlongTheTower()
    {
        TestHost.Start();
        BrickManager bm = BrickManager.Instance;
        string output = TestHost.Run("wait 1", "click LeaderboardButton", "wait 0.5");

        Assert.Contains("Leaderboard overlay: Height", output);
        // With no other scores, the player ranks #1.
        Assert.Equal("#1", Text("Rank"));
        float average = Game.Instance.GetAverageScore();
        Assert.True(bm.averageMarkerLine.gameObject.activeSelf);
        Assert.Equal(bm.GetHeightByScore(average), bm.averageMarkerLine.transform.position.y, 3);
        // The label shows the average truncated, so 3.8 shows "3".
        Assert.Equal(((int)average).ToString(), Text("AverageLineScore"));

        PlayerScoreLine[] lines = bm.userScoreLinesPool.ActiveObjects.Select(p => p.GetComponent<PlayerScoreLine>()).ToArray();
        Assert.NotEmpty(lines);
        foreach (PlayerScoreLine line in lines)
        {
            Assert.Equal(bm.GetHeightByScore(line.Score.value), line.transform.position.y, 3);
            Assert.Equal(line.Score.value.ToString(), line.scoreText.text);
        }

        // Once the camera has climbed above every score, all their lines are back in the pool.
        bm.mainCamera.transform.position += Vector3.up * 80f;
        // This is called directly so that the moved camera counts without stepping a frame.
        bm.PreparePlayerScoreLines();
        Assert.Empty(bm.userScoreLinesPool.ActiveObjects);
    }

    [Fact]
    public void ShareWritesTheShownScreenshotAndHandsItToTheShareSheet()
    {
        string path = TestHost.Start();
        MissFirstDrop();

        string output = TestHost.Run("click ShareButton");

        string file = Path.Combine(path, "screenshot.png");
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(file).Take(4).ToArray());
        Assert.Contains("Share: files=" + path + "/screenshot.png", output);
        Assert.Contains("text=Look how high I stacked!", output);
    }

    [Fact]
    public void CoinsAndBuyCountsAreSavedOnQuitAndRestoredOnTheNextStart()
    {
        string path = StartWithPowerUpTutorialDone();
        CoinAttractor.Instance.AddCoins(40);
        TestHost.Run("wait 1", "click PaletteButton", "wait 2", "click Palette3/Cell(Clone)/Buy", "wait 1");

        Restart(path);

        // 10 of the 40 coins are expected to remain after the purchase, and palette 3 is still
        // bought and chosen.
        Assert.Equal(10, CoinAttractor.Instance.Coins);
        Assert.Equal(1, Palette(3).Useable.BuyCount);
        Assert.Same(Palette(3), ColorPaletteScreen.Instance.Current);
        Assert.Contains("SavedProgress=", File.ReadAllText(Path.Combine(path, "cloud.txt")));
    }

    [Fact]
    public void TheNewerOfPrefsAndCloudWinsAndADamagedSaveIsIgnored()
    {
        string path = TestHost.Start();
        string prefsFile = Path.Combine(path, "PlayerPrefs.json");
        string cloudFile = Path.Combine(path, "cloud.txt");
        CoinAttractor.Instance.AddCoins(7);
        // The restart saves 7 coins. The 5 added after it make 12, which Quit saves.
        Restart(path);
        string olderPrefs = File.ReadAllText(prefsFile);
        CoinAttractor.Instance.AddCoins(5);
        Application.Quit();

        // The cloud holds the newer save.
        File.WriteAllText(prefsFile, olderPrefs);
        Program.Start(path, "Game");
        Assert.Equal(12, CoinAttractor.Instance.Coins);

        // A damaged cloud save leaves the older one in the prefs.
        File.WriteAllLines(cloudFile, File.ReadAllLines(cloudFile).Select(l => l.StartsWith("SavedProgress=") ? "SavedProgress=AAAA" + l.Substring(18) : l));
        Program.Start(path, "Game");
        Assert.Equal(7, CoinAttractor.Instance.Coins);
    }

    [Fact]
    public void ANotifierHiddenByAClickStaysHiddenOnTheNextStart()
    {
        string path = TestHost.Start();
        NotifierButton notifier = BrickManager.Instance.collapsePanelNotifier;
        TestHost.Run("wait 1.5");
        float least = 1f;
        // Alpha is sampled every 0.02 seconds for 1.8 seconds. The lowest value must reach
        // minVisibility but stay under 0.99, so the notifier fades without vanishing.
        for (int i = 0; i < 90; i++)
        {
            TestHost.Run("wait 0.02");
            least = System.Math.Min(least, notifier.jumpInJumpOut.canvasGroup.alpha);
        }
        Assert.True(notifier.visible);
        Assert.InRange(least, notifier.minVisibility - 0.001f, 0.99f);

        // Opening the panel hides the notifier. After a restart it stays hidden, with an alpha of
        // 0.
        TestHost.Run("click PowerUpMenuButton", "wait 1");
        Assert.False(notifier.visible);

        Restart(path);
        TestHost.Run("wait 1");
        Assert.False(BrickManager.Instance.collapsePanelNotifier.visible);
        Assert.Equal(0f, BrickManager.Instance.collapsePanelNotifier.jumpInJumpOut.canvasGroup.alpha);
    }

    [Fact]
    public void TheScreenshotKeyWritesAPngAndTheActionKeyRunsItsAction()
    {
        string path = TestHost.Start();

        // Key S writes one screenshot into the Screenshots folder, and key A brings up the
        // achievements overlay.
        string output = TestHost.Run("key S", "key A", "wait 0.5");

        string[] files = Directory.GetFiles(Path.Combine(path, "Screenshots"), "*.png");
        Assert.Single(files);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(files[0]).Take(4).ToArray());
        Assert.Contains("Achievements overlay:", output);
    }
}
