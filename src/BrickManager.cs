/*
 * Runs a brick-stacking game. Each new brick flies in from alternating sides and slides back and
 * forth until a tap stops it. The part that overhangs the brick below is then cut off and falls; a
 * brick that misses ends the run, and the tower is torn down to the ground bricks. The bricks list
 * holds the tower from bottom to top, and most methods work on its top two entries, ActualBrick
 * and LastBrick. Heights become scores through mGroundLevel and brickHeight, and these scores
 * drive the marker lines, achievements and analytics. Power-ups change the speed or rebuild the
 * tower, and tutorials set mState to Tutorial so Click ignores taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using DG.Tweening;
using CloudOnce;
using CloudOnce.Internal;
using Security;
using Fabric.Answers;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Runs in the editor as well, which is why PrepareGame returns at once when the application is not
/// playing.
/// </summary>
[ExecuteInEditMode]
public class BrickManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance returns the component that woke most recently.
    /// </summary>
    private static BrickManager kInstance;

    /// <summary>
    /// Invoked from StopMovingRoutine when a brick misses, just before Restart.
    /// </summary>
    public UnityEvent OnLoose;
    public UnityEvent OnWin;

    public Color customBrickColor = Color.white;
    /// <summary>
    /// Passed with colors to the colour interpolation, so brick index i picks its colour along the
    /// palette at this spacing.
    /// </summary>
    public int stepsBetweenColors = 5;
    public Material brickMaterial;
    public GameObject parentOfBricks;
    public GameObject groundBricks;
    public Brick brickPrefab;
    public ScoreLine lastAttemptMarkerLine;
    public ScoreLine yourBestMarkerLine;
    /// <summary>
    /// Coins spawned above new bricks that have not been collected yet; PopWaitingCoins returns
    /// them all to their pool when a run restarts, and SetCoinNotWaiting drops one that was
    /// collected.
    /// </summary>
    private List<PoolObject> mWaitingCollectableCoins = new List<PoolObject>();
    public TextMeshProUGUI bestScoreText;
    public LineSettings averageMarkerLine;
    public PlayerScoreLine savedStateLine;
    public Camera mainCamera;
    public HelpBox helpBox;
    public Color[] colors;
    public PowerUpMenu powerUpMenu;
    public RectTransform powerUpMenuRectTransform;
    public ScrollRect powerUpMenuScrollRect;
    public AchievementButton achievementButton;
    [Header("BackgroundEffects")]
    public BackgroundEffects backgroundEffects;
    public ActionRotator effectActionRotator;
    public GameObject effectZoomScaleTarget;
    public Button gameButton;

    [Header("Daily Package")]
    public JumpInJumpOut dailyPackageJumpInJumpOut;
    public AchievementButton dailyPackageRewardedVideoAchievementButton;
    public AchievementButton dailyPackageAchievementButton;
    public AchievementButton goldenPresentAchievementButton;
    public GoldenPresent goldenPresent;
    public PoolMaster presentPool;
    public Image presentCollectorLineImage;
    public Rope presentRope;

    [Header("Notifications")]
    public NotifierButton colorPaletteNotifier;
    public NotifierButton collapsePanelNotifier;

    [Header("UI")]
    public RectTransform relativeScale;
    public RectTransform relativePosition;
    public RectTransform canvas;
    public CanvasScaler canvasScaler;
    public TextMeshProUGUI currentHeightDisplay;
    public TextMeshProUGUI currentRankDisplay;

    [Header("ColorPaletteScreen")]
    public ColorPaletteScreen colorPaletteScreen;

    /// <summary>
    /// Drives Click: Playing stops the brick, Destroying fast-forwards the teardown, and Finished
    /// and Tutorial ignore taps.
    /// </summary>
    private State mState = State.Playing;
    /// <summary>
    /// The vertical unit of the tower; every height-to-score conversion divides by it and every
    /// brick is stacked exactly this far above the one below.
    /// </summary>
    public float brickHeight = 1f;
    public float startBrickWidth = 1.4f;
    /// <summary>
    /// A horizontal offset of up to this many units counts as perfect: the brick snaps onto the one
    /// below instead of being cut.
    /// </summary>
    public float snappingTolerance = 0.2f;
    public int stepsToWin = 15;
    public bool showDieAnimation = true;
    [Header("Gameplay")]
    private int mPerfectInRow = 0;
    /// <summary>
    /// Counts cuts in a row; a perfect placement resets it and the MissplacedInRow achievements.
    /// </summary>
    private int mMissplacedInRow = 0;

    [Header("Coins")]
    public float coinProbability = 0.1f;
    public float multiplicatorBySuccess = 2f;
    public PoolMaster coinPool;
    public PoolMaster coinParticlePool;
    public CoinAttractor coinAttractor;

    /// <summary>
    /// Range of background effect probability, chosen by where the last score falls inside the
    /// height range below.
    /// </summary>
    public RangeFloat visibilityPropabilityRange = new RangeFloat(0.1f, 1f);
    public RangeFloat visibilityPropabilityHeightRange = new RangeFloat(5f, 100f);
    [Header("Presents")]
    public float goldenPresentPropability = 0.1f;
    public float goldenPresentMinHeight = 25f;
    public float goldenPresentTimeLimit = 20f;
    public float presentPropability = 0.3f;
    public float presentMinHeight = 5f;
    /// <summary>
    /// Range of the daily coin package value; ReceiveDailyCoinsRoutine doubles the value when the
    /// X2 package is owned.
    /// </summary>
    public RangeInt dailyPackageNormalValueRange = new RangeInt(30, 150);

    [Header("Achievements")]
    public float maxStackWidthForEagleEyeAchievement = 0.1f;
    public int achievementCoinReward = 50;

    [Header("Physics")]
    public float gravityScale = 1f;

    [Header("Animation")]
    public float resizeDuration = 1f;

    [Header("Movement")]
    public Ease flyInEase = Ease.InOutQuad;
    public Ease movementEase = Ease.InOutQuad;
    public float movingDuration = 2f;
    public float flyInDuration = 2f;
    public float movingDistance = 3f;
    /// <summary>
    /// Added to the speed multiplier on every fly-in.
    /// </summary>
    public float movingSpeedIncreaseStep = 0.01f;
    /// <summary>
    /// Divides every fly-in and movement duration: after ten fly-ins it is 1.1, and a
    /// movingDuration of 2 becomes about 1.82 seconds per sweep.
    /// </summary>
    private float mCurrentSpeedMultiplicator = 1f;

    private Brick lastBrick = null;
    /// <summary>
    /// Index of the topmost ground brick laid in InitializeGame; teardown loops only remove bricks
    /// above it.
    /// </summary>
    private int mLastRealGroundBrick = 0;
    /// <summary>
    /// The tower from bottom to top, ground bricks first; the last entry is the moving brick.
    /// </summary>
    private List<Brick> bricks = new List<Brick>();
    /// <summary>
    /// Cut-off pieces that are still falling or shrinking; the restart routines and Compress
    /// dissolve them.
    /// </summary>
    private List<Brick> brokeBricks = new List<Brick>();
    /// <summary>
    /// Maps a placed brick to the piece cut off it, so SetBrickColors can give the piece the
    /// brick's new colour; cleared whenever the tower is torn down or compressed.
    /// </summary>
    private Dictionary<Brick, Brick> mBrickToBrokeBrickConnection = new Dictionary<Brick, Brick>();
    /// <summary>
    /// The tween currently moving ActualBrick; it is killed before the brick is stopped, replaced
    /// or dropped.
    /// </summary>
    private Tweener actualRunningTween = null;
    /// <summary>
    /// Counts non-ground bricks, including the base brick and the moving one; every removal of a
    /// player brick decrements it.
    /// </summary>
    private int playerBrickCounter = 0;
    /// <summary>
    /// Click handles one tap and then waits until SetGameButtonToClickableState sets this again.
    /// </summary>
    private bool mGameButtonClickable = true;

    [Header("Camera")]
    public float zoomOutTime = 1.5f;
    public float zoomOutFactor = 1f;
    public Ease zoomOutEase = Ease.OutQuad;
    public float cameraMoveTime = 1.5f;
    public Ease cameraMoveEase = Ease.OutQuad;
    public float minOrthographicZoomSize = 10f;

    /// <summary>
    /// Best score as it stood after the previous SetBestAttemptLine; it lets the beat-best firework
    /// fire once, when the best is first passed.
    /// </summary>
    private float mLastBestScore = 0f;
    /// <summary>
    /// Zero means no saved state. Any other value makes a miss remove the tower only down to
    /// mSavedStateBrickIndex instead of ending the run.
    /// </summary>
    private float mSavedStateAtScore = 0f;
    /// <summary>
    /// Index in bricks of the moving brick at the moment the state was saved.
    /// </summary>
    private int mSavedStateBrickIndex = 0;
    private bool mPlayerIsBelowBest = false;

    [Header("Screenshot Camera")]
    public Camera screenshotCamera;
    public ScreenshotDisplayer screenshotDisplayer;
    public CanvasScaler screenshotCanvasScaler;
    /// <summary>
    /// Only the y value is used: it caps the screenshot height, and the width is scaled to keep the
    /// screen's aspect ratio.
    /// </summary>
    public Vector2 maxScreenshotResolution = new Vector2(1920f, 1920f);
    /// <summary>
    /// The share of waitTimeBeforeRestart waited before the screenshot in RestartRoutine; the rest
    /// of that time is waited after it.
    /// </summary>
    public float screenshotwaitTimeFraction = 2f;

    [Header("UserScoreLines")]
    public PoolMaster userScoreLinesPool;
    /// <summary>
    /// Lines showing other players' scores that are on screen now; UpdateUI fades them by distance
    /// and LevelEnd brings them to full alpha.
    /// </summary>
    private List<PlayerScoreLine> visiblePlayerScoreLines = new List<PlayerScoreLine>();

    /// <summary>
    /// World y of the top brick plus two brick heights, recomputed after each placement and on
    /// restart.
    /// </summary>
    private float towerHeight = 0f;
    /// <summary>
    /// Set in InitializeGame to the computed ground width.
    /// </summary>
    private float maxLevelWidth;

    [Header("Restart")]
    public float waitTimeBeforeRestart = 2f;
    public float dissolveSpeed = 1f;
    public float removeTime = 2f;
    /// <summary>
    /// World y of the top face of the topmost ground brick; this height is score zero.
    /// </summary>
    private float mGroundLevel;

    /// <summary>
    /// Kept so FastRestart can stop the slow teardown that is running.
    /// </summary>
    private Coroutine mRestartCoroutine;
    private Coroutine mRemoveBrokeBricksCoRoutine;

    [Header("Effects")]
    public int minHeightForFireworkAtFinish = 15;
    public PoolMaster brokeLineEffectPool;
    public PoolMaster fireworkPool;
    public ParticleSystem groundFireParticleSystem;
    /// <summary>
    /// Added to mPitch on each perfect placement, up to maxPitch.
    /// </summary>
    public float pitchStep = 0.01f;
    public float maxPitch = 2f;

    [Header("Sounds")]
    public AudioClip[] sounds;
    public AudioClip[] collectedCoinSounds;
    public RangeFloat collectedCoinSoundPitchRange = new RangeFloat(0.9f, 1.1f);
    public AudioClip[] coinIntoBucketSounds;
    public RangeFloat coinIntoBucketSoundsPitchRange = new RangeFloat(0.75f, 1.25f);
    public AudioClip[] dispenceSounds;
    public RangeFloat dispenseSoundsPitchRange = new RangeFloat(0.75f, 1.25f);
    public RangeFloat dispenseSoundsVolumehRange = new RangeFloat(0.5f, 1f);
    public AudioClip expandSound;
    public AudioClip collapseSound;
    public AudioClip clickSound;
    public AudioClip[] clappingSounds;
    public AudioClip[] fireworkSounds;
    public RangeFloat fireworkSoundVolume = new RangeFloat(0.2f, 1f);
    public RangeFloat fireworkSoundPitch = new RangeFloat(0.75f, 1.25f);
    /// <summary>
    /// Pitch of the stack sound; it rises with each perfect placement and returns to 1 on a cut or
    /// a restart.
    /// </summary>
    private float mPitch = 1f;
    /// <summary>
    /// The sound chosen at the start of the current perfect streak, replayed at a rising pitch.
    /// </summary>
    private AudioClip lastBrickStackSound;

    [Header("Tutorial")]
    public GameObject moveableItemsButtonPosition;
    public Button powerUpMenuButton;
    public string[] powerUpMenuTutorialText;
    public string powerUpTutorialText;
    public string powerUpMovementTutorialText;
    public string powerUpMenuTutorialFinishedText;
    public Button slowDownButton;
    public string slowDownTutorialText;
    public Button compressButton;
    public string compressTutorialText;
    public Button saveStateButton;
    public string saveStateTutorialText;
    public Button extendButton;
    public string extendTutorialText;

    public GameObject ColorPaletteButton;
    public string[] entranceTutorialText;
    public int minCoinsBeforeColorTutorial = 10;
    public string changeColorTutorialText;
    public Button changeColorMenuButton;
    public Useable tutorialColorUseable;
    public string changeColorTutorialFinishedText;
    private Coroutine mColorTutorialRoutine;
    /// <summary>
    /// Every power-up that has registered; they are refreshed with the coin count and reset in
    /// price on restart.
    /// </summary>
    private List<Useable> useables = new List<Useable>();

    /// <summary>
    /// Only the colour, slow-down and menu-movement flags are loaded from and saved to PlayerPrefs;
    /// the other three stay false.
    /// </summary>
    private bool mColorTutorialDone = false;
    private bool mSlowDownTutorialDone = false;
    private bool mCompressTutorialDone = false;
    private bool mSaveStateTutorialDone = false;
    private bool mExtendTutorialDone = false;
    private bool mPowerUpMenuMoveTutorialDone = false;

    private Coroutine mTutorialRoutine;
    /// <summary>
    /// True while a tutorial coroutine handle is stored; each tutorial clears the handle when it
    /// ends.
    /// </summary>
    public bool IsInsideTutorial { get { return mTutorialRoutine != null; } }
    public bool ColorTutorialDone
    {
        get
        {
            return mColorTutorialDone;
        }
        set
        {
            // Writes to PlayerPrefs only when the value actually changes.
            if (mColorTutorialDone != value)
            {
                mColorTutorialDone = value;
                PlayerPrefs.SetInt("colorTutorialDone", mColorTutorialDone.ToInt());
            }
        }
    }
    public bool SlowDownTutorialDone
    {
        get
        {
            return mSlowDownTutorialDone;
        }
        set
        {
            if (mSlowDownTutorialDone != value)
            {
                mSlowDownTutorialDone = value;
                PlayerPrefs.SetInt("slowDownTutorialDone", mSlowDownTutorialDone.ToInt());
            }
        }
    }
    public bool PowerUpMenuMovementTutorialDone
    {
        get
        {
            return mPowerUpMenuMoveTutorialDone;
        }
        set
        {
            if (mPowerUpMenuMoveTutorialDone != value)
            {
                mPowerUpMenuMoveTutorialDone = value;
                PlayerPrefs.SetInt("powerUpMenuMoveTutorialDone", mPowerUpMenuMoveTutorialDone.ToInt());
            }
        }
    }

    [Header("Message Texts")]
    public JumpInJumpOut messageJumpInJumpOut;
    public TextMeshProUGUI messageText;
    public string[] wowMessage;
    public string[] beatBestMessage;
    public string[] beatAverageMessage;
    public string[] beatPlayerMessage;
    public string[] welcomeText;

    [Header("Useable")]
    public CollapsablePanel useableCollapsePanel;

    [Header("Collapse Panel")]
    public ScrollRect collapsePanelScrollRect;
    public Toggle autoCloseToggle;
    private float mCameraScaleFactor = 1;

    [Header("Advertisments")]
    public AdvertismentBreak advertismentBreak;
    public float advertismentInterval = 0;
    private float advertismentTime = 0f;

    [Header("Testing")]
    public int blocksBuiltOnStart = 0;
    public int coinsOnStart = 0;
    public bool resetAchievementsOnStart = false;
    public bool testingBackgroundEffects = false;

    public static BrickManager Instance
    {
        get
        {
            return kInstance;
        }
    }

    /// <summary>
    /// The top brick, which is the moving one during play; null when the tower is empty.
    /// </summary>
    private Brick ActualBrick
    {
        get
        {
            if (bricks.Count > 0)
            {
                return bricks[bricks.Count - 1];
            }
            return null;
        }
    }

    /// <summary>
    /// The brick under ActualBrick, the one a stopped brick is measured and cut against; null with
    /// fewer than two bricks.
    /// </summary>
    private Brick LastBrick
    {
        get
        {
            if (bricks.Count > 1)
            {
                return bricks[bricks.Count - 2];
            }
            return null;
        }
    }

    /// <summary>
    /// Writes the backing fields directly, so loading does not save the values back through the
    /// property setters.
    /// </summary>
    private void LoadTutorialStates()
    {
        mColorTutorialDone = PlayerPrefs.GetInt("colorTutorialDone", 0).ToBool();
        mPowerUpMenuMoveTutorialDone = PlayerPrefs.GetInt("powerUpMenuMoveTutorialDone", 0).ToBool();
        mSlowDownTutorialDone = PlayerPrefs.GetInt("slowDownTutorialDone", 0).ToBool();
    }

    /// <summary>
    /// Nothing checks for duplicates; a useable registered twice is refreshed and reset twice.
    /// </summary>
    public void RegisterUseable(Useable useable)
    {
        useables.Add(useable);
    }

    public void SetGameButtonToClickableState()
    {
        mGameButtonClickable = true;
    }

    /// <summary>
    /// Passes the attractor's current coin count to each useable.
    /// </summary>
    public void RefreshUseables()
    {
        for (int i = 0; i < useables.Count; i++)
        {
            useables[i].AvaliableCoins(coinAttractor.Coins);
        }
    }

    public void RefreshUseable(Useable useable)
    {
        useable.AvaliableCoins(coinAttractor.Coins);
    }

    #region COLORS
    /// <summary>
    /// Recolours the whole tower by index: custom-colour bricks get the complementary colour of
    /// their index colour, and each cut piece takes its brick's new colour. The present collector
    /// line takes the colour of the top ground brick.
    /// </summary>
    public void SetBrickColors(Color[] colors, int stepsBetweenColors)
    {
        this.colors = colors;
        this.stepsBetweenColors = stepsBetweenColors;

        for(int i = 0; i < bricks.Count; i++)
        {
            if(bricks[i].customColorBrick)
            {
                bricks[i].SpriteRenderer.color = GetColorByBrickNumber(i).ComplementaryColor();
            }
            else
            {
                bricks[i].SpriteRenderer.color = GetColorByBrickNumber(i);
            }

            // A cut piece that has shrunk away is destroyed and keeps no colour.
            if (mBrickToBrokeBrickConnection.ContainsKey(bricks[i]) && mBrickToBrokeBrickConnection[bricks[i]] != null)
            {
                mBrickToBrokeBrickConnection[bricks[i]].SpriteRenderer.color = bricks[i].SpriteRenderer.color;
            }
        }
        // Uses the index of the topmost ground brick, so the line matches the colour where player
        // bricks begin.
        presentCollectorLineImage.color = GetColorByBrickNumber(mLastRealGroundBrick);
    }
    #endregion

    /// <summary>
    /// Logs the purchase and then grants the item by its usage. A null product skips the purchase
    /// log and leaves the product fields out of most analytics events.
    /// </summary>
    public void OnPurchasedProduct(Product product, ShopItem shopItem)
    {
        if (product != null)
        {
            // Sends the store price, currency, title, type and id to the Answers purchase log,
            // with the current coins and scores as custom attributes.
            Answers.LogPurchase(product.metadata.localizedPrice, product.metadata.isoCurrencyCode, true, product.metadata.localizedTitle, product.definition.type.ToString(), product.definition.storeSpecificId,
                new Dictionary<string, object>()
                {
                    { "receivedCoins", shopItem.receiveCoinAmount },
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "lastScore", BrickManager.Instance.lastAttemptMarkerLine.Score },
                    { "bestScore", BrickManager.Instance.yourBestMarkerLine.Score },
                    { "transactionID", product.transactionID },
                });
        }

        switch (shopItem.shopItemUsage)
        {           
            case ShopItemUseages.BuyCoin:

                // Coins granted directly are the total reward minus the coins spawned as objects;
                // 100 with 20 to spawn adds 80 here, and nothing is added when coinsToSpawn is
                // equal or larger.
                int diff = shopItem.receiveCoinAmount - shopItem.coinsToSpawn;
                if (diff > 0)
                {
                    coinAttractor.AddCoins(diff);
                }

                if(product == null)
                {
                    Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score },
                    });
                }
                else
                {
 
                    Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "productID", product.definition.id},
                    { "transactionID", product.transactionID},
                    });
                }
            
            break;

            // The ad-free grant is passed on to Game with the product, which may be null.
            case ShopItemUseages.AntiAd:
                Game.Instance.AdFreeVersionPurchased(product);
                if (product == null)
                {
                    Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score },
                    });
                }
                else
                {

                    Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "productID", product.definition.id},
                    { "transactionID", product.transactionID},
                    });
                }
                break;

            // The reward cases below use the same coin split as BuyCoin, then report to Game, and
            // send no analytics event.
            case ShopItemUseages.TwitterFollow:
                diff = shopItem.receiveCoinAmount - shopItem.coinsToSpawn;
                if (diff > 0)
                {
                    coinAttractor.AddCoins(diff);
                }
                Game.Instance.TwitterFollowed(product);
                break;

            case ShopItemUseages.RateApp:
                diff = shopItem.receiveCoinAmount - shopItem.coinsToSpawn;
                if (diff > 0)
                {
                    coinAttractor.AddCoins(diff);
                }
                Game.Instance.AppRated(product);
                break;

            case ShopItemUseages.InstallAnotherApp:
                diff = shopItem.receiveCoinAmount - shopItem.coinsToSpawn;
                if (diff > 0)
                {
                    coinAttractor.AddCoins(diff);
                }
                Game.Instance.InstalledAnotherApp(product);
                break;

            // These two daily package cases read product fields unconditionally, so they expect a
            // non-null product.
            case ShopItemUseages.DailyCoinPackage:
                Game.Instance.DailyCoinPackagePurchased(product);
                Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "productID", product.definition.id},
                    { "transactionID", product.transactionID},
                    });
                break;

            case ShopItemUseages.DailyCoinPackageX2:
                Game.Instance.DailyCoinPackageX2Purchased(product);
                Analytics.CustomEvent("BuyedItem", new Dictionary<string, object>()
                    {
                    { "playerID", Cloud.PlayerID },
                    { "coins", CoinAttractor.Instance.Coins },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "productID", product.definition.id},
                    { "transactionID", product.transactionID},
                    });
                break;
        }
    }

    #region PLAYERSCORELINES
    /// <summary>
    /// Keeps other players' score lines for just the scores in view. Lines outside the visible
    /// range go back to the pool. Each integer score in range that has no line yet but has entries
    /// in the scores dictionary gets one random entry, whose profile is loaded before a line is
    /// placed at its height.
    /// </summary>
    public void PreparePlayerScoreLines()
    {
        RangeInt visibleScoreRange = GetVisibleScoreValueRange();
        HashSet<long> foundValues = new HashSet<long>();
        for (int i = userScoreLinesPool.ActiveObjects.Count - 1; i >= 0; i--)
        {

            PlayerScoreLine playerScoreLine = userScoreLinesPool.ActiveObjects[i].GetComponent<PlayerScoreLine>();
            // Walks backwards because Pop can remove the entry from ActiveObjects.
            if (playerScoreLine.Score.value < visibleScoreRange.min || playerScoreLine.Score.value > visibleScoreRange.max)
            {
                userScoreLinesPool.ActiveObjects[i].Pop ();
                visiblePlayerScoreLines.Remove(playerScoreLine);
            }
            else
            {
                foundValues.Add(playerScoreLine.Score.value);
            }
        }

        // Scores below 1 never get a player line.
        if(visibleScoreRange.min < 1)
        {
            visibleScoreRange.min = 1;
        }

        for (int i = visibleScoreRange.min; i <= visibleScoreRange.max; i++)
        {
            if (!foundValues.Contains(i) && Game.Instance.ScoresDictionary.ContainsKey(i))
            {
                List<IScore> scores = Game.Instance.ScoresDictionary[i];
                if (scores != null)
                {
                    IScore choosenScore = scores.Random();

                    // The line is created only in the callback and only if a profile came back, so
                    // lines can appear some time after this method returns.
                    Cloud.LoadUsers(new string[] { choosenScore.userID }, (IUserProfile[] userProfiles) =>
                    {
                        if (userProfiles.Length > 0)
                        {
                            PoolObject po = userScoreLinesPool.Pop();
                            PlayerScoreLine playerScoreLine = po.GetComponent<PlayerScoreLine>();
                            visiblePlayerScoreLines.Add(playerScoreLine);
                            playerScoreLine.SetPlayerScoreSettings(userProfiles[0], choosenScore);
                            float height = GetHeightByScore((int)choosenScore.value);
                            po.transform.localPosition = Vector3.zero;
                            po.transform.position = po.transform.position.SetY(height);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Renders the current view into a texture for the result screen, only while the tower is being
    /// torn down. The screenshot camera copies the main camera's position and zoom, waits one
    /// frame, and renders at screen size with the height capped by maxScreenshotResolution.y.
    /// </summary>
    public IEnumerator TakeScreenshotRoutine()
    {
        // Builds the caption from the display name and the last score; scores of 1 or less get the
        // second line of text.
        screenshotDisplayer.SetSettings(Cloud.PlayerDisplayName + " scored", ((int)lastAttemptMarkerLine.Score).ToString(), (int)lastAttemptMarkerLine.Score > 1 ? "can you beat this?" : "yeah i know, i suck!");
        screenshotCamera.transform.parent.gameObject.SetActive(true);
        if (mState == State.Destroying)
        {
            screenshotCamera.gameObject.SetActive(true);
            screenshotCamera.transform.position = mainCamera.transform.position;
            screenshotCamera.orthographicSize = mainCamera.orthographicSize;
            // Scales the camera object with zoom, so its children keep their size on screen: an
            // orthographic size of 20 against a minimum of 10 gives scale 2.
            screenshotCamera.transform.localScale = (screenshotCamera.orthographicSize / minOrthographicZoomSize).FillVector3();
            yield return null;
            Point renderingResolution = new Point(Screen.width, Screen.height);
            if (Screen.height > maxScreenshotResolution.y)
            {
                // A 1080 by 2400 screen with a cap of 1920 renders at 864 by 1920.
                renderingResolution = new Point((int)(maxScreenshotResolution.y / Screen.height * Screen.width), (int)maxScreenshotResolution.y);
            }

            screenshotCamera.targetTexture = new RenderTexture(renderingResolution.x, renderingResolution.y, 24);

            TookScreenshot(screenshotCamera.targetTexture.ToTexture2D(screenshotCamera, new Point(renderingResolution.x, renderingResolution.y)));

            // The render texture is only needed for the capture, so it is destroyed once the
            // texture has been handed on.
            Destroy(screenshotCamera.targetTexture);
            screenshotCamera.transform.parent.gameObject.SetActive(false);
        }
    }

    private void TookScreenshot (Texture texture)
    {
        screenshotDisplayer.ShowScreenshot(texture);
    }

    /// <summary>
    /// Score times brickHeight above the ground level: with ground 0.5 and height 1, score 10 sits
    /// at y 10.5.
    /// </summary>
    public float GetHeightByScore(float score)
    {
        return score * brickHeight + mGroundLevel;
    }

    /// <summary>
    /// Turns the bottom and top canvas edges into world y and then into integer scores. With
    /// brickHeight 1 and mGroundLevel 0.5, a lower border at y 3.4 gives (int)2.9 = 2, and because
    /// 3.4 is above 3 the minimum becomes 3.
    /// </summary>
    private RangeInt GetVisibleScoreValueRange()
    {
        Vector3 lowerBorderInWorldSpace = mainCamera.ScreenToWorldPoint(new Vector3(0, (canvas.pivot.y - canvas.rect.height), 0));
        Vector3 upperBorderInWorldSpace = mainCamera.ScreenToWorldPoint(new Vector3(0, canvas.rect.height, 0));


        int min = (int)(lowerBorderInWorldSpace.y / brickHeight - mGroundLevel);
        int max = (int)(upperBorderInWorldSpace.y / brickHeight - mGroundLevel);
        return new RangeInt(lowerBorderInWorldSpace.y > (int)lowerBorderInWorldSpace.y ? min + 1 : min, max);
    }
    #endregion
    #region RESTART
    /// <summary>
    /// Starts a fresh run after a teardown. It resets the speed, streaks, pitch and power-up
    /// prices, lets the average and best lines break again, and launches the first moving brick
    /// while the camera zooms to the rebuilt tower.
    /// </summary>
    private void OnRestart()
    {
        towerHeight = ActualBrick.transform.position.y + brickHeight * 2f;
        mCurrentSpeedMultiplicator = 1f;
        FlyInNextPlayerBrick(towerHeight * zoomOutFactor / transform.localScale.y * 0.5f);
        StartCoroutine(CameraZoomOut());

        // The background effect chance follows the last score through the two ranges, or is forced
        // to 1 when testing.
        backgroundEffects.visibilityPropability = testingBackgroundEffects ? 1f : visibilityPropabilityRange.ValueFromPercent(visibilityPropabilityHeightRange.PercentFromValue(lastAttemptMarkerLine.Score));
        backgroundEffects.effectIntensity = backgroundEffects.visibilityPropability;
        backgroundEffects.StartEffectLoop();

        mState = State.Playing;

        mPlayerIsBelowBest = false;
        mLastBestScore = 0f;
        mBrickWidthSum = 0f;
        mPerfectInRow = 0;
        mMissplacedInRow = 0;
        mSavedStateAtScore = 0f;
        mPitch = 1f;

        CloudOnce.Achievements.CoinRain.ResetLocalState();
        for (int i = 0; i < useables.Count; i++)
        {
            useables[i].ResetToStartPrice();
        }
        RefreshUseables();
        averageMarkerLine.BrokeLineReset();
        yourBestMarkerLine.BrokeLineReset();
        // A new run starts under a best that stands still, so passing it fires again.
        yourBestMarkerLine.SetScore(yourBestMarkerLine.Score, true);
        Game.Instance.AnalyticsGameStart();
    }

    /// <summary>
    /// Kept in mRestartCoroutine so a tap during the teardown can stop it in FastRestart.
    /// </summary>
    public void Restart()
    {
        mRestartCoroutine = StartCoroutine(RestartRoutine());
    }

    /// <summary>
    /// Same result as RestartRoutine without the waits. With no saved state it ends the show at
    /// once: it stops both teardown coroutines, dissolves every cut piece and removes all player
    /// bricks in one pass. With a saved state it only cuts back to the saved brick and clears the
    /// save.
    /// </summary>
    private void FastRestart()
    {
        if (mSavedStateAtScore == 0)
        {
            for (int i = 0; i < useables.Count; i++)
            {
                useables[i].SetPurchaseable(false);
            }

            StartCoroutine(CameraZoomOut());
            // Alpha 0 means no screenshot is on display yet for this run, so one is taken now.
            if (screenshotDisplayer.canvasGroup.alpha == 0f)
            {
                StartCoroutine(TakeScreenshotRoutine());
            }
            if (mRestartCoroutine != null)
            {
                StopCoroutine(mRestartCoroutine);
            }

            if (mRemoveBrokeBricksCoRoutine != null)
            {
                StopCoroutine(mRemoveBrokeBricksCoRoutine);
            }

            for (int i = brokeBricks.Count - 1; i >= 0; i--)
            {
                brokeBricks[i].Dissolve();
            }

            backgroundEffects.End();
        }
        // Removes from the top down. With the saved index at 12 and 20 bricks, indices 19 to 12 go
        // and the break leaves 0 to 11.
        for (int i = bricks.Count - 1; i > mLastRealGroundBrick; i--)
        {
            bricks[i].Dissolve();
            // Ground bricks from a compression are removed too, but were never counted.
            if (!bricks[i].groundBrick)
            {
                playerBrickCounter--;
            }
            bricks.RemoveAt(i);

            if (mSavedStateAtScore > 0 && mSavedStateBrickIndex >= i)
            {
                break;
            }
        }

        if (mSavedStateAtScore == 0)
        {
            // The base brick created here is what OnRestart's fly-in stacks on.
            PopWaitingCoins();
            CreateNextBrick();
        }

        RefreshUseables();

        if (mSavedStateAtScore == 0)
        {
            OnRestart();
        }
        else
        {
            Debug.Log("RESET");
            savedStateLine.Hide();
            mSavedStateAtScore = 0;
        }
    }

    /// <summary>
    /// Called for a coin that was collected, so PopWaitingCoins no longer returns it to the pool.
    /// </summary>
    public void SetCoinNotWaiting (PoolObject poolObject)
    {
        mWaitingCollectableCoins.Remove(poolObject);
    }

    private void PopWaitingCoins ()
    {
        for (int i = 0; i < mWaitingCollectableCoins.Count; i++)
        {
            mWaitingCollectableCoins[i].Pop();
        }

        mWaitingCollectableCoins.Clear();
    }

    /// <summary>
    /// The slow teardown after a miss. Without a saved state it sets Destroying, locks the
    /// power-ups, zooms out, takes the screenshot, and removes cut pieces and bricks one by one
    /// before starting a new run. With a saved state it only removes bricks down to the saved one
    /// and flies in a new brick from there.
    /// </summary>
    public IEnumerator RestartRoutine()
    {
        if (mSavedStateAtScore == 0)
        {
            mState = State.Destroying;
            for (int i = 0; i < useables.Count; i++)
            {
                useables[i].SetPurchaseable(false);
            }

            StartCoroutine(CameraZoomOut());
            // Above the firework height the screenshot waits so the fireworks from
            // StopMovingRoutine are in the picture.
            if (lastAttemptMarkerLine.Score > minHeightForFireworkAtFinish)
            {
                yield return new WaitForSeconds(waitTimeBeforeRestart * screenshotwaitTimeFraction);
                yield return TakeScreenshotRoutine();
                yield return new WaitForSeconds(waitTimeBeforeRestart * (1f - screenshotwaitTimeFraction));
            }
            else
            {
                yield return TakeScreenshotRoutine();
            }

            // Cut pieces dissolve in parallel while the tower is removed below.
            mRemoveBrokeBricksCoRoutine = StartCoroutine(RemoveBrokeBricksRoutine());
            backgroundEffects.DimOut();
        }
        // Waits until the tower has been removed before a new base brick is made.
        yield return RemoveBricksRoutine();

        if (mSavedStateAtScore == 0)
        {
            PopWaitingCoins();
            CreateNextBrick();
        }

        RefreshUseables();

        if (mSavedStateAtScore == 0)
        {
            OnRestart();
        }
        else
        {
            // Resumes from the saved brick: the brick removed at the saved index is replaced by a
            // new moving brick.
            FlyInNextPlayerBrick(1);
            savedStateLine.Hide();
            mSavedStateAtScore = 0;
        }
    }

    /// <summary>
    /// Spreads removeTime over the cut pieces: 2 seconds over 8 pieces is 0.25 seconds each. With
    /// no pieces the step is infinite but the loop does not run.
    /// </summary>
    private IEnumerator RemoveBrokeBricksRoutine()
    {
        float timeStep = removeTime / brokeBricks.Count;
        for (int i = brokeBricks.Count - 1; i >= 0; i--)
        {
            brokeBricks[i].Dissolve();
            yield return new WaitForSeconds(timeStep);
        }

        // Waits until the broken bricks have destroyed themselves, dropping each from the list,
        // before clearing it.
        while (brokeBricks.Count > 0)
        {
            brokeBricks.RemoveAll(brick => brick == null);
            yield return new WaitForEndOfFrame();
        }

        brokeBricks.Clear();
    }

    /// <summary>
    /// Divides removeTime by every brick, ground bricks included, so with removeTime 2, ten ground
    /// bricks and ten player bricks each removal waits 0.1 seconds and the whole teardown takes
    /// about 1 second.
    /// </summary>
    private IEnumerator RemoveBricksRoutine()
    {
        float timeStep = removeTime / bricks.Count;
        for (int i = bricks.Count - 1; i > mLastRealGroundBrick; i--)
        {
            bricks[i].Dissolve();
            if (!bricks[i].groundBrick)
            {
                playerBrickCounter--;
            }
            bricks.RemoveAt(i);

            // Stops after removing the brick at the saved index, which keeps every brick that was
            // placed before the save.
            if (mSavedStateAtScore > 0 && mSavedStateBrickIndex >= i)
            {
                break;
            }
            yield return new WaitForSeconds(timeStep);
        }

        mBrickToBrokeBrickConnection.Clear();
    }
    #endregion

    /// <summary>
    /// Sets the singleton, restores saved UI state, and sizes the ground from the screen. The
    /// ground width is the negated world x of the canvas's left edge, and the ground and effect
    /// objects are scaled by the inverse of the canvas scale factor.
    /// </summary>
    private void Awake()
    {
        kInstance = this;
        LoadTutorialStates();
        LoadCollapsePanelState();
        calculatedGroundBrickSize = -mainCamera.ScreenToWorldPoint(CommonFunction.GetPositionSnappedOnRectangleBorders(RectangleSides.LEFT, canvas.rect.size)).x;
        float fac = (1f / canvasScaler.scaleFactor);
        groundBricks.transform.localScale = groundBricks.transform.localScale.SetX(calculatedGroundBrickSize * fac);
        effectZoomScaleTarget.transform.localScale = fac.FillVector3();
    }

    private float calculatedGroundBrickSize;
    /// <summary>
    /// Only in play mode: clears the rank text, picks the first fly-in side at random, starts the
    /// ad timer and, for testing, resets every achievement.
    /// </summary>
    public void PrepareGame()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        currentRankDisplay.text = string.Empty;
        lastStartDirectionLeft = UnityEngine.Random.Range(0, 2) == 0;
        advertismentTime = Time.unscaledTime;

        if (resetAchievementsOnStart)
        {
            UnifiedAchievement[] achievements = Achievements.All;
            foreach (UnifiedAchievement unifiedAchievement in achievements)
            {
                unifiedAchievement.ResetLocalState();
                unifiedAchievement.UpdateData(false, 0d, false);
            }
        }
    }

    /// <summary>
    /// Fills the lower view with (int)(orthographicSize / brickHeight) ground bricks, so size 10
    /// and height 1 give 10. It then fixes mGroundLevel and adds one player base brick at x 0. That
    /// brick does not move; the first tap finds it aligned with the ground, counts it as perfect
    /// and starts the first fly-in.
    /// </summary>
    public void InitializeGame()
    {
        float fac = mainCamera.orthographicSize / brickHeight;
        maxLevelWidth = calculatedGroundBrickSize;

        for (int i = 0; i < (int)fac; i++)
        {
            CreateNextBrick(true);
        }
        // Later teardowns keep everything up to this index.
        mLastRealGroundBrick = bricks.Count - 1;

        SetBrickColors(colorPaletteScreen.StartColorPalette.colors, colorPaletteScreen.StartColorPalette.stepsBetweenColors);
        // The centre of the top ground brick plus half a brick is its top face, which becomes
        // score zero.
        mGroundLevel = ActualBrick.transform.position.y + brickHeight * 0.5f;

        if (blocksBuiltOnStart > 0)
        {
            for (int i = 0; i < blocksBuiltOnStart; i++)
            {
                CreateNextBrick(false);
            }
        }

        CreateNextBrick();
        coinAttractor.AddCoins(coinsOnStart);

        StartCoroutine(Welcome());
    }

    /// <summary>
    /// Waits briefly and for Game's coin date load, then gives the entrance tutorial to players
    /// with no game time and a welcome message to everyone else.
    /// </summary>
    private IEnumerator Welcome()
    {
        yield return new WaitForSeconds(0.5f);
        yield return Game.Instance.LoadLastReceivedCoinsDateRoutine();

        if (Game.Instance.GameTime == 0f)
        {
            yield return ShowEntrenceTutorial();
        }
        else
        {
            ShowWelcomeText();
        }
    }

    /// <summary>
    /// Keeps the handle so IsInsideTutorial is true until the routine clears it.
    /// </summary>
    public void StartChangeColorTutorial()
    {
        mTutorialRoutine = StartCoroutine(ChangeColorTutorialRoutine());
    }

    /// <summary>
    /// Play is switched to Tutorial so that taps do nothing until the palette screen is opened; then
    /// the earlier state is restored unless play has moved on meanwhile.
    /// </summary>
    private IEnumerator ChangeColorTutorialRoutine()
    {
        // The message display time is set to 0 while the prompt waits and is restored from this
        // copy afterwards.
        float displayTime = messageJumpInJumpOut.displayTime; 
        State savedState = mState;
        mState = State.Tutorial;

        messageText.text = changeColorTutorialText;
        messageJumpInJumpOut.displayTime = 0f;
        messageJumpInJumpOut.Show();

        // The help box may grow to 2 around the menu button; it is set back to 1.5 for the colour
        // item.
        helpBox.scaleRange.max = 2f;
        yield return helpBox.ShowSelectionWaitForInput(changeColorMenuButton.gameObject, false, 0f, null, changeColorMenuButton.onClick, 0f);
        // The purchase may have to wait for coins, so play is not held meanwhile.
        if (mState == State.Tutorial)
        {
            mState = savedState;
        }
        messageJumpInJumpOut.Hide();
        messageJumpInJumpOut.displayTime = displayTime;
        helpBox.scaleRange.max = 1.5f;
        // The selection waits after the palette screen's show duration, so it appears once the
        // screen has opened.
        yield return helpBox.ShowSelectionWaitForInput(tutorialColorUseable.gameObject, false, 0f, null, tutorialColorUseable.button.onClick, colorPaletteScreen.jumpOutJumpIn.showDuration);

        messageText.text = changeColorTutorialFinishedText;
        messageJumpInJumpOut.displayTime = 5f;
        messageJumpInJumpOut.Show();      
        // Persisted through the property setter, so the tutorial is not offered again.
        ColorTutorialDone = true;

        mTutorialRoutine = null;
    }

    /// <summary>
    /// Points at the power-up menu button, then at the slow-down button, waiting for a click on
    /// each. It leaves mState as it is.
    /// </summary>
    private IEnumerator SlowDownTutorial()
    {      
        float displayTime = messageJumpInJumpOut.displayTime;

        messageText.text = slowDownTutorialText;
        messageJumpInJumpOut.displayTime = 0f;
        messageJumpInJumpOut.Show();

        yield return helpBox.ShowHelpBoxRoutine(powerUpMenuButton.gameObject, string.Empty, string.Empty, string.Empty, true, false, false, 0f, null, powerUpMenuButton.onClick);
        messageJumpInJumpOut.Hide();
        messageJumpInJumpOut.displayTime = displayTime;
        yield return helpBox.ShowHelpBoxRoutine(slowDownButton.gameObject, string.Empty, string.Empty, string.Empty, true, false, false, 0f, null, slowDownButton.onClick);

        mTutorialRoutine = null;
    }

    /// <summary>
    /// Keeps the handle so IsInsideTutorial is true until the routine clears it.
    /// </summary>
    public void StartOpenPowerUpMenuTutorial()
    {
        mTutorialRoutine = StartCoroutine(OpenMoveableMenuTutorial());
    }

    /// <summary>
    /// Guides through the power-up menu. If the panel is collapsed it first waits for the menu
    /// button, then shows scrolling by pushing the scroll view up and down. It shows each of the
    /// four power-up buttons for 3.5 seconds with its own text, collapses the panel, and marks the
    /// tutorial done. Play is held in Tutorial meanwhile.
    /// </summary>
    private IEnumerator OpenMoveableMenuTutorial()
    {
        float displayTime = messageJumpInJumpOut.displayTime;

        State savedState = mState;
        mState = State.Tutorial;

        if (useableCollapsePanel.CollapseState == CollapsablePanel.State.Collapsed)
        {
            messageText.text = powerUpTutorialText;
            messageJumpInJumpOut.displayTime = 0f;
            messageJumpInJumpOut.Show();

            yield return helpBox.ShowSelectionWaitForInput(moveableItemsButtonPosition.gameObject, false, 0f, null, powerUpMenuButton.onClick, 0f);
            yield return messageJumpInJumpOut.HideRoutine();

        }
        messageText.text = powerUpMovementTutorialText;
        messageJumpInJumpOut.displayTime = 6f;
        messageJumpInJumpOut.Show();

        yield return new WaitForSeconds(3f);

        // Scroll velocity is set directly, so the list slides up for a second and then down,
        // showing that it can be scrolled.
        powerUpMenuScrollRect.velocity = Vector2.up * 2000f;
        yield return new WaitForSeconds(1f);
        powerUpMenuScrollRect.velocity = Vector2.down * 2000;
        yield return new WaitForSeconds(1f);

        messageJumpInJumpOut.Hide();

        yield return new WaitForSeconds(2f);
        // Expanded again between steps, so each highlighted button is on screen.
        yield return useableCollapsePanel.ExpandRoutine();

        messageJumpInJumpOut.displayTime = 0f;
        messageText.text = slowDownTutorialText;
        messageJumpInJumpOut.Show();
        yield return helpBox.ShowHelpBoxRoutine(slowDownButton.gameObject, string.Empty, string.Empty, string.Empty, false, false, false, 0f, null, null);
        yield return new WaitForSeconds(3.5f);
        yield return helpBox.HideHelpBoxRoutine();
        messageJumpInJumpOut.Hide();
        yield return new WaitForSeconds(0.5f);
        yield return useableCollapsePanel.ExpandRoutine();

        messageText.text = compressTutorialText;
        messageJumpInJumpOut.Show();
        yield return helpBox.ShowHelpBoxRoutine(compressButton.gameObject, string.Empty, string.Empty, string.Empty, false, false, false, 0f, null, null);
        yield return new WaitForSeconds(3.5f);
        yield return helpBox.HideHelpBoxRoutine();
        messageJumpInJumpOut.Hide();
        yield return new WaitForSeconds(0.5f);
        yield return useableCollapsePanel.ExpandRoutine();

        messageText.text = saveStateTutorialText;
        messageJumpInJumpOut.Show();
        yield return helpBox.ShowHelpBoxRoutine(saveStateButton.gameObject, string.Empty, string.Empty, string.Empty, false, false, false, 0f, null, null);
        yield return new WaitForSeconds(3.5f);
        yield return helpBox.HideHelpBoxRoutine();
        messageJumpInJumpOut.Hide();
        yield return new WaitForSeconds(0.5f);
        yield return useableCollapsePanel.ExpandRoutine();

        messageText.text = extendTutorialText;
        messageJumpInJumpOut.Show();
        yield return helpBox.ShowHelpBoxRoutine(extendButton.gameObject, string.Empty, string.Empty, string.Empty, false, false, false, 0f, null, null);
        yield return new WaitForSeconds(3.5f);
        yield return helpBox.HideHelpBoxRoutine();
        messageJumpInJumpOut.Hide();
        yield return new WaitForSeconds(0.5f);
        yield return useableCollapsePanel.ExpandRoutine();

        messageText.text = powerUpMenuTutorialFinishedText;
        messageJumpInJumpOut.Show();
        yield return new WaitForSeconds(5f);

        yield return messageJumpInJumpOut.HideRoutine();
        yield return useableCollapsePanel.CollapseRoutine();
        messageJumpInJumpOut.displayTime = displayTime;

        helpBox.HideHelpBox();
        // Persisted through the property setter, so it is saved to PlayerPrefs.
        PowerUpMenuMovementTutorialDone = true;

        mTutorialRoutine = null;
        Debug.Log("current state: " + mState);
        Debug.Log("saved state: " + savedState);
        // A restart during the tutorial has already set the state play is in.
        if (mState == State.Tutorial)
        {
            mState = savedState;
        }
        Debug.Log("current state: " + mState);
    }

    private void ShowWelcomeText()
    {
        messageText.text = welcomeText.Random();
        messageJumpInJumpOut.Show();
    }

    /// <summary>
    /// Shows every text but the last for one second each, one after another, then keeps the last
    /// text up until the game button is clicked. It needs at least one text, because the last index
    /// is read directly.
    /// </summary>
    private IEnumerator ShowEntrenceTutorial()
    {
        float displayTime = messageJumpInJumpOut.displayTime;      
        for (int i = 0; i < entranceTutorialText.Length - 1; i++)
        {
            messageText.text = entranceTutorialText[i];
            messageJumpInJumpOut.displayTime = 1f;
            yield return messageJumpInJumpOut.ShowRoutine();
        }

        messageText.text = entranceTutorialText[entranceTutorialText.Length - 1];
        messageJumpInJumpOut.displayTime = 0f;
        messageJumpInJumpOut.Show();

        UnityAction action = new UnityAction(() =>
        {
            // Removes every listener added to the button through code, this one included, so the
            // handler runs only once.
            gameButton.onClick.RemoveAllListeners();
            messageJumpInJumpOut.Hide();
            messageJumpInJumpOut.displayTime = displayTime;
        });
        gameButton.onClick.AddListener(action);
    }

    /// <summary>
    /// Makes one brick and stacks it on the top of the tower. A ground brick goes under
    /// groundBricks at width 1 and is not counted. A player brick takes the width of the top brick,
    /// or startBrickWidth when the top is ground, and is counted for the tower achievements.
    /// </summary>
    private Brick CreateNextBrick(bool ground = false, bool customBrickColor = false, int insertIndex = -1)
    {
        Brick bInstance = Instantiate(brickPrefab);
        if (ground)
        {
            bInstance.transform.SetParent(groundBricks.transform);
        }
        else
        {
            bInstance.transform.SetParent(parentOfBricks.transform);
        }
        if (ground)
        {
            bInstance.transform.localScale = new Vector3(1f, brickHeight, 1f);
        }
        else
        {
            playerBrickCounter++;
            // After a cut the next brick starts at the reduced width, so the tower keeps
            // narrowing.
            if (ActualBrick != null && !ActualBrick.groundBrick)
            {
                bInstance.transform.localScale = new Vector3(ActualBrick.transform.localScale.x, brickHeight, 1f);
            }
            else
            {
                bInstance.transform.localScale = new Vector3(startBrickWidth, brickHeight, 1f);
            }
            // The new brick is not counted: creating the 61st player brick reports 60 for the
            // GigantTower60 achievement.
            int playerBrickCount = playerBrickCounter - 1;
            AchievementHelper.Increment(CloudOnce.Achievements.GigantTower60, playerBrickCount, 60, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
            AchievementHelper.Increment(CloudOnce.Achievements.UltimateTower100, playerBrickCount, 100, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
            mBrickWidthSum += bInstance.transform.localScale.x;
        }

        if (bricks.Count != 0)
        {
            // Each brick sits one brickHeight above the current top. The first brick sits at the
            // bottom of the view: with orthographic size 10 its centre is at -9.5.
            bInstance.transform.localPosition = new Vector3(0f, ActualBrick.transform.localPosition.y + brickHeight, 0f);
        }
        else
        {
            bInstance.transform.localPosition = new Vector3(0f, -mainCamera.orthographicSize + brickHeight / 2, 0f);
        }
        bInstance.groundBrick = ground;
        bInstance.customColorBrick = customBrickColor;

        bInstance.SpriteRenderer.material = brickMaterial;
        if (customBrickColor)
        {
            bInstance.SpriteRenderer.color = this.customBrickColor;
        }
        else
        {
            // Colour comes from bricks.Count, which is the new brick's index when it is appended.
            bInstance.SpriteRenderer.color = GetColorByBrickNumber(bricks.Count);
        }

        // -1 appends; any other value inserts at that index and moves the bricks above it up.
        if (insertIndex == -1)
        {
            bricks.Add(bInstance);
        }
        else
        {
            bricks.Insert(insertIndex, bInstance);
        }

        // The bottom brick places the ground fire, tints it with the brick's colour, and sets the
        // fire's radius to half the brick's width.
        if (bricks.Count == 1)
        {
            groundFireParticleSystem.transform.localPosition = bInstance.transform.localPosition;
            var main = groundFireParticleSystem.main;
            ParticleSystem.MinMaxGradient startColor = main.startColor;
            startColor.color = bInstance.SpriteRenderer.color;
            main.startColor = startColor;
            var shape = groundFireParticleSystem.shape;
            shape.radius = bInstance.transform.localScale.x * 0.5f;
        }

        return bInstance;
    }

    /// <summary>
    /// Adds the next moving brick. It rolls for a coin, speeds the game up, moves the camera to the
    /// new top, refreshes the player lines, and slides the brick in from outside the view. The last
    /// attempt line is measured before the brick exists, so it reads from the brick under the
    /// current top.
    /// </summary>
    public void FlyInNextPlayerBrick(float scale = 1f)
    {
        SetLastAttemptLine(-1);
        mState = State.Playing;
        Brick bInstance = CreateNextBrick();

        float probability = coinProbability * mCurrentSpeedMultiplicator * mPitch;
        AchievementHelper.Increment(CloudOnce.Achievements.CoinRain, probability, 1, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        // The chance can exceed 1 at high speed and pitch, and then a coin always spawns.
        if (probability >= UnityEngine.Random.Range(0f, 1f))
        {
            PoolObject coin = coinPool.Pop();
            Coin c = coin.GetComponent<Coin>();
            c.spriteRenderer.sortingOrder = -1;

            coin.transform.localScale = Vector3.one;
            float randomRange = LastBrick.transform.localScale.x * 0.5f;
            // The coin lands one brick above the new brick, at a random x within half the width of
            // the brick below around that brick's x.
            coin.transform.position = bInstance.transform.position + new Vector3(LastBrick.transform.position.x + UnityEngine.Random.Range(-randomRange, randomRange), brickHeight, 0f);
            coin.transform.localPosition = coin.transform.localPosition.SetZ(0f);

            mWaitingCollectableCoins.Add(coin);
        }

        mCurrentSpeedMultiplicator += movingSpeedIncreaseStep;
        AchievementHelper.Increment(CloudOnce.Achievements.SuperSpeed, mCurrentSpeedMultiplicator, 2, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        // The camera follows the new top for one second, updating the UI every frame.
        mainCamera.transform.DOMoveY(ActualBrick.transform.position.y, 1f).OnUpdate(UpdateUI);
        PreparePlayerScoreLines();

        float dir;
        // When the flag is true the brick starts just past the right edge of the minimum view and
        // moves left: at minimum size 10 and width 1.4 it starts at x 10.7.
        if (lastStartDirectionLeft)
        {
            dir = minOrthographicZoomSize + bInstance.transform.localScale.x / 2f;
        }
        else
        {
            dir = -minOrthographicZoomSize - bInstance.transform.localScale.x / 2f;
        }
        Vector3 lPos = bInstance.transform.localPosition;
        bInstance.transform.localPosition = new Vector3(dir, lPos.y, lPos.z);

        if (lastStartDirectionLeft)
        {
            actualRunningTween = bInstance.transform.DOLocalMoveX(-movingDistance / 2f, flyInDuration / mCurrentSpeedMultiplicator).SetEase(flyInEase).OnComplete(Move);
        }
        else
        {
            actualRunningTween = bInstance.transform.DOLocalMoveX(movingDistance / 2f, flyInDuration / mCurrentSpeedMultiplicator).SetEase(flyInEase).OnComplete(Move);
        }

        // The next fly-in comes from the other side. The first sweep after arrival goes to the
        // opposite end, because Move reads the flipped flag.
        lastStartDirectionLeft = !lastStartDirectionLeft;
        lastMoveDirectionLeft = lastStartDirectionLeft;
    }

    private bool lastMoveDirectionLeft = true;
    private bool lastStartDirectionLeft = true;

    private float mBrickWidthSum = 0f;

    /// <summary>
    /// Sweeps ActualBrick between -movingDistance/2 and +movingDistance/2. Each sweep chains the
    /// next through OnComplete, so the movement runs until the tween is killed, and each sweep uses
    /// the speed as it stands when the sweep starts.
    /// </summary>
    private void Move()
    {
        if (lastMoveDirectionLeft)
        {
            actualRunningTween = ActualBrick.transform.DOLocalMoveX(-movingDistance / 2f, movingDuration / mCurrentSpeedMultiplicator).SetEase(movementEase).OnComplete(Move);
        }
        else
        {
            actualRunningTween = ActualBrick.transform.DOLocalMoveX(movingDistance / 2f, movingDuration / mCurrentSpeedMultiplicator).SetEase(movementEase).OnComplete(Move);
        }

        lastMoveDirectionLeft = !lastMoveDirectionLeft;
    }

    /// <summary>
    /// Matches the canvas scale to the zoom: minimum 10 against orthographic size 20 gives 0.5.
    /// During play it also fades coins and player lines by their distance from the camera. The
    /// average line breaks once when LastBrick reaches it, until OnRestart resets it.
    /// </summary>
    private void UpdateUI()
    {
        canvasScaler.scaleFactor = minOrthographicZoomSize / mainCamera.orthographicSize;
        mCameraScaleFactor = canvasScaler.scaleFactor;

        if (mState == State.Playing)
        {
            for (int i = 0; i < coinPool.ActiveObjects.Count; i++)
            {
                Collectable coin = coinPool.ActiveObjects[i].GetComponent<Collectable>();
                coin.RefreshCollectableVisibility(Mathf.Abs(coin.transform.position.y - mainCamera.transform.position.y));
            }

            for (int i = 0; i < visiblePlayerScoreLines.Count; i++)
            {
                visiblePlayerScoreLines[i].RefreshLineVisibility(Mathf.Abs(visiblePlayerScoreLines[i].transform.position.y - brickHeight * 0.5f - mainCamera.transform.position.y));
            }

            averageMarkerLine.RefreshLineVisibility(Mathf.Abs(averageMarkerLine.transform.position.y - brickHeight * 0.5f - mainCamera.transform.position.y));
            // Breaks only when an average exists (score above 0) and has not been broken this run.
            if (LastBrick.transform.position.y >= averageMarkerLine.transform.position.y && !averageMarkerLine.BrokeLine && averageMarkerLine.Score > 0)
            {
                PoolObject brokeLineEffect = brokeLineEffectPool.Pop();
                ParticleEmitterSettingsGroup particleSetting = brokeLineEffect.GetComponent<ParticleEmitterSettingsGroup>();
                for (int i = 0; i < particleSetting.particleEmitterSettingArray.Length; i++)
                {
                    var shape = particleSetting.particleEmitterSettingArray[i].targetParticleSystem.shape;
                    // The burst spans the canvas width in world units, at the average line's
                    // height.
                    shape.radius = canvas.rect.width * canvas.transform.localScale.x;
                    particleSetting.transform.position = particleSetting.transform.position.SetY(averageMarkerLine.transform.position.y);
                }

                averageMarkerLine.SetLineBroken();
                particleSetting.Burst();
                AudioPoolHelper.Play(clappingSounds.Random());

                ShootFirework();
                messageJumpInJumpOut.Hide(() =>
                {
                    messageText.text = beatAverageMessage.Random();
                    messageJumpInJumpOut.Show();
                });
                AchievementHelper.Unlock(CloudOnce.Achievements.OverAverage, result => achievementButton.AchievementUnlocked(result, string.Empty, achievementCoinReward), null);
            }
        }
    }

    /// <summary>
    /// Fires from a quarter of the canvas height below the camera centre, in world units.
    /// </summary>
    private void ShootFirework()
    {
        ShootFirework(mainCamera.transform.position.y - canvas.rect.height * 0.25f * canvas.transform.localScale.y);
    }

    private void ShootFirework (float fromHeightPos)
    {
        PoolObject firework = fireworkPool.Pop();
        firework.transform.position = new Vector3(0f, fromHeightPos, 0f);
        firework.transform.rotation = fireworkPool.instancingObject.transform.rotation;
        ParticleEmitterSetting particleEmitterSetting = firework.GetComponent<ParticleEmitterSetting>();
        // The firework comes from a pool, so old listeners are removed first and each burst plays
        // one sound per iteration.
        particleEmitterSetting.onBurstIteration.RemoveAllListeners();
        particleEmitterSetting.onBurstIteration.AddListener(PlayFireworkSound);
        particleEmitterSetting.Burst();
    }

    public void PlayFireworkSound()
    {
        AudioPoolHelper.Play(fireworkSounds.Random(), fireworkSoundVolume.Random(0f), fireworkSoundPitch.Random(0.1f));
    }

    /// <summary>
    /// A new random sound is picked only on a cut and at the start of a streak, so a perfect streak
    /// keeps one sound while the pitch rises.
    /// </summary>
    private void PlayBrickStackSound()
    {
        if (mPerfectInRow <= 1)
        {
            lastBrickStackSound = sounds.Random();
        }
        AudioPool.Instance.Play(lastBrickStackSound, 1f, mPitch);
    }

    /// <summary>
    /// A miss counts toward the misplaced streak and ends the perfect streak.
    /// </summary>
    private void BreakFlow()
    {
        mMissplacedInRow++;
        mPerfectInRow = 0;
        // The pitch starts again from 1, and the next perfect streak picks a new sound.
        mPitch = 1f;

        // The streak achievements lose their local progress, so they have to be earned again from
        // zero.
        CloudOnce.Achievements.InRow10.ResetLocalState();
        CloudOnce.Achievements.InRow20.ResetLocalState();
        CloudOnce.Achievements.InRow25.ResetLocalState();
        CloudOnce.Achievements.InRow40.ResetLocalState();
        CloudOnce.Achievements.InRow50.ResetLocalState();
        AchievementHelper.Increment(CloudOnce.Achievements.MissplacedInRow3, mMissplacedInRow, 3, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        AchievementHelper.Increment(CloudOnce.Achievements.MissplacedInRow4, mMissplacedInRow, 4, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        AchievementHelper.Increment(CloudOnce.Achievements.MissplacedInRow5, mMissplacedInRow, 5, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
    }

    private void IncreasePitch()
    {
        // The check comes before the step, so the pitch can pass maxPitch by less than one
        // pitchStep.
        if (mPitch < maxPitch)
        {
            mPitch += pitchStep;
        }
    }

    public void ReceiveDailyCoins()
    {
        StartCoroutine(ReceiveDailyCoinsRoutine());
    }

    /// <summary>
    /// Picks a random package value, doubles it with the X2 package, and offers twice that through
    /// the rewarded video button: 80 becomes 160 and 320. The routine ends when the package panel
    /// is no longer visible.
    /// </summary>
    public IEnumerator ReceiveDailyCoinsRoutine()
    {
        int value = dailyPackageNormalValueRange.Random();
        if (CloudVariables.DailyCoinPackageX2)
        {
            value *= 2;
        }
        dailyPackageAchievementButton.SetValue(value);
        dailyPackageRewardedVideoAchievementButton.SetValue(value * 2);

        yield return dailyPackageJumpInJumpOut.ShowRoutine();
        dailyPackageAchievementButton.presentJumpInJumpOut.Show();
        yield return new WaitForSeconds(0.4f);
        dailyPackageRewardedVideoAchievementButton.presentJumpInJumpOut.Show();

        while (dailyPackageJumpInJumpOut.VisibilityState == JumpInJumpOut.State.Visible)
        {
            yield return null;
        }
    }

    #region IN GAME ITEM ACTIONS
    /// <summary>
    /// A tap is ignored while the moving brick, measured with LastBrick's width, lies entirely
    /// outside the canvas. During a fly-in from off screen, nothing happens until the brick enters
    /// the view.
    /// </summary>
    public void StopMoving()
    {
        float canvasWidth = canvas.rect.width * canvas.transform.localScale.x;
        if (((canvas.transform.position.x - canvasWidth * 0.5f) >= (ActualBrick.transform.localPosition.x + LastBrick.transform.localScale.x * 0.5f))
           || ((canvas.transform.position.x + canvasWidth * 0.5f) <= (ActualBrick.transform.localPosition.x - LastBrick.transform.localScale.x * 0.5f)))
        {
            return;
        }

        StartCoroutine(StopMovingRoutine());
    }

    /// <summary>
    /// Decides a tap. The brick hits if its centre is within one full LastBrick width of
    /// LastBrick's centre. A hit is cut or snapped and the next brick flies in; a miss makes the
    /// brick fall, may spawn presents and show an ad, and restarts the run. The lines are updated
    /// in both cases.
    /// </summary>
    public IEnumerator StopMovingRoutine()
    {
        if (ActualBrick.transform.localPosition.x <= (LastBrick.transform.localPosition.x + LastBrick.transform.localScale.x)
            && ActualBrick.transform.localPosition.x >= (LastBrick.transform.localPosition.x - LastBrick.transform.localScale.x))
        {
            effectActionRotator.Rotate(-1f);
            if (actualRunningTween != null)
            {
                actualRunningTween.Kill(false);
            }

            float diff = (ActualBrick.transform.localPosition.x - LastBrick.transform.localPosition.x);

            #region Achievements
            if (ActualBrick.transform.localScale.x <= maxStackWidthForEagleEyeAchievement)
            {
                AchievementHelper.Unlock(CloudOnce.Achievements.EagleEye, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
            }
            #endregion

            // The cut keeps the overlap. With LastBrick at x 0 and width 1.4, and the brick at x
            // 0.5, the kept brick moves to 0.25 with width 0.9, and a piece of width 0.5 falls at
            // 0.95. At x -0.5 everything mirrors: the brick moves to -0.25 and the piece falls at
            // -0.95.
            if (diff != 0 && Mathf.Abs(diff) > snappingTolerance)
            {
                BreakFlow();
                PlayBrickStackSound();
                Brick brokeUpBrick = Instantiate(brickPrefab);
                brokeBricks.Add(brokeUpBrick);
                mBrickToBrokeBrickConnection.Add(ActualBrick, brokeUpBrick);
                brokeUpBrick.transform.SetParent(parentOfBricks.transform);
                float h = diff / 2f;
                ActualBrick.transform.localPosition -= new Vector3(h, 0, 0);

                if (diff < 0)
                { 
                    ActualBrick.transform.localScale = new Vector3(LastBrick.transform.localScale.x + diff, ActualBrick.transform.localScale.y, ActualBrick.transform.localScale.z);                       
                    brokeUpBrick.transform.localPosition = new Vector3(ActualBrick.transform.localPosition.x - ActualBrick.transform.localScale.x / 2 + h, ActualBrick.transform.localPosition.y, ActualBrick.transform.localPosition.z); 
                }
                else
                {
                    ActualBrick.transform.localScale = new Vector3(LastBrick.transform.localScale.x - diff, ActualBrick.transform.localScale.y, ActualBrick.transform.localScale.z);
                    brokeUpBrick.transform.localPosition = new Vector3(ActualBrick.transform.localPosition.x + ActualBrick.transform.localScale.x / 2 + h, ActualBrick.transform.localPosition.y, ActualBrick.transform.localPosition.z);
                }

                brokeUpBrick.transform.localScale = new Vector3(Mathf.Abs(diff), ActualBrick.transform.localScale.y, ActualBrick.transform.localScale.z);
                SpriteRenderer brokeRenderer = brokeUpBrick.SpriteRenderer;
                brokeRenderer.material = brickMaterial;
                brokeRenderer.color = ActualBrick.SpriteRenderer.color;
                // Only the piece gets a rigidbody, so it falls under gravityScale while the kept
                // part stays in place.
                Rigidbody2D brokenRigidbody = brokeUpBrick.gameObject.AddComponent<Rigidbody2D>();
                brokenRigidbody.gravityScale = gravityScale;
                if (showDieAnimation)
                {
                    // The piece shrinks to nothing and is destroyed, which is why the cleanup code
                    // tests for null entries.
                    brokeUpBrick.transform.DOScale(0f, resizeDuration).OnComplete(() => { Destroy(brokeUpBrick.gameObject); });
                }
            }
            else
            {
                mPerfectInRow++;
                mMissplacedInRow = 0;
                CloudOnce.Achievements.MissplacedInRow3.ResetLocalState();
                CloudOnce.Achievements.MissplacedInRow4.ResetLocalState();
                CloudOnce.Achievements.MissplacedInRow5.ResetLocalState();
                AchievementHelper.Increment(CloudOnce.Achievements.InRow10, mPerfectInRow, 10, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
                AchievementHelper.Increment(CloudOnce.Achievements.InRow20, mPerfectInRow, 20, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
                AchievementHelper.Increment(CloudOnce.Achievements.InRow25, mPerfectInRow, 25, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
                AchievementHelper.Increment(CloudOnce.Achievements.InRow40, mPerfectInRow, 40, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
                AchievementHelper.Increment(CloudOnce.Achievements.InRow50, mPerfectInRow, 50, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);

                PlayBrickStackSound();
                // Within tolerance the brick is snapped onto LastBrick's x, so the width carries
                // over unchanged.
                ActualBrick.transform.localPosition = new Vector3(LastBrick.transform.localPosition.x, ActualBrick.transform.localPosition.y, ActualBrick.transform.localPosition.z);
                IncreasePitch();
            }

            towerHeight = ActualBrick.transform.position.y + brickHeight * 2f;
            backgroundEffects.visibilityPropability = testingBackgroundEffects? 1f : visibilityPropabilityRange.ValueFromPercent(visibilityPropabilityHeightRange.PercentFromValue(lastAttemptMarkerLine.Score));
            backgroundEffects.effectIntensity = backgroundEffects.visibilityPropability;
            // After this call LastBrick is the brick just placed, so the burst and coin collection
            // below act on it.
            FlyInNextPlayerBrick();
            PoolObject brokeLineEffect = brokeLineEffectPool.Pop();
            ParticleEmitterSettingsGroup particleSetting = brokeLineEffect.GetComponent<ParticleEmitterSettingsGroup>();
            for (int i = 0; i < particleSetting.particleEmitterSettingArray.Length; i++)
            {
                var shape = particleSetting.particleEmitterSettingArray[i].targetParticleSystem.shape;
                shape.radius = LastBrick.transform.localScale.x * 0.5f;
                // The burst sits on the bottom edge of the placed brick and is as wide as the
                // brick.
                particleSetting.transform.position = new Vector3(LastBrick.transform.position.x, LastBrick.transform.position.y - brickHeight * 0.5f, particleSetting.transform.position.z);
            }
            particleSetting.Burst();
            LastBrick.CollectCoins();   

            // Any screenshot from the previous run is hidden once play goes on.
            screenshotDisplayer.Hide();
        }
        else
        {
            // Presents appear only when no state is saved, because a saved state continues the run
            // instead of ending it.
            if (mSavedStateAtScore == 0)
            {                   
                if (lastAttemptMarkerLine.Score >= presentMinHeight)
                {
                    if (presentPropability >= UnityEngine.Random.Range(0f, 1f))
                    {
                        // The present holds a quarter of the score, rounded: 28 gives 7.
                        // SpawnPresent ignores a zero amount.
                        SpawnPresent((int)Mathf.Round(lastAttemptMarkerLine.Score / 4f), ActualBrick.transform, 1f);
                    }
                }

                if (lastAttemptMarkerLine.Score >= goldenPresentMinHeight)
                {
                    // A golden present also needs a rewarded video ad to be loaded.
                    if (goldenPresentPropability >= UnityEngine.Random.Range(0f, 1f) && GoogleMobileAds.Api.RewardBasedVideoAd.Instance.IsLoaded())
                    {
                        SpawnGoldenPresent();
                    }
                }                  
            }

            Rigidbody2D rigidBody2D = ActualBrick.gameObject.AddComponent<Rigidbody2D>();
            rigidBody2D.gravityScale = gravityScale;
            LevelEnd();

            // Without the ad-free version, an ad is shown once advertismentInterval has passed
            // since the last one. The routine waits for it before the restart, and the timer
            // starts again afterwards.
            if (!CloudVariables.AdFreeVersion && advertismentTime + advertismentInterval <= Time.unscaledTime)
            {
                yield return advertismentBreak.ShowRoutine();
                advertismentTime = Time.unscaledTime;
            }

            StartCoroutine(Game.Instance.LoadLastReceivedCoinsDateRoutine());

            #region achievements
            // playerBrickCounter still includes the base brick laid at restart and the brick that
            // fell, hence the minus 2.
            if (mPerfectInRow == playerBrickCounter - 2)
            {
                AchievementHelper.Unlock(CloudOnce.Achievements.PerfectUntilTheEnd, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
            }

            // Only the base brick and the fallen brick exist, so nothing was stacked.
            if (playerBrickCounter == 2)
            {
                AchievementHelper.Unlock(CloudOnce.Achievements.HeightOfOne, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
            }
            #endregion

            int iterations = 10;
            if (minHeightForFireworkAtFinish <= lastAttemptMarkerLine.Score)
            {
                AudioPoolHelper.Play(clappingSounds.Random());
                // Ten fireworks spread over the camera move time.
                StartCoroutine(CommonFunction.ExecuteLoop(ShootFirework, iterations, cameraMoveTime / iterations));
            }

            OnLoose.Invoke();
            Restart();

            //Analytics              
            Analytics.CustomEvent("GameLost", new Dictionary<string, object>()
                {
                { "playerID", Cloud.PlayerID },
                { "coins", CoinAttractor.Instance.Coins },
                { "adFreeVersion", CloudVariables.AdFreeVersion },
                { "gameTime", Time.time },
                { "best", Instance.yourBestMarkerLine.Score},
                { "current", Instance.lastAttemptMarkerLine.Score}
                });
            Game.Instance.AnalyticsGameEnd((int)lastAttemptMarkerLine.Score);             
            Game.Instance.SaveGameTime();
        }

        // The best line runs before the last line, so the beat-best check still reads the last
        // score from before this tap.
        SetBestAttemptLine(-1);
        SetLastAttemptLine(-1);
    }

    /// <summary>
    /// Offers the rounded last score as a golden present at the moving brick's position.
    /// </summary>
    public void SpawnGoldenPresent()
    {
        goldenPresentAchievementButton.SetValue((int)Mathf.Round(lastAttemptMarkerLine.Score));
        goldenPresentAchievementButton.transform.position = ActualBrick.transform.position.SetY(ActualBrick.transform.position.y);
        goldenPresent.ShowGoldenPresent();
        goldenPresentAchievementButton.presentJumpInJumpOut.Show();
    }

    /// <summary>
    /// An amount of zero creates no present.
    /// </summary>
    public void SpawnPresent (int amount, Transform spawnPosition, float size = 1f)
    {
        if(amount == 0)
        {
            return;
        }
        PoolObject present = presentPool.Pop();
        present.transform.localScale = size.FillVector3();      
        AchievementButton newGift = present.GetComponent<AchievementButton>();   
        newGift.SetValue(amount);
        newGift.transform.position = spawnPosition.transform.position;
    }

    /// <summary>
    /// Saves the auto-close toggle, whether the panel is collapsed, and the scroll position;
    /// LoadCollapsePanelState reads them back.
    /// </summary>
    public void SaveCollapsePanelState()
    {
        PlayerPrefs.SetInt("autoCloseToggleState", autoCloseToggle.isOn.ToInt());
        PlayerPrefs.SetInt("collapsePanelCollapsedState", (useableCollapsePanel.CollapseState == CollapsablePanel.State.Collapsed).ToInt());
        PlayerPrefs.SetFloat("collapsePanelPosition", collapsePanelScrollRect.verticalNormalizedPosition);
        PlayerPrefs.Save();
    }

    public void LoadCollapsePanelState()
    {
        // With nothing saved, the panel starts collapsed and auto-close is on.
        useableCollapsePanel.startState = PlayerPrefs.GetInt("collapsePanelCollapsedState", 1).ToBool() ? CollapsablePanel.State.Collapsed : CollapsablePanel.State.Expanded;
        collapsePanelScrollRect.verticalNormalizedPosition = PlayerPrefs.GetFloat("collapsePanelPosition", collapsePanelScrollRect.verticalNormalizedPosition);
        autoCloseToggle.isOn = PlayerPrefs.GetInt("autoCloseToggleState", 1).ToBool();
    }

    public void AutoCloseCollapsePanel()
    {
        if (autoCloseToggle.isOn)
        {
            useableCollapsePanel.Collapse();
        }
    }

    /// <summary>
    /// Adds to a running total kept in a cloud variable, which moves the three coin achievements
    /// forward.
    /// </summary>
    public void EarnedCoins(int count)
    {
        CloudOnce.CloudVariables.EarnedCoins += count;
        AchievementHelper.Increment(CloudOnce.Achievements.EarnedCoins500, CloudVariables.EarnedCoins, 500, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        AchievementHelper.Increment(CloudOnce.Achievements.EarnedCoins2000, CloudVariables.EarnedCoins, 2000, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        AchievementHelper.Increment(CloudOnce.Achievements.EarnedCoins10000, CloudVariables.EarnedCoins, 10000, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
    }
    #endregion

    #region POWER UPS
    /// <summary>
    /// Lowers the speed by 0.2 for each use; a use that would take it to zero or below is refused.
    /// Tween durations are divided by it.
    /// </summary>
    public bool SlowDown(Useable useable)
    {
        // 0.001 absorbs the float error of the 0.2 steps: five uses from 1 leave 3e-8, not 0.
        if (mCurrentSpeedMultiplicator - 0.2f < 0.001f)
        {
            return false;
        }
        mCurrentSpeedMultiplicator -= 0.2f;

        Analytics.CustomEvent("UsePowerup", new Dictionary<string, object>()
                {
                    { "playerID", Cloud.PlayerID },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "current", Instance.lastAttemptMarkerLine.Score},
                    { "uniqueID", useable.ID},
                    { "price", useable.price},
                    { "buyCount", useable.BuyCount},
                    { "currentStackCount", useable.StackCount},
                    { "powerupType", "SlowDown" }
                });
        return true;
    }

    /// <summary>
    /// Widens the next brick. A width below sizeRange.min jumps to the minimum; otherwise 0.2 is
    /// added, and a use that would reach sizeRange.max is refused. With a range of 0.5 to 1.4: 0.3
    /// becomes 0.5, 0.9 becomes 1.1, and 1.3 is refused. The moving brick is replaced by a wider
    /// one set on LastBrick's x, and a new moving brick of that width flies in above it.
    /// </summary>
    public bool ExtendGameAction(Useable useable, RangeFloat sizeRange)
    {
        Brick actualBrick = ActualBrick;
        float newScale = actualBrick.transform.localScale.x;
        if (actualBrick.transform.localScale.x < sizeRange.min)
        {
            newScale = sizeRange.min;
        }
        else
        {
            newScale = actualBrick.transform.localScale.x + 0.2f;

            if (newScale >= sizeRange.max)
            {
                newScale = sizeRange.max;
                return false;
            }
        }

        // The moving brick is destroyed and uncounted first, so the new brick is created on the
        // brick below and inherits its width before being widened.
        actualRunningTween.Kill(false);
        Destroy(ActualBrick.gameObject);
        bricks.RemoveAt(bricks.Count - 1);
        playerBrickCounter--;
        Brick newBrick = CreateNextBrick();
        newBrick.transform.position = newBrick.transform.position.SetX(LastBrick.transform.position.x);
        newBrick.transform.localScale = newBrick.transform.localScale.SetX(newScale);
        FlyInNextPlayerBrick();
        SetBestAttemptLine(-1);
        SetLastAttemptLine(-1);

        #region Achievements
        AchievementHelper.Increment(CloudOnce.Achievements.CrazyConstruction, useable.maxStackCount, 3, result => Instance.achievementButton.AchievementUnlocked(result, string.Empty, Instance.achievementCoinReward), null);
        #endregion

        Analytics.CustomEvent("UsePowerup", new Dictionary<string, object>()
                {
                    { "playerID", Cloud.PlayerID },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "current", Instance.lastAttemptMarkerLine.Score},
                    { "uniqueID", useable.ID },
                    { "price", useable.price},
                    { "buyCount", useable.BuyCount},
                    { "currentStackCount", useable.StackCount},
                    { "powerupType", "Extend" }
                });
        return true;
    }

    public bool SaveStateGameAction(Useable useable, out string replacementText)
    {
        // Saving needs a last score above 4 and at least one player brick.
        if (lastAttemptMarkerLine.Score > 4 && playerBrickCounter > 0)
        {
            float currentHeight = GetCurrentHeight();
            float currentScore = GetCurrentScore(currentHeight);
            // The save point is the current score rounded: a top at score 12.4 saves 12, and the
            // saved line is drawn at that height.
            mSavedStateAtScore = Mathf.RoundToInt(currentScore);
            // The index of the moving brick; a later miss removes the tower down to and including
            // this index.
            mSavedStateBrickIndex = bricks.Count - 1;
            savedStateLine.SetScore(mSavedStateAtScore);
            float savedScoreHeight = GetHeightByScore(mSavedStateAtScore);
            savedStateLine.transform.position = savedStateLine.transform.position.SetY(savedScoreHeight);
            savedStateLine.Show();

            replacementText = mSavedStateAtScore.ToString();

            Analytics.CustomEvent("UsePowerup", new Dictionary<string, object>()
                {
                    { "playerID", Cloud.PlayerID },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "current", Instance.lastAttemptMarkerLine.Score},
                    { "uniqueID", useable.ID},
                    { "price", useable.price},
                    { "buyCount", useable.BuyCount},
                    { "currentStackCount", useable.StackCount},
                    { "powerupType", "SaveState" }
                });

            return true;
        }
        replacementText = string.Empty;
        return false;
    }

    /// <summary>
    /// The tower is removed and replaced by playerBrickCounter/4 new ground bricks. Eight bricks,
    /// counting the moving one, become 2 ground bricks.
    /// </summary>
    public bool Compress(Useable useable, out string replacementText)
    {
        // Integer division, so fewer than four player bricks gives 0 and the power-up is refused.
        int stepsBack = playerBrickCounter / 4;
        if (stepsBack > 0)
        {
            replacementText = stepsBack.ToString();
            // Speed is only lowered: a multiplier already below 1 from slow-downs is kept.
            if (mCurrentSpeedMultiplicator >  1f)
            {
                mCurrentSpeedMultiplicator = 1f;
            }
            mSavedStateAtScore = 0f;
            savedStateLine.Hide();

            for (int i = 0; i < brokeBricks.Count; i++)
            {
                brokeBricks[i].Dissolve();
            }

            actualRunningTween.Kill(false);
            // Only player bricks are removed. Ground bricks from earlier compressions stay, and
            // mGroundLevel does not change, so the new ground bricks count toward the height.
            for (int i = bricks.Count - 1; i >= 0; i--)
            {
                if (!bricks[i].groundBrick)
                {
                    bricks[i].Dissolve();
                    bricks.RemoveAt(i);
                    playerBrickCounter--;
                }
            }
            mBrickToBrokeBrickConnection.Clear();

            for (int i = 0; i < stepsBack; i++)
            {
                Brick groundBrick = CreateNextBrick(true);
                groundBrick.Show();
            }
            mainCamera.transform.DOMoveY(ActualBrick.transform.position.y, 1f).OnUpdate(UpdateUI);
            PreparePlayerScoreLines();

            // The new base brick is shown first, and its callback then starts the fly-in, resets
            // the width sum, and redraws the lines and camera for the lower tower.
            CreateNextBrick().Show(() =>
            { 
                FlyInNextPlayerBrick();
                mBrickWidthSum = 0;
                SetLastAttemptLine(-1);
                SetBestAttemptLine(-1);
                mainCamera.transform.DOMoveY(ActualBrick.transform.position.y, 1f).OnUpdate(UpdateUI);
                PreparePlayerScoreLines();
            });

            Analytics.CustomEvent("UsePowerup", new Dictionary<string, object>()
                {
                    { "playerID", Cloud.PlayerID },
                    { "adFreeVersion", CloudVariables.AdFreeVersion },
                    { "gameTime", Time.time },
                    { "best", Instance.yourBestMarkerLine.Score},
                    { "current", Instance.lastAttemptMarkerLine.Score},
                    { "uniqueID", useable.ID},
                    { "price", useable.price},
                    { "buyCount", useable.BuyCount},
                    { "currentStackCount", useable.StackCount},
                    { "powerupType", "Compress" }
                });
            return true;
        }
        replacementText = string.Empty;
        return false;
    }
    #endregion

    #region LINES
    /// <summary>
    /// LastBrick's top face, because ActualBrick is the moving brick that has not been placed.
    /// </summary>
    public float GetCurrentHeight()
    {
        return LastBrick.transform.position.y + brickHeight * 0.5f;
    }

    /// <summary>
    /// Height above the ground in bricks: a top at 12.5 with ground 0.5 and height 1 gives 12.
    /// </summary>
    public float GetCurrentScore(float currentHeight)
    {
        return (currentHeight - mGroundLevel) / brickHeight;
    }

    /// <summary>
    /// Counts distance in bricks, with no ground offset.
    /// </summary>
    public float GetBrickCountByDistance(float distance)
    {
        return distance / brickHeight;
    }

    public float GetScoreByHeight(float distance)
    {
        return distance / brickHeight;
    }

    /// <summary>
    /// With no average above zero the line is left as it was.
    /// </summary>
    public void SetGlobalAverageLine()
    {
        float average = Game.Instance.GetAverageScore();

        if (average > 0)
        {
            float height = GetHeightByScore(average);
            averageMarkerLine.transform.position = averageMarkerLine.transform.position.SetY(height);
            averageMarkerLine.SetScore(average);
            averageMarkerLine.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A score of 0 or more is used as given; a negative score measures the current tower. The line
    /// moves over one second with its label following its height, then rounds the label and snaps
    /// exactly to the target.
    /// </summary>
    public void SetLastAttemptLine(int score = -1)
    {
        float newHeight;
        float currentScore;
        if (score >= 0)
        {
            currentScore = score;
            newHeight = GetHeightByScore(currentScore);
        }
        else
        {
            newHeight = GetCurrentHeight();
            currentScore = GetCurrentScore(newHeight);
        }

        // The cloud variable keeps the truncated score: 12.9 is stored as 12.
        CloudVariables.Last = (int)currentScore;
        lastAttemptMarkerLine.SetScore(currentScore, false);
        lastAttemptMarkerLine.transform.DOMoveY(newHeight, 1f).OnUpdate(() =>
        {
            lastAttemptMarkerLine.SetScoreDisplay((lastAttemptMarkerLine.transform.position.y - mGroundLevel) / brickHeight);
        })
        .OnComplete(() =>
        {
            lastAttemptMarkerLine.SetScoreDisplay(Mathf.RoundToInt((lastAttemptMarkerLine.transform.position.y - mGroundLevel) / brickHeight));
            lastAttemptMarkerLine.transform.position = lastAttemptMarkerLine.transform.position.SetY(newHeight);
        });      
    }

    /// <summary>
    /// Unlike the last line, a score of 0 measures the current tower; only positive scores are used
    /// as given.
    /// </summary>
    public void SetBestAttemptLine(int score = -1)
    {
        float newHeight;
        float currentScore;
        if (score > 0)
        {
            currentScore = score;
            newHeight = GetHeightByScore(currentScore);
        }
        else
        {
            newHeight = GetCurrentHeight();
            currentScore = GetCurrentScore(newHeight);
        }

        // Fires when the player was level with the stationary best before this placement and is
        // now above it. Last, best and previous best all at 20 with a current score of 21 fires;
        // later placements do not, because the previous best has moved on.
        if (yourBestMarkerLine.Stationary
            && yourBestMarkerLine.Score < currentScore
            && (int)lastAttemptMarkerLine.Score == (int)yourBestMarkerLine.Score
            && (int)lastAttemptMarkerLine.Score == (int)mLastBestScore)
        {
            ShootFirework();
            messageJumpInJumpOut.Hide(() =>
            {
                messageText.text = beatBestMessage.Random();         
                messageJumpInJumpOut.Show();
            });
        }

        // Equal scores also resubmit to the leaderboard and move the line.
        if (yourBestMarkerLine.Score <= currentScore)
        {
            CloudVariables.Best = (int)currentScore;
            Leaderboards.Height.SubmitScore(CloudVariables.Best);
            yourBestMarkerLine.SetScore(currentScore, score > 0);
            yourBestMarkerLine.transform.DOMoveY(newHeight, 1f).OnUpdate(() =>
            {
                yourBestMarkerLine.SetScoreDisplay((yourBestMarkerLine.transform.position.y - mGroundLevel) / brickHeight);
            })
            .OnComplete(() =>
            {
                yourBestMarkerLine.SetScoreDisplay(Mathf.RoundToInt((yourBestMarkerLine.transform.position.y - mGroundLevel) / brickHeight));
                yourBestMarkerLine.transform.position = yourBestMarkerLine.transform.position.SetY(newHeight);
                // The rank is loaded again once the line has arrived.
                Game.Instance.LoadPlayerRank();
            });
        }

        SetNewBestDisplay((int)yourBestMarkerLine.Score);

        mLastBestScore = yourBestMarkerLine.Score;
        // The best score is also kept in PlayerPrefs, whether or not it changed.
        PlayerPrefs.SetInt("BestScore", CloudVariables.Best);
        PlayerPrefs.Save();
    }

    public void SetNewBestDisplay(int best)
    {
        bestScoreText.SetText(best.ToString());
    }

    public void UpdateRank(int rank)
    {
        currentRankDisplay.text = "#" + rank;
    }
    #endregion

    #region CAMERA
    /// <summary>
    /// Zooms so the tower fits. The height is the top face plus one brick, and the size is half of
    /// height times zoomOutFactor over the object's y scale, never below the minimum. A height of
    /// 40 at factor 1 and scale 1 gives 20, and the camera centres at y 19. The player lines are
    /// prepared once the move ends.
    /// </summary>
    private IEnumerator CameraZoomOut()
    {
        float height = GetCurrentHeight();
        height += brickHeight;
        float zoom = height * zoomOutFactor / transform.localScale.y * 0.5f;
        if (zoom < minOrthographicZoomSize)
        {
            zoom = minOrthographicZoomSize;
        }
        mainCamera.DOOrthoSize(zoom, zoomOutTime).SetEase(zoomOutEase).OnUpdate(OnScaleCamera);
        yield return mainCamera.transform.DOMoveY(height / 2f - brickHeight, cameraMoveTime).SetEase(cameraMoveEase).OnUpdate(() => { UpdateUI(); }).WaitForCompletion();
        PreparePlayerScoreLines();
    }

    /// <summary>
    /// Stops the moving brick where it is, sets Finished so taps are ignored, and fades all visible
    /// player lines to full alpha over one second, without lowering any line that is already
    /// brighter.
    /// </summary>
    public void LevelEnd()
    {
        Vector3 ABPos = ActualBrick.transform.localPosition;
        actualRunningTween.Kill(false);
        mState = State.Finished;

        float value = 0f;

        DOTween.To(() => 0f, (x) => value = x, 1f, 1f).OnUpdate(() =>
        {
            for (int i = 0; i < visiblePlayerScoreLines.Count; i++)
            {
                if (visiblePlayerScoreLines[i].canvasGroup.alpha <= value)
                {
                    visiblePlayerScoreLines[i].canvasGroup.alpha = value;
                }
            }
        });

        ActualBrick.transform.localPosition = ABPos;
    }

    /// <summary>
    /// Counter-scales after each zoom step: a canvas scale of 0.5 makes the ground twice as wide,
    /// so it keeps covering the view.
    /// </summary>
    private void OnScaleCamera()
    {
        UpdateUI();
        float fac = 1f / mCameraScaleFactor;
        groundBricks.transform.localScale = groundBricks.transform.localScale.SetX(calculatedGroundBrickSize * fac);
        effectZoomScaleTarget.transform.localScale = fac.FillVector3();
    }
    #endregion

    #region COLOR
    private Color GetColorByBrickNumber(int index)
    {
        return CommonFunction.GetColorByInterpolation(colors, stepsBetweenColors, index);
    }
    #endregion

    /// <summary>
    /// Handles one tap and then waits to be re-enabled. Destroying skips the teardown and Playing
    /// stops the brick. Finished and Tutorial do nothing, but still use up the tap. Outside the
    /// editor the first touch is read, so a touch must be present.
    /// </summary>
    public void Click()
    {
        if (mGameButtonClickable)
        {
            mGameButtonClickable = false;
            switch (mState)
            {
                case State.Destroying:
                    Ray r = mainCamera.ScreenPointToRay(Application.isEditor ? Input.mousePosition : new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f));
                    FastRestart();
                    break;
                case State.Playing:
                    Ray ray = mainCamera.ScreenPointToRay(Application.isEditor ? Input.mousePosition : new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f));
                    StopMoving();
                    break;
                case State.Finished:

                    break;

                case State.Tutorial:
                   
                    break;
            }
        }
    }

    /// <summary>
    /// The play phases Click switches on: Destroying during teardown, Playing while a brick moves,
    /// Finished between a miss and the teardown, and Tutorial while a tutorial holds play.
    /// </summary>
    private enum State
    {
        Destroying,
        Playing,
        Finished,
        Tutorial
    }
}
