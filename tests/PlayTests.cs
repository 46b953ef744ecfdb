/*
 * Plays the scene "Game" through TestHost commands and single EngineHost frames, and checks how
 * the game answers placed, cut and missed bricks, coins, presents and the power-up buttons. Most
 * tests begin with TestHost.Start, or with StartReturning, which saves prefs and starts the
 * program again on the same path so that the game reads them. They then change BrickManager fields
 * before any tap. Tower and Moving search the scene again on each call. TapWhen steps frames until
 * the moving brick sits at a wanted offset from the one below, then clicks GameButton. UsePowerUp
 * reads CoinAttractor before and after a tap on a power-up to give the price paid.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing a run in the scene "Game": stacking, losing, the best, coins, presents and power-ups.
/// </summary>
public class PlayTests
{
    // The standing player bricks from the bottom up; the last one is the moving brick. Falling
    // pieces and dissolving bricks carry a body and are left out.
    private static Brick[] Tower()
    {
        // Ordering by world y is rebuilt on every call, so an array kept from before a tap no
        // longer matches the scene after it.
        return UnityEngine.Object.FindObjectsOfType<Brick>()
            .Where(b => !b.groundBrick && b.GetComponent<Rigidbody2D>() == null)
            .OrderBy(b => b.transform.position.y).ToArray();
    }

    private static Brick Moving()
    {
        // Last throws InvalidOperationException when no player brick is found.
        return Tower().Last();
    }

    private static int GroundCount()
    {
        // Unlike Tower, this counts ground bricks whether or not they carry a Rigidbody2D.
        return UnityEngine.Object.FindObjectsOfType<Brick>().Count(b => b.groundBrick);
    }

    // Steps frames until the moving brick's offset from the brick below passes the test, then taps.
    private static Brick TapWhen(Func<float, bool> offsetTest)
    {
        Brick[] tower = Tower();
        Brick moving = tower[tower.Length - 1];
        // At least two player bricks are needed; with fewer, these indexes throw.
        Brick below = tower[tower.Length - 2];
        // The offset is the moving brick's x minus the one below, so a positive value means it is
        // to the right. After 6000 frames the loop stops even if the test never passed, and the
        // tap still happens, so a search that fails shows up as a wrong assertion later.
        for (int i = 0; i < 6000 && !offsetTest(moving.transform.position.x - below.transform.position.x); i++)
        {
            EngineHost.Step();
        }
        // The brick returned is the one that was moving. After the tap it is the placed brick,
        // whose position and scale the cut may have changed.
        TestHost.Run("click GameButton");
        return moving;
    }

    private static bool Perfect(float offset)
    {
        // For example, offsets of 0.03 or -0.04 pass, but 0.06 does not.
        return Mathf.Abs(offset) < 0.05f;
    }

    private static bool Miss(float offset)
    {
        // The placed bricks in these tests are 1.4 wide, so beyond 1.45 the two no longer overlap.
        // The bound of 4 keeps out positions far away, such as a brick that is still flying in
        // from beyond x 10.
        return Mathf.Abs(offset) > 1.45f && Mathf.Abs(offset) < 4f;
    }

    // Frames until the moving brick has flown in to the end of its sweep.
    private static int FlyInFrames()
    {
        Brick moving = Moving();
        int frames = 0;
        // This loop has no frame limit. It ends only once the brick is within half of
        // movingDistance plus 0.001 of x 0. A faster brick needs fewer frames, which is how the
        // tests compare speeds.
        while (Mathf.Abs(moving.transform.position.x) > BrickManager.Instance.movingDistance / 2f + 0.001f)
        {
            EngineHost.Step();
            frames++;
        }
        return frames;
    }

    // Steps frames until the run is lost and its tower starts to dissolve; returns what was printed.
    private static string UntilLost()
    {
        string printed = "";
        // Each wait of 0.0166 seconds is about one frame at 60 per second. Output is added up, so
        // "GameLost" printed in any earlier wait ends the loop. After 300 waits, about 4.98
        // seconds, whatever was printed is returned.
        for (int i = 0; i < 300 && !printed.Contains("GameLost"); i++)
        {
            printed += TestHost.Run("wait 0.0166");
        }
        return printed;
    }

    private static float StackSoundPitch()
    {
        // Single throws unless exactly one playing AudioSource has a clip whose name starts with
        // "stack".
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(a => a.isPlaying && a.clip.name.StartsWith("stack")).pitch;
    }

    // A second launch after a played one: the welcome line instead of the entrance tutorial, and
    // the tutorials that block play already done; no tower coins, so only buying changes the coins.
    private static string StartReturning()
    {
        string path = TestHost.Start();
        // These prefs are saved in the first session and read by the second Program.Start on the
        // same path.
        PlayerPrefs.SetFloat("gameTime", 60f);
        PlayerPrefs.SetInt("powerUpMenuMoveTutorialDone", 1);
        PlayerPrefs.SetInt("colorTutorialDone", 1);
        PlayerPrefs.Save();
        Program.Start(path, "Game");
        // This is set on the instance of the restarted session, which is why it comes after
        // Program.Start.
        BrickManager.Instance.coinProbability = 0f;
        return path;
    }

    private static bool Interactable(string name)
    {
        // A button that Find does not return makes GetComponent throw.
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Button>().interactable;
    }

    // Opens the power-up panel and taps a power-up; returns the screen after and the coins spent.
    private static string UsePowerUp(string name, out int spent)
    {
        // The wait lets the panel open before the tap.
        TestHost.Run("click PowerUpMenuButton", "wait 1");
        int coins = CoinAttractor.Instance.Coins;
        string screen = TestHost.Run("click " + name, "wait 1.5", "screen");
        // Spent is the coins before minus the coins after. A refused power-up gives 0, and coins
        // gained during the 1.5 seconds would lower the figure.
        spent = coins - CoinAttractor.Instance.Coins;
        return screen;
    }

    [Fact]
    public void StackSnapsAPerfectDropAndCutsAnOffCentreOne()
    {
        TestHost.Start();
        // A large speed step makes the second brick clearly faster, so the FlyInFrames counts
        // below differ.
        BrickManager.Instance.movingSpeedIncreaseStep = 0.5f;
        // The side the first brick came from. The next brick must come from the other side, which
        // the negative product checks.
        float firstSide = Moving().transform.position.x;
        Brick first = TapWhen(Perfect);
        // Exact equality: a snapped brick must sit at exactly 0 and keep the full width of 1.4.
        Assert.Equal(0f, first.transform.position.x);
        Assert.Equal(1.4f, first.transform.localScale.x);
        Assert.Equal(1f, StackSoundPitch());

        Assert.True(Moving().transform.position.x * firstSide < 0f);
        int slower = FlyInFrames();
        TapWhen(Perfect);
        // A second perfect tap in a row raises the pitch to 1.01, and the cut below brings it back
        // to 1.
        Assert.Equal(1.01f, StackSoundPitch());

        Assert.True(FlyInFrames() < slower);
        float offset = 0f;
        // The lambda keeps the last offset it saw, which is where the brick was at the tap. For
        // example, at 0.5 the kept part spans -0.2 to 0.7: 0.9 wide, centred at 0.25. The falling
        // piece spans 0.7 to 1.2, centred at 0.95, which is 0.7 + 0.5/2.
        Brick cut = TapWhen(x => { offset = x; return x > 0.45f && x < 0.65f; });
        // Single requires the cut to leave exactly one brick with a Rigidbody2D, the falling
        // piece.
        Brick piece = UnityEngine.Object.FindObjectsOfType<Brick>().Single(b => b.GetComponent<Rigidbody2D>() != null);
        Assert.Equal(offset / 2f, cut.transform.position.x, 4);
        Assert.Equal(1.4f - offset, cut.transform.localScale.x, 4);
        Assert.Equal(0.7f + offset / 2f, piece.transform.position.x, 4);
        Assert.Equal(1f, StackSoundPitch());

        string screen = TestHost.Run("wait 1.5", "screen");
        // The test uses == null because the reference is still held; the engine's equality is what
        // reports the piece destroyed.
        Assert.True(piece == null);
        Assert.DoesNotContain("width 0.00", screen);
        // With a tower scored 4, the camera is expected at y 4 and both marker lines at 3.5.
        Assert.Equal(4f, Camera.main.transform.position.y, 3);
        Assert.Equal(3.5f, BrickManager.Instance.lastAttemptMarkerLine.transform.position.y, 3);
        Assert.Equal(3.5f, BrickManager.Instance.yourBestMarkerLine.transform.position.y, 3);
        Assert.Contains("text LastLineScore: 4", screen);
        Assert.Contains("text BestScore: 4", screen);
    }

    [Fact]
    public void CutsKeepTheOverlapOnEitherSideAndOnlyTheToleranceSnaps()
    {
        TestHost.Start();
        // A slow sweep, so that a tap lands at an exact offset.
        BrickManager.Instance.movingDuration = 40f;
        // An offset of 0.19 to 0.2 is still snapped, and 0.2 to 0.21 in the next tap is cut. For
        // example, at 0.205 the brick keeps 1.195 of width and is centred at 0.1025.
        Brick snapped = TapWhen(x => x >= 0.19f && x <= 0.2f);
        Assert.Equal(0f, snapped.transform.position.x);
        Assert.Equal(1.4f, snapped.transform.localScale.x);

        float offset = 0f;
        Brick right = TapWhen(x => { offset = x; return x > 0.2f && x <= 0.21f; });
        Assert.Equal(1.4f - offset, right.transform.localScale.x, 4);
        Assert.Equal(offset / 2f, right.transform.position.x, 4);

        float rightX = right.transform.position.x;
        float rightWidth = right.transform.localScale.x;
        // A negative offset cuts the left side. For an offset of -0.55 over a brick of width w at
        // rightX, the width becomes w - 0.55 and the centre rightX - 0.275. The piece's centre is
        // then the left edge, rightX - w/2, minus a further 0.275.
        Brick left = TapWhen(x => { offset = x; return x >= -0.6f && x <= -0.5f; });
        Brick piece = UnityEngine.Object.FindObjectsOfType<Brick>().Single(b => b.GetComponent<Rigidbody2D>() != null);
        Assert.Equal(rightWidth + offset, left.transform.localScale.x, 4);
        Assert.Equal(rightX + offset / 2f, left.transform.position.x, 4);
        Assert.Equal(rightX - rightWidth / 2f + offset / 2f, piece.transform.position.x, 4);
    }

    [Fact]
    public void AMissEndsTheRunAndATapWhileItDissolvesRestartsAtOnce()
    {
        TestHost.Start();
        int ground = GroundCount();
        // The first tap cuts rather than snaps, and the run is then expected to leave
        // PerfectUntilTheEnd locked.
        TapWhen(x => x > 0.45f && x < 0.65f);
        Brick missed = TapWhen(Miss);
        string printed = UntilLost();
        Assert.Contains("Ad: interstitial", printed);
        Assert.False(CloudOnce.Achievements.PerfectUntilTheEnd.IsUnlocked);
        // A tap while the lost tower dissolves prints LevelStart at once. The ground count is back
        // to its value at the start, and the new moving brick waits beyond x 10, not yet flown in.
        Assert.Contains("LevelStart", TestHost.Run("click GameButton"));
        Assert.Equal(ground, GroundCount());
        Assert.True(Mathf.Abs(Moving().transform.position.x) > 10f);

        string screen = TestHost.Run("wait 3", "screen");
        // Three seconds later the missed brick is destroyed and the screenshot caption is shown.
        // No second LevelStart was printed, and two player bricks remain.
        Assert.True(missed == null);
        Assert.Contains("text ScreenshotCaption: Player scored", screen);
        Assert.DoesNotContain("LevelStart", screen);
        Assert.Equal(ground, GroundCount());
        Assert.Equal(2, Tower().Length);
    }

    [Fact]
    public void BeatingTheSavedBestFiresAFireworkAndIsSubmittedAndKept()
    {
        string path = TestHost.Start();
        // A saved best of 3 and a nonzero gameTime are read by the second Program.Start, so the
        // run starts against a best of 3.
        PlayerPrefs.SetInt("BestScore", 3);
        PlayerPrefs.SetFloat("gameTime", 60f);
        PlayerPrefs.Save();
        Program.Start(path, "Game");
        BrickManager bm = BrickManager.Instance;

        TapWhen(Perfect);
        TapWhen(Perfect);
        // After two perfect taps the score equals the best of 3, and no firework is taken. The
        // third tap passes the best and takes one from the pool.
        Assert.Empty(bm.fireworkPool.ActiveObjects);
        TapWhen(Perfect);
        Assert.Single(bm.fireworkPool.ActiveObjects);

        string screen = TestHost.Run("wait 1.5", "screen");
        Assert.Contains(bm.beatBestMessage, m => screen.Contains("text MessageText: " + m));
        Assert.Contains("text BestScore: 4", screen);
        Assert.Equal(4, PlayerPrefs.GetInt("BestScore"));
        long submitted = 0;
        // The test reads the first score. This expects the callback to run before LoadScores
        // returns; otherwise submitted stays 0.
        CloudOnce.Leaderboards.Height.LoadScores(scores => submitted = scores[0].value);
        Assert.Equal(4, submitted);

        TapWhen(Miss);
        // The six seconds let the lost run end and the next one begin. The best is now 4, so three
        // perfect taps only equal it, and the fourth fires.
        TestHost.Run("wait 6");
        for (int i = 0; i < 3; i++)
        {
            TapWhen(Perfect);
        }
        Assert.Empty(bm.fireworkPool.ActiveObjects);
        TapWhen(Perfect);
        Assert.Single(bm.fireworkPool.ActiveObjects);
    }

    [Fact]
    public void ACoinOverTheTowerIsCollectedWhenTheBrickUnderItIsPlaced()
    {
        TestHost.Start();
        // A coin comes with every brick.
        BrickManager.Instance.coinProbability = 1f;
        TapWhen(Perfect);
        // The highest coin is the one over the tower, above the brick still to be placed.
        Coin coin = UnityEngine.Object.FindObjectsOfType<Coin>().OrderBy(c => c.transform.position.y).Last();
        TestHost.Run("wait 1");
        int coins = CoinAttractor.Instance.Coins;
        // The coin is still waiting before the next tap. The placed brick under it collects it,
        // and the count rises by one within a second.
        Assert.True(coin.Waiting);

        TapWhen(Perfect);
        Assert.False(coin.Waiting);
        string screen = TestHost.Run("wait 1", "screen");
        Assert.Equal(coins + 1, CoinAttractor.Instance.Coins);
        Assert.Contains("text CoinText: " + (coins + 1), screen);
    }

    [Fact]
    public void APresentAfterARunSpraysItsCoinsWhenTapped()
    {
        TestHost.Start();
        BrickManager.Instance.presentPropability = 1f;
        BrickManager.Instance.coinProbability = 0f;
        for (int i = 0; i < 4; i++)
        {
            TapWhen(Perfect);
        }
        // Ending on a cut keeps the perfect-run achievement and its present out.
        TapWhen(x => x > 0.45f && x < 0.65f);
        TapWhen(Miss);
        string screen = TestHost.Run("wait 3", "screen");
        // The present is expected to hold 2 coins, which tapping it adds to the count, after which
        // its value is no longer shown.
        Assert.Contains("text PresentValue: 2", screen);
        int coins = CoinAttractor.Instance.Coins;

        screen = TestHost.Run("click Present(Clone)", "wait 3", "screen");
        Assert.Equal(coins + 2, CoinAttractor.Instance.Coins);
        Assert.Contains("text CoinText: " + (coins + 2), screen);
        Assert.DoesNotContain("PresentValue", screen);
    }

    [Fact]
    public void SlowDownIsBoughtWithCoinsAndSlowsTheNextBrick()
    {
        StartReturning();
        // With no coins, tapping the button prints no UsePowerup, and the last click closes the
        // panel again.
        Assert.DoesNotContain("UsePowerup", TestHost.Run("click PowerUpMenuButton", "wait 1", "click SlowDownButton", "wait 1.5", "click PowerUpMenuButton"));

        CoinAttractor.Instance.AddCoins(10);
        // One frame lets the panel update its buttons for the 10 coins.
        EngineHost.Step();
        Assert.True(Interactable("SlowDownButton"));
        Assert.False(Interactable("ExtendButton"));
        Assert.True(GameObject.Find("SlowDownButtonLocked") == null);
        Assert.True(GameObject.Find("ExtendButtonLocked") != null);
        TapWhen(Perfect);
        int before = FlyInFrames();
        int spent;
        string screen = UsePowerUp("SlowDownButton", out spent);
        Assert.Contains("text MessageText: SLOWED DOWN!", screen);
        // The first use costs 10, and the price then rises to 15.
        Assert.Equal(10, spent);
        Assert.Contains("text SlowDownButtonPrice: 15", screen);
        Assert.False(Interactable("SlowDownButton"));
        // After a bought use the panel is expected to be collapsed.
        Assert.Equal(CollapsablePanel.State.Collapsed, BrickManager.Instance.useableCollapsePanel.CollapseState);

        TapWhen(Perfect);
        // After the slow-down, the next brick needs more than 1.2 times the frames to fly in. For
        // example, 50 frames before means more than 60 after.
        Assert.True(FlyInFrames() > before * 1.2f);

        // Four more uses leave 0.03 of the speed; a sixth would take it below zero. Each use shows a
        // message, also the third, whose achievement message comes while the buy message hides.
        CoinAttractor.Instance.AddCoins(300);
        for (int i = 0; i < 4; i++)
        {
            Assert.Contains("text MessageText: ", UsePowerUp("SlowDownButton", out spent));
        }
        Assert.Contains("text MessageText: CAN'T SLOW DOWN NOW", UsePowerUp("SlowDownButton", out spent));
        // The refusal takes no coins.
        Assert.Equal(0, spent);
    }

    [Fact]
    public void ExtendWidensACutBrickAndIsRefusedAtFullWidth()
    {
        StartReturning();
        CoinAttractor.Instance.AddCoins(15);
        int spent;
        // No brick has been cut yet, so Extend is refused and costs nothing.
        Assert.Contains("text MessageText: THE BRICK IS WIDE ENOUGH", UsePowerUp("ExtendButton", out spent));
        Assert.Equal(0, spent);

        Brick cut = TapWhen(x => x > 0.45f && x < 0.65f);
        float width = cut.transform.localScale.x;
        Assert.Contains("text MessageText: WIDER BRICK!", UsePowerUp("ExtendButton", out spent));
        Assert.Equal(15, spent);
        Brick[] tower = Tower();
        // The test expects the brick at index 2 at the cut brick's x with 0.2 more width, and the
        // one at index 3 as wide.
        Assert.Equal(width + 0.2f, tower[2].transform.localScale.x, 4);
        Assert.Equal(cut.transform.position.x, tower[2].transform.position.x);
        Assert.Equal(width + 0.2f, tower[3].transform.localScale.x, 4);

        // Seven player bricks with the moving one make one ground brick, not two.
        for (int i = 0; i < 3; i++)
        {
            TapWhen(Perfect);
        }
        CoinAttractor.Instance.AddCoins(25);
        Assert.Contains("text MessageText: 1 BRICKS COMPRESSED", UsePowerUp("CompressButton", out spent));
    }

    [Fact]
    public void SaveStateFromHeightFiveRollsALaterMissBackToIt()
    {
        StartReturning();
        CoinAttractor.Instance.AddCoins(20);
        int spent;
        // The tower is too low at the start, so saving is refused for free.
        Assert.Contains("text MessageText: BUILD HIGHER THAN 4 TO SAVE", UsePowerUp("SaveStateButton", out spent));
        Assert.Equal(0, spent);
        for (int i = 0; i < 4; i++)
        {
            TapWhen(Perfect);
        }
        // After four perfect taps the height is 5, and saving costs 20.
        Assert.Contains("text MessageText: SAVED AT 5", UsePowerUp("SaveStateButton", out spent));
        Assert.Equal(20, spent);

        TapWhen(Perfect);
        TapWhen(Perfect);
        TapWhen(Miss);
        // Two more bricks and a miss start no new level. The tower is rolled back to six player
        // bricks, with the top one at y 5.
        Assert.DoesNotContain("LevelStart", TestHost.Run("wait 4"));
        Brick[] tower = Tower();
        Assert.Equal(6, tower.Length);
        Assert.Equal(5f, tower.Last().transform.position.y);
    }

    [Fact]
    public void CompressTurnsFourPlayerBricksIntoAGroundBrick()
    {
        StartReturning();
        CoinAttractor.Instance.AddCoins(50);
        int ground = GroundCount();
        int spent;
        Assert.Contains("text MessageText: BUILD AT LEAST 4 BRICKS TO COMPRESS", UsePowerUp("CompressButton", out spent));
        Assert.Equal(0, spent);
        // A refused compress leaves the panel open.
        Assert.Equal(CollapsablePanel.State.Expanded, BrickManager.Instance.useableCollapsePanel.CollapseState);
        TapWhen(Perfect);
        TapWhen(Perfect);
        Assert.Contains("text MessageText: 1 BRICKS COMPRESSED", UsePowerUp("CompressButton", out spent));
        Assert.Equal(25, spent);
        // Four player bricks become one ground brick. Two are left, with the lowest at y 1.
        Assert.Equal(ground + 1, GroundCount());
        Brick[] tower = Tower();
        Assert.Equal(2, tower.Length);
        Assert.Equal(1f, tower[0].transform.position.y);

        // The compressed ground goes with a miss, uncounted: the next run compresses as the first.
        TapWhen(Miss);
        TestHost.Run("wait 6");
        TapWhen(Perfect);
        TapWhen(Perfect);
        UsePowerUp("CompressButton", out spent);
        // The price is still 25 in the next run.
        Assert.Equal(25, spent);
    }

    [Fact]
    public void ThePowerUpPanelKeepsItsStateAndItsTutorialRunsOnce()
    {
        string path = StartReturning();
        BrickManager bm = BrickManager.Instance;
        // This forces the panel-movement tutorial to run again, although StartReturning saved it
        // as done.
        bm.PowerUpMenuMovementTutorialDone = false;
        // Switching AutoClose off keeps the panel open after the first click, and a second click
        // on the panel button collapses it.
        TestHost.Run("click PowerUpMenuButton", "wait 1", "click AutoCloseToggle");
        Assert.Equal(CollapsablePanel.State.Expanded, bm.useableCollapsePanel.CollapseState);
        Assert.False(bm.autoCloseToggle.isOn);
        TestHost.Run("click PowerUpMenuButton", "wait 1");
        Assert.Equal(CollapsablePanel.State.Collapsed, bm.useableCollapsePanel.CollapseState);

        // The coins come while a lost run's tower dissolves.
        bm.movingDistance = 9f;
        // A sweep of 9 reaches the offsets between 1.45 and 4 that Miss needs.
        TapWhen(Miss);
        UntilLost();
        CoinAttractor.Instance.AddCoins(10);
        Assert.Contains("text MessageText: " + bm.powerUpTutorialText, TestHost.Run("wait 1", "screen"));
        // The 40 seconds let the tutorial run to its end.
        TestHost.Run("click PowerUpMenuButton", "wait 40");
        Assert.False(bm.IsInsideTutorial);
        Assert.True(bm.PowerUpMenuMovementTutorialDone);
        // Play goes on in the new run: a tap no longer restarts it.
        Assert.DoesNotContain("LevelStart", TestHost.Run("click GameButton"));
        TestHost.Run("click PowerUpMenuButton", "wait 1");
        Application.Quit();

        // The next start is expected to restore the 10 coins, the open panel and AutoClose off.
        Program.Start(path, "Game");
        bm = BrickManager.Instance;
        Assert.Equal(10, CoinAttractor.Instance.Coins);
        Assert.Equal(CollapsablePanel.State.Expanded, bm.useableCollapsePanel.CollapseState);
        Assert.False(bm.autoCloseToggle.isOn);
        TestHost.Run("wait 2");
        // The tutorial does not come back after two seconds.
        Assert.False(bm.IsInsideTutorial);
        Application.Quit();

        Program.Start(path, "Game");
        // A third start still opens the panel expanded, so the state was saved again on the second
        // quit.
        Assert.Equal(CollapsablePanel.State.Expanded, BrickManager.Instance.useableCollapsePanel.CollapseState);
    }
}
