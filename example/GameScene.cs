/*
 * Assembles the whole Game scene in code in one Build call: the camera, the screen-sized canvas
 * and its UI, the world objects, the pools and the services. It then copies the resulting
 * references into Game and BrickManager fields and wires the buttons. Build first resets the
 * shared sprite, click clip and prefab root, because the builders in the partial file read them.
 * Every helper below creates a fresh GameObject, parents it without changing its local transform,
 * and returns the component the caller wires next. UI positions and sizes are in canvas pixels;
 * world positions are in camera units, with the view 21 units tall.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scene "Game" as its scene file would hold it: the objects, their fields and the event
/// wiring set in the inspector. Art is a blank placeholder; prefabs are templates under the
/// inactive "Prefabs" object. UI lives on a camera canvas sized to the screen, 1 unit a pixel.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// This is half the camera's height in world units, so the view spans 21 units from bottom to
    /// top. The screenshot camera and the canvas scale use the same value.
    /// </summary>
    private const float OrthographicSize = 10.5f;

    internal static Sprite kSprite;
    private static AudioClip kClick;
    private static Transform kPrefabs;

    public static void Build()
    {
        // These must be set before any builder runs, because MakeButton, PowerUp and others copy
        // them into fields.
        kSprite = MakeSprite(1f);
        kClick = Clip("click");
        // Clearing kPrefabs makes PrefabRoot create a new root for this build, instead of reusing
        // the one from an earlier Build call.
        kPrefabs = null;

        // Hierarchy order is Awake order: BrickManager wakes before Game, which calls it.
        BrickManager bm = Node("BrickManager", null).AddComponent<BrickManager>();
        Game game = Node("Game", null).AddComponent<Game>();

        Camera camera = Node("Main Camera", null).AddComponent<Camera>();
        // "MainCamera" is a built-in Unity tag. "PresentCollector", used further down, must be
        // defined in the project's tags or that assignment throws.
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = OrthographicSize;
        // At z -10 the camera looks along +z at the world plane at z 0.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        CameraColor cameraColor = camera.gameObject.AddComponent<CameraColor>();

        RectTransform canvas = Rect("Canvas", camera.transform, 0f, 0f, Screen.width, Screen.height);
        canvas.localPosition = new Vector3(0f, 0f, 10f);
        // The scale fits the screen height in pixels to the camera's 21 visible units. On a
        // 1920-pixel-high screen, each pixel becomes 21 / 1920 ≈ 0.0109 units. At local z 10, the
        // canvas sits on the world plane at z 0.
        canvas.localScale = (OrthographicSize * 2f / Screen.height).FillVector3();
        canvas.gameObject.AddComponent<Canvas>();
        CanvasScaler canvasScaler = canvas.gameObject.AddComponent<CanvasScaler>();

        // The whole screen is the game button: pointer down drops the brick, pointer up takes
        // the next tap (the entrance tutorial listens to its click).
        Button gameButton = MakeButton("GameButton", canvas, 0f, 0f, null, null);
        ((RectTransform)gameButton.transform).sizeDelta = canvas.sizeDelta;
        // A fully transparent image keeps the button invisible while it still receives pointer
        // events across the whole screen.
        gameButton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        EventTrigger trigger = gameButton.gameObject.AddComponent<EventTrigger>();
        // These two entries run on pointer down and pointer up, separately from the Button's own
        // onClick.
        Trigger(trigger, EventTriggerType.PointerDown, d => bm.Click());
        Trigger(trigger, EventTriggerType.PointerUp, d => bm.SetGameButtonToClickableState());

        TextMeshProUGUI bestScore = Label("BestScore", canvas, -380f, 880f, "0");
        TextMeshProUGUI height = Label("Height", canvas, 0f, 880f, "");
        TextMeshProUGUI rank = Label("Rank", canvas, -380f, 810f, "");
        // The coin counter sits in the top-right area, with its coin label 100 pixels to its left.
        CoinAttractor coinAttractor = Rect("CoinCounter", canvas, 380f, 880f, 100f, 100f).gameObject.AddComponent<CoinAttractor>();
        coinAttractor.gameObject.AddComponent<Image>().sprite = kSprite;
        coinAttractor.coinText = Label("CoinText", coinAttractor.transform, -100f, 0f, "0");

        // The main buttons fade out while the palette screen is open.
        RectTransform mainButtons = Rect("MainButtons", canvas, 0f, 0f, Screen.width, Screen.height);
        CanvasGroup mainButtonsGroup = mainButtons.gameObject.AddComponent<CanvasGroup>();
        // The five main buttons run along y -860, 210 pixels apart, from x -420 to 420.
        Button achievementsButton = MakeButton("AchievementsButton", mainButtons, -420f, -860f, null, "ACHIEVEMENTS");
        AchievementButton achievementButton = achievementsButton.gameObject.AddComponent<AchievementButton>();
        // The achievements button is also an AchievementButton, and its coins spawn from the
        // button itself.
        achievementButton.coinSpawnPosition = achievementsButton.gameObject;
        Button leaderboardButton = MakeButton("LeaderboardButton", mainButtons, -210f, -860f, null, "LEADERBOARD");
        Button shopButton = MakeButton("ShopButton", mainButtons, 0f, -860f, null, "SHOP");
        Button adBlockButton = MakeButton("AdBlockButton", mainButtons, 210f, -860f, null, "NO ADS");
        Button paletteButton = MakeButton("PaletteButton", mainButtons, 420f, -860f, null, "COLOURS");
        // The palette badge starts hidden and the power-up badge starts visible. Each gets its own
        // save name.
        NotifierButton paletteNotifier = Notifier("PaletteNotifier", paletteButton, "colorPaletteNotifier", false);
        Button powerUpMenuButton = MakeButton("PowerUpMenuButton", canvas, 470f, 600f, null, "POWER-UPS");
        NotifierButton powerUpNotifier = Notifier("PowerUpNotifier", powerUpMenuButton, "collapsePanelNotifier", true);
        // The auto-close toggle starts on, 120 pixels below the power-up menu button, with its
        // label 50 pixels below it.
        Toggle autoCloseToggle = Rect("AutoCloseToggle", canvas, 470f, 480f, 80f, 80f).gameObject.AddComponent<Toggle>();
        autoCloseToggle.isOn = true;
        Label("AutoCloseLabel", autoCloseToggle.transform, 0f, -50f, "AUTO CLOSE");

        // Everything that is saved by its ID sits under the generator: the power-ups and palettes.
        RectTransform items = Rect("Items", canvas, 0f, 0f, Screen.width, Screen.height);
        UniqueIDGenerator generator = items.gameObject.AddComponent<UniqueIDGenerator>();
        // The IDs given to the Useables below run from "1" to "8" (four power-ups, then four
        // palettes), and lastID is set to the highest of them.
        generator.lastID = 8;

        RectTransform powerUpPanel = Rect("PowerUpPanel", items, 640f, 100f, 200f, 800f);
        CollapsablePanel collapsablePanel = powerUpPanel.gameObject.AddComponent<CollapsablePanel>();
        // The collapsed and expanded positions differ by 200 pixels on x, which is the panel's
        // width. The panel is created at the collapsed position.
        collapsablePanel.collapsedPosition = new Vector2(640f, 100f);
        collapsablePanel.expandedPosition = new Vector2(440f, 100f);
        ScrollRect powerUpScroll = powerUpPanel.gameObject.AddComponent<ScrollRect>();
        PowerUpMenu powerUpMenu = powerUpPanel.gameObject.AddComponent<PowerUpMenu>();
        // The power-ups are spaced 200 pixels apart, from y 300 down to -300. Their prices rise
        // 10, 15, 20, 25. Save state and compress get a stack limit of 1; slow down and extend get
        // 0.
        Useable slowDown = PowerUp("SlowDownButton", "SLOW DOWN", powerUpPanel, 300f, "1", 10, 0, "SLOWED DOWN!", "CAN'T SLOW DOWN NOW");
        // Slow down gets its own component instead of a GameAction, linked back to its Useable.
        slowDown.gameObject.AddComponent<SlowDownPowerup>().useable = slowDown;
        Useable extend = PowerUp("ExtendButton", "EXTEND", powerUpPanel, 100f, "2", 15, 0, "WIDER BRICK!", "THE BRICK IS WIDE ENOUGH");
        AddGameAction(extend, GameActionPowerup.GameAction.Extend);
        Useable saveState = PowerUp("SaveStateButton", "SAVE STATE", powerUpPanel, -100f, "3", 20, 1, "SAVED AT #", "BUILD HIGHER THAN 4 TO SAVE");
        AddGameAction(saveState, GameActionPowerup.GameAction.SaveState);
        Useable compress = PowerUp("CompressButton", "COMPRESS", powerUpPanel, -300f, "4", 25, 1, "# BRICKS COMPRESSED", "BUILD AT LEAST 4 BRICKS TO COMPRESS");
        AddGameAction(compress, GameActionPowerup.GameAction.Compress);

        ColorPaletteScreen paletteScreen = Rect("PaletteScreen", items, 0f, 0f, Screen.width, Screen.height).gameObject.AddComponent<ColorPaletteScreen>();
        paletteScreen.visibilityCanvasGroup = paletteScreen.gameObject.AddComponent<CanvasGroup>();
        JumpInJumpOut palettePanel = Panel("PalettePanel", paletteScreen.transform, 0f, 0f, 900f, 1400f, 0f);
        paletteScreen.jumpOutJumpIn = palettePanel;
        paletteScreen.scalingObject = palettePanel.gameObject;
        paletteScreen.canvasRectTransform = canvas;
        paletteScreen.buttonOverlayCanvasGroup = mainButtonsGroup;
        // The cell template is built under the inactive prefab root and handed over as the child
        // prefab for the palettes.
        paletteScreen.colorPaletteChildPrefab = PaletteCell();
        // The palettes are 300 pixels apart, from y 450 to -450. The first is free and the rest
        // cost 10, 30 and 60. The first feeds BrickManager's colours and the second is the
        // tutorial's.
        ColorPalette[] palettes =
        {
            Palette("Palette1", palettePanel.transform, 450f, "5", 0, "#E74C3C", "#F1C40F", "#2ECC71", "#3498DB"),
            Palette("Palette2", palettePanel.transform, 150f, "6", 10, "#FF5E62", "#FF9966", "#FFC371"),
            Palette("Palette3", palettePanel.transform, -150f, "7", 30, "#00C9FF", "#92FE9D", "#0575E6"),
            Palette("Palette4", palettePanel.transform, -450f, "8", 60, "#134E5E", "#71B280", "#F7F06D", "#A8E063"),
        };
        MakeButton("PaletteCloseButton", palettePanel.transform, 380f, 640f, paletteScreen.Hide, "X");

        // Unlike the other panels, which use display time 0, the message panel gets 3. It sits 500
        // pixels above the centre.
        JumpInJumpOut message = Panel("Message", canvas, 0f, 500f, 900f, 200f, 3f);
        TextMeshProUGUI messageText = Label("MessageText", message.transform, 0f, 0f, "");

        // The help box starts inactive, with its text 150 pixels below it.
        HelpBox helpBox = Rect("HelpBox", canvas, 0f, 0f, 200f, 200f, false).gameObject.AddComponent<HelpBox>();
        helpBox.gameObject.AddComponent<Image>().sprite = kSprite;
        helpBox.text = Label("HelpText", helpBox.transform, 0f, -150f, "");

        ScreenshotDisplayer screenshot = Screenshot(canvas, bm);
        AdvertismentBreak adBreak = Panel("AdBreak", canvas, 0f, 0f, 900f, 400f, 0f).gameObject.AddComponent<AdvertismentBreak>();
        // Panel already created the ad break's JumpInJumpOut, so it is fetched with GetComponent.
        adBreak.jumpInJumpOut = adBreak.GetComponent<JumpInJumpOut>();
        Label("AdBreakText", adBreak.transform, 0f, 0f, "ADVERTISEMENT BREAK");

        // A 10-pixel strip across the full screen width, 760 pixels below the centre, identified
        // by its tag.
        Image presentCollector = Rect("PresentCollector", canvas, 0f, -760f, Screen.width, 10f).gameObject.AddComponent<Image>();
        presentCollector.gameObject.tag = "PresentCollector";

        Shop shop = BuildShop(canvas, bm);

        // The world: bricks, the lines along the tower and the effects behind it.
        GameObject parentOfBricks = Node("Bricks", null);
        GameObject groundBricks = Node("GroundBricks", null);
        ParticleSystem groundFire = Node("GroundFire", null).AddComponent<ParticleSystem>();
        GameObject effectZoom = Node("EffectZoom", null);
        // The rotator is placed under the zoom object and the effects under the rotator. Both the
        // zoom's scale and the rotation therefore carry down to the effects.
        ActionRotator effectRotator = Node("EffectRotator", effectZoom.transform).AddComponent<ActionRotator>();
        BackgroundEffects backgroundEffects = Node("BackgroundEffects", effectRotator.transform).AddComponent<BackgroundEffects>();
        backgroundEffects.effects = new[]
        {
            Node("EffectRays", backgroundEffects.transform).AddComponent<CanvasGroup>(),
            Node("EffectStars", backgroundEffects.transform).AddComponent<CanvasGroup>(),
        };
        // The last and best lines start active. The average and saved-state lines start inactive.
        ScoreLine lastLine = Line<ScoreLine>("LastLine", true);
        ScoreLine bestLine = Line<ScoreLine>("BestLine", true);
        // The average line shows its score as it is set, as the saved-state line does.
        PlayerScoreLine averageLine = Line<PlayerScoreLine>("AverageLine", false);
        PlayerScoreLine savedStateLine = Line<PlayerScoreLine>("SavedStateLine", false);
        // The last line's score sits on the left (x -4) and the best line's score on the right (x
        // 4).
        lastLine.scoreText = Label("LastLineScore", lastLine.transform, -4f, 0.3f, "0");
        bestLine.scoreText = Label("BestLineScore", bestLine.transform, 4f, 0.3f, "0");
        averageLine.scoreText = Label("AverageLineScore", averageLine.transform, 4f, 0.3f, "0");
        averageLine.nameText = Label("AverageLineName", averageLine.transform, -4f, 0.3f, "AVERAGE");
        savedStateLine.scoreText = Label("SavedStateScore", savedStateLine.transform, 4f, 0.3f, "0");
        savedStateLine.nameText = Label("SavedStateName", savedStateLine.transform, -4f, 0.3f, "SAVED");

        // The golden present hides by itself after a while unless it is tapped for the video.
        AchievementButton goldenButton = PresentObject("GoldenPresent", null, 20f);
        GoldenPresent goldenPresent = goldenButton.gameObject.AddComponent<GoldenPresent>();
        // The golden present starts inactive and is recoloured to the coin's gold after
        // PresentObject made it red.
        goldenButton.gameObject.SetActive(false);
        goldenPresent.jumpInJumpOut = goldenButton.presentJumpInJumpOut;
        goldenPresent.rigidBody2D = goldenButton.rigidBody2D;
        goldenButton.GetComponent<SpriteRenderer>().color = new Color(1f, 0.84f, 0f);
        // Tapping the golden present starts its rewarded video. When its hide animation finishes,
        // HideGoldenPresent runs.
        goldenButton.GetComponent<Button>().onClick.AddListener(goldenPresent.ShowRewardedVideo);
        goldenButton.presentJumpInJumpOut.onHideFinished.AddListener(goldenPresent.HideGoldenPresent);

        Rope rope = Node("PresentRope", null).AddComponent<Rope>();
        for (int i = 0; i < 4; i++)
        {
            // Four rope segments, each with a Rigidbody2D, hang at y -9, -9.3, -9.6 and -9.9 below
            // the rope's origin.
            Node("RopeSegment" + (i + 1), rope.transform).AddComponent<Rigidbody2D>().transform.localPosition = new Vector3(0f, -9f - i * 0.3f, 0f);
        }

        // Pools with their templates.
        PoolMaster coinPool = Pool("CoinPool", CoinPrefab(), 30);
        // The particle templates use lifetimes of 2 (coin particles) and 4 (fireworks). The pools
        // preload 30 coins and 5 to 10 copies of everything else.
        PoolMaster coinParticlePool = Pool("CoinParticlePool", Particles("CoinParticles", 2f), 10);
        PoolMaster presentPool = Pool("PresentPool", PresentPrefab(), 5);
        PoolMaster userScoreLinePool = Pool("UserScoreLinePool", ScoreLinePrefab(), 10);
        PoolMaster brokeLineEffectPool = Pool("BrokeLineEffectPool", BrokeLineEffectPrefab(), 5);
        PoolMaster fireworkPool = Pool("FireworkPool", Particles("Firework", 4f), 10);
        PoolObject audioSource = Prefab("AudioSource", 0f);
        // The audio template is a plain pooled object with lifetime 0 that stores its own
        // AudioSource. AudioPool is then given the pool that serves these sources.
        audioSource.audioSource = audioSource.gameObject.AddComponent<AudioSource>();
        PoolMaster audioPool = Pool("AudioPool", audioSource, 10);
        audioPool.gameObject.AddComponent<AudioPool>().pool = audioPool;

        // Services: ads, main-thread dispatch, back key, other apps, screenshots.
        GameObject ads = Node("Ads", null);
        ads.AddComponent<GoogleAds>();
        // GoogleAds, the interstitial and the golden present's rewarded video all share one Ads
        // object.
        adBreak.googleIntersitial = ads.AddComponent<GoogleInterstitial>();
        GoolgeRewardedVideo goldenVideo = ads.AddComponent<GoolgeRewardedVideo>();
        goldenVideo.targetButton = goldenButton.GetComponent<Button>();
        // When the golden video rewards, the video component is switched off and the present opens
        // with true, as pooled presents do.
        goldenVideo.onAdRewarded.AddListener(r =>
        {
            goldenVideo.SetActive(false);
            goldenButton.UsePresent(true);
        });
        goldenPresent.rewardedVideo = goldenVideo;
        Node("Dispatcher", null).AddComponent<Dispatcher>();
        Node("MenuExit", null).AddComponent<MenuExit>();
        OtherApps otherApps = Node("OtherApps", null).AddComponent<OtherApps>();
        otherApps.apps.Add(App(OtherApps.AppType.Game, "Sample Game", "https://example.org/apps/sample-game"));
        otherApps.apps.Add(App(OtherApps.AppType.App, "Sample App", "https://example.org/apps/sample-app"));
        Screenshoter screenshoter = Node("Screenshoter", null).AddComponent<Screenshoter>();
        // The screenshoter's action leads to the achievements, just as the achievements button
        // does.
        screenshoter.action.AddListener(game.ShowAchievements);

        // The screenshot camera renders the end of a run; its rig is switched on only for that.
        GameObject screenshotRig = Node("ScreenshotRig", null, false);
        Camera screenshotCamera = Node("ScreenshotCamera", screenshotRig.transform).AddComponent<Camera>();
        screenshotCamera.orthographicSize = OrthographicSize;
        // The screenshot canvas has the main canvas's screen size; its scaler is added later, when
        // it is handed to BrickManager.
        RectTransform screenshotCanvas = Rect("ScreenshotCanvas", screenshotRig.transform, 0f, 0f, Screen.width, Screen.height);
        screenshotCanvas.gameObject.AddComponent<Canvas>();

        // The daily coin package: a present with the day's value and a video offer for twice it.
        JumpInJumpOut dailyPackage = Panel("DailyPackage", canvas, 0f, 0f, 900f, 600f, 0f);
        Label("DailyPackageText", dailyPackage.transform, 0f, 200f, "YOUR DAILY COINS");
        AchievementButton dailyPresent = DailyPresent("DailyPresent", dailyPackage, -200f);
        // The plain daily present opens with UsePresent(false) when clicked.
        dailyPresent.GetComponent<Button>().onClick.AddListener(Bound<AchievementButton>(dailyPresent, OpenPresent));
        AchievementButton dailyVideoPresent = DailyPresent("DailyVideoPresent", dailyPackage, 200f);
        GoolgeRewardedVideo dailyVideo = dailyVideoPresent.gameObject.AddComponent<GoolgeRewardedVideo>();
        dailyVideo.targetButton = dailyVideoPresent.GetComponent<Button>();
        // Tapping the video present switches its video component on and starts the video. The
        // reward switches it off again and opens the present with false, like the plain daily
        // present.
        dailyVideo.targetButton.onClick.AddListener(() =>
        {
            dailyVideo.SetActive(true);
            dailyVideo.ShowRewardedVideo();
        });
        dailyVideo.onAdRewarded.AddListener(r =>
        {
            dailyVideo.SetActive(false);
            dailyVideoPresent.UsePresent(false);
        });

        // Game.
        game.GameCamera = camera;
        game.brickManager = bm;
        game.cameraColor = cameraColor;
        game.adBlockButton = adBlockButton.gameObject;
        game.shopButton = shopButton.gameObject;
        game.canvas = canvas;
        game.shop = shop;
        game.testingMode = true;
        game.crypt = "stack-save-key-1";
        game.twitterLink = "https://example.org/follow";
        game.appRatingLink = "https://example.org/rate";
        // Game calls back into BrickManager when the user's rank has loaded and when the scores
        // are ready.
        game.onUserRankLoaded.AddListener(bm.UpdateRank);
        game.scoresPrepared.AddListener(bm.PreparePlayerScoreLines);

        // BrickManager.
        bm.parentOfBricks = parentOfBricks;
        bm.groundBricks = groundBricks;
        bm.brickPrefab = BrickPrefab();
        bm.lastAttemptMarkerLine = lastLine;
        bm.yourBestMarkerLine = bestLine;
        bm.bestScoreText = bestScore;
        bm.averageMarkerLine = averageLine;
        bm.savedStateLine = savedStateLine;
        bm.mainCamera = camera;
        bm.helpBox = helpBox;
        // The brick colours come from the first, free palette. Palette never sets
        // stepsBetweenColors, so this copies whatever value that ColorPalette holds.
        bm.colors = palettes[0].colors;
        bm.stepsBetweenColors = palettes[0].stepsBetweenColors;
        bm.powerUpMenu = powerUpMenu;
        bm.powerUpMenuRectTransform = powerUpPanel;
        bm.powerUpMenuScrollRect = powerUpScroll;
        bm.achievementButton = achievementButton;
        bm.backgroundEffects = backgroundEffects;
        bm.effectActionRotator = effectRotator;
        bm.effectZoomScaleTarget = effectZoom;
        bm.gameButton = gameButton;
        bm.dailyPackageJumpInJumpOut = dailyPackage;
        bm.dailyPackageAchievementButton = dailyPresent;
        bm.dailyPackageRewardedVideoAchievementButton = dailyVideoPresent;
        bm.goldenPresentAchievementButton = goldenButton;
        bm.goldenPresent = goldenPresent;
        bm.presentPool = presentPool;
        bm.presentCollectorLineImage = presentCollector;
        bm.presentRope = rope;
        bm.colorPaletteNotifier = paletteNotifier;
        bm.collapsePanelNotifier = powerUpNotifier;
        // The screen canvas serves as BrickManager's relative scale, relative position and canvas
        // alike.
        bm.relativeScale = canvas;
        bm.relativePosition = canvas;
        bm.canvas = canvas;
        bm.canvasScaler = canvasScaler;
        bm.currentHeightDisplay = height;
        bm.currentRankDisplay = rank;
        bm.colorPaletteScreen = paletteScreen;
        bm.coinPool = coinPool;
        bm.coinParticlePool = coinParticlePool;
        bm.coinAttractor = coinAttractor;
        bm.screenshotCamera = screenshotCamera;
        bm.screenshotDisplayer = screenshot;
        bm.screenshotCanvasScaler = screenshotCanvas.gameObject.AddComponent<CanvasScaler>();
        bm.userScoreLinesPool = userScoreLinePool;
        bm.brokeLineEffectPool = brokeLineEffectPool;
        bm.fireworkPool = fireworkPool;
        bm.groundFireParticleSystem = groundFire;
        // Clips numbers its clips from 1, so Clips("stack", 3) makes "stack1", "stack2" and
        // "stack3".
        bm.sounds = Clips("stack", 3);
        bm.collectedCoinSounds = Clips("coin", 2);
        bm.coinIntoBucketSounds = Clips("bucket", 2);
        bm.dispenceSounds = Clips("dispense", 2);
        bm.expandSound = Clip("expand");
        bm.collapseSound = Clip("collapse");
        bm.clickSound = kClick;
        bm.clappingSounds = Clips("clapping", 2);
        bm.fireworkSounds = Clips("firework", 2);
        bm.moveableItemsButtonPosition = powerUpMenuButton.gameObject;
        bm.powerUpMenuButton = powerUpMenuButton;
        bm.powerUpMenuTutorialText = new[] { "THESE ARE YOUR POWER-UPS", "BUY THEM WITH COINS" };
        bm.powerUpTutorialText = "YOU CAN AFFORD A POWER-UP: OPEN THE MENU";
        bm.powerUpMovementTutorialText = "DRAG THE MENU UP AND DOWN";
        bm.powerUpMenuTutorialFinishedText = "USE THEM WISELY!";
        bm.slowDownButton = slowDown.button;
        bm.slowDownTutorialText = "SLOW DOWN: THE BRICKS MOVE SLOWER";
        bm.compressButton = compress.button;
        bm.compressTutorialText = "COMPRESS: THE TOWER TURNS INTO GROUND";
        bm.saveStateButton = saveState.button;
        bm.saveStateTutorialText = "SAVE STATE: A MISS ROLLS BACK TO HERE";
        bm.extendButton = extend.button;
        bm.extendTutorialText = "EXTEND: THE MOVING BRICK GETS WIDER";
        bm.ColorPaletteButton = paletteButton.gameObject;
        bm.entranceTutorialText = new[] { "WELCOME!", "STACK THE BRICKS AS HIGH AS YOU CAN", "TAP TO DROP A BRICK" };
        bm.changeColorTutorialText = "YOU CAN BUY NEW COLOURS: OPEN THE PALETTES";
        bm.changeColorMenuButton = paletteButton;
        // The colour tutorial uses the second palette, the cheapest one with a price (10 coins).
        bm.tutorialColorUseable = palettes[1].GetComponent<Useable>();
        bm.changeColorTutorialFinishedText = "ENJOY YOUR NEW COLOURS!";
        bm.messageJumpInJumpOut = message;
        bm.messageText = messageText;
        bm.wowMessage = new[] { "WOW!", "AMAZING!" };
        bm.beatBestMessage = new[] { "NEW BEST!", "YOU BEAT YOUR BEST!" };
        bm.beatAverageMessage = new[] { "ABOVE AVERAGE!", "BETTER THAN MOST!" };
        bm.beatPlayerMessage = new[] { "YOU PASSED A PLAYER!" };
        bm.welcomeText = new[] { "WELCOME BACK!", "GOOD TO SEE YOU AGAIN!", "READY TO STACK?" };
        bm.useableCollapsePanel = collapsablePanel;
        bm.collapsePanelScrollRect = powerUpScroll;
        bm.autoCloseToggle = autoCloseToggle;
        bm.advertismentBreak = adBreak;

        // Inspector wiring of the buttons.
        achievementsButton.onClick.AddListener(game.ShowAchievements);
        leaderboardButton.onClick.AddListener(game.ShowLeaderboard);
        shopButton.onClick.AddListener(shop.Show);
        // The "NO ADS" button opens the same shop as the shop button.
        adBlockButton.onClick.AddListener(shop.Show);
        paletteButton.onClick.AddListener(paletteScreen.Show);
        powerUpMenuButton.onClick.AddListener(collapsablePanel.Toggle);
        // The toggle's new value is ignored; any change only asks BrickManager to save the panel
        // state.
        autoCloseToggle.onValueChanged.AddListener(on => bm.SaveCollapsePanelState());
        // Buying any of the four power-ups asks BrickManager to close the power-up panel
        // automatically.
        foreach (Useable powerUp in new[] { slowDown, extend, saveState, compress })
        {
            powerUp.onPurchased.AddListener(bm.AutoCloseCollapsePanel);
        }
    }

    // An inspector call with a fixed argument: a static method closed over its target, so that
    // Instantiate re-binds it to the copy.
    private static UnityAction Bound<T>(T target, Action<T> method) where T : UnityEngine.Object
    {
        // Passing target as the first argument closes the static method over it. The returned
        // UnityAction takes no arguments and calls method(target). This holds for a static method
        // whose single parameter accepts T, as OpenPresent and OpenAchievementPresent have.
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method.Method);
    }

    /// <summary>
    /// The two present openers differ only in the flag passed to UsePresent: false for the daily
    /// presents, true for pooled presents.
    /// </summary>
    private static void OpenPresent(AchievementButton present)
    {
        present.UsePresent(false);
    }

    private static void OpenAchievementPresent(AchievementButton present)
    {
        present.UsePresent(true);
    }

    /// <summary>
    /// With a null parent the object sits at the scene root. Passing false to SetParent keeps its
    /// local position, rotation and scale unchanged under the new parent.
    /// </summary>
    internal static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // A UI rectangle centred on its parent's centre, at (x, y) in pixels.
    internal static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Adding a RectTransform to a fresh GameObject replaces its plain Transform, so the
        // rectangle can take anchored positions and sizes.
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.anchoredPosition = new Vector2(x, y);
        // With both anchors at one point, sizeDelta is the rectangle's real size in pixels.
        rect.sizeDelta = new Vector2(w, h);
        go.SetActive(active);
        return rect;
    }

    private static TextMeshProUGUI Label(string name, Transform parent, float x, float y, string text)
    {
        // Every label is 400x80, whatever its text.
        TextMeshProUGUI label = Rect(name, parent, x, y, 400f, 80f).gameObject.AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Button MakeButton(string name, Transform parent, float x, float y, UnityAction onClick, string text)
    {
        // Every button starts at 160x160 with the shared sprite. A null onClick adds no listener
        // and null text adds no caption, so callers can wire clicks and sizes afterwards.
        RectTransform rect = Rect(name, parent, x, y, 160f, 160f);
        rect.gameObject.AddComponent<Image>().sprite = kSprite;
        Button button = rect.gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (text != null)
        {
            Label(name + "Label", rect, 0f, 0f, text);
        }
        return button;
    }

    // A panel that jumps in and out; a display time of 0 keeps it up until it is hidden.
    private static JumpInJumpOut Panel(string name, Transform parent, float x, float y, float w, float h, float displayTime)
    {
        // A panel is a Rect that is also a jumper, so callers get its CanvasGroup through the
        // returned JumpInJumpOut.
        return Jumper(Rect(name, parent, x, y, w, h).gameObject, displayTime);
    }

    private static JumpInJumpOut Jumper(GameObject go, float displayTime)
    {
        // The CanvasGroup is added first so it can be handed to the jumper straight away.
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        JumpInJumpOut jumper = go.AddComponent<JumpInJumpOut>();
        jumper.canvasGroup = group;
        jumper.displayTime = displayTime;
        return jumper;
    }

    private static void Trigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
    {
        // Each call adds a new entry, so two calls with the same event type give two separate
        // entries that both run.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    // A badge on a button: it pops in, blinks once shown and hides on the button's click.
    private static NotifierButton Notifier(string name, Button button, string saveName, bool visible)
    {
        // The 40x40 badge sits at (60, 60), near the top-right corner of a 160-pixel button.
        RectTransform rect = Rect(name, button.transform, 60f, 60f, 40f, 40f);
        rect.gameObject.AddComponent<Image>().sprite = kSprite;
        JumpInJumpOut jumper = Jumper(rect.gameObject, 0f);
        NotifierButton notifier = rect.gameObject.AddComponent<NotifierButton>();
        notifier.jumpInJumpOut = jumper;
        notifier.button = button;
        notifier.saveName = saveName;
        notifier.visible = visible;
        // The badge's notifier is told when its jumper has finished showing and when it starts
        // hiding.
        jumper.onShowFinished.AddListener(notifier.CustomShowed);
        jumper.onHideStarted.AddListener(notifier.CustomStartHiding);
        return notifier;
    }

    internal static Sprite MakeSprite(float pixelsPerUnit)
    {
        // A single white pixel; Apply uploads it so the sprite can use it.
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, Color.white);
        texture.Apply();
        // Pixels per unit sets the world size: 1 gives a 1-unit square and 2 gives a 0.5-unit
        // square. The pivot is at the centre.
        return Sprite.Create(texture, new UnityEngine.Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), pixelsPerUnit);
    }

    internal static SpriteRenderer SpriteObject(string name, Transform parent, Vector3 position, Vector3 scale, Color color)
    {
        // The scale stretches the 1-unit sprite, so a scale of (12, 0.05, 1) gives a bar 12 units
        // wide and 0.05 units tall.
        SpriteRenderer sprite = Node(name, parent).AddComponent<SpriteRenderer>();
        sprite.sprite = kSprite;
        sprite.color = color;
        sprite.transform.localPosition = position;
        sprite.transform.localScale = scale;
        return sprite;
    }

    private static AudioClip Clip(string name)
    {
        // 4410 samples at 44100 Hz on one channel make a clip a tenth of a second long, created
        // without streaming.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    private static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        // Clip names count from 1, so Clips("coin", 2) makes "coin1" and "coin2".
        for (int i = 0; i < count; i++)
        {
            clips[i] = Clip(name + (i + 1));
        }
        return clips;
    }

    private static Color Hex(string html)
    {
        // Substring(1) drops the first character, expected to be "#", and parses the rest as base
        // 16. For example, "#2ECC71" gives 0x2ECC71, split into 46, 204 and 113, which is about
        // (0.18, 0.8, 0.443) with alpha 1.
        int rgb = Convert.ToInt32(html.Substring(1), 16);
        return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
    }
}
