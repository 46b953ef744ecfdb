/*
 * Builds the repeated pieces of the Game scene from plain GameObjects: pooled templates, power-up
 * and palette items, shop offers, presents and score lines. Every template is placed under one
 * inactive root that PrefabRoot creates on first use, so templates stay inactive in the hierarchy.
 * Each builder adds components, fills their fields and wires UnityEvents. It then returns the
 * component the caller needs for further wiring, most often into BrickManager or Shop. The static
 * kSprite, kClick and kPrefabs are shared with Build and must be set before any builder here runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The repeated shapes of the scene "Game": power-ups, palettes, the shop's offers, presents,
/// lines, pools and the prefab templates.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Returns the one root that holds every template, creating it on the first call after Build
    /// has cleared kPrefabs. The root starts inactive, so every object placed under it is inactive
    /// in the hierarchy.
    /// </summary>
    private static Transform PrefabRoot()
    {
        if (kPrefabs == null)
        {
            // Node's false argument makes the root inactive from the moment it exists.
            kPrefabs = Node("Prefabs", null, false).transform;
        }
        return kPrefabs;
    }

    // A pooled template; a lifetime of 0 keeps its instances out until they go back themselves.
    private static PoolObject Prefab(string name, float lifetime)
    {
        PoolObject poolObject = Node(name, PrefabRoot()).AddComponent<PoolObject>();
        poolObject.lifetime = lifetime;
        // Only a positive lifetime turns on the start-time lifetime. Particles("Firework", 4f)
        // sets it to true; the coin's 0 leaves it false.
        poolObject.setLifetimeOnStart = lifetime > 0f;
        return poolObject;
    }

    private static PoolMaster Pool(string name, PoolObject prefab, int count)
    {
        // The pool sits at the scene root, away from its inactive template. It keeps the template
        // and the number of copies to preload; callers pass between 5 and 30.
        PoolMaster pool = Node(name, null).AddComponent<PoolMaster>();
        pool.instancingObject = prefab;
        pool.preloadingInstanceCount = count;
        return pool;
    }

    /// <summary>
    /// The brick template gets only the shared 1x1 sprite and a Brick component; Build hands it to
    /// BrickManager as its brick prefab.
    /// </summary>
    private static Brick BrickPrefab()
    {
        GameObject go = Node("Brick", PrefabRoot());
        go.AddComponent<SpriteRenderer>().sprite = kSprite;
        return go.AddComponent<Brick>();
    }

    private static PoolObject CoinPrefab()
    {
        PoolObject poolObject = Prefab("Coin", 0f);
        SpriteRenderer sprite = poolObject.gameObject.AddComponent<SpriteRenderer>();
        // At 2 pixels per unit, the one-pixel sprite is half a world unit wide, half the size of
        // the 1-unit sprite the brick uses.
        sprite.sprite = MakeSprite(2f);
        // The gold (1, 0.84, 0) is the same colour Build later gives the golden present.
        sprite.color = new Color(1f, 0.84f, 0f);
        poolObject.gameObject.AddComponent<Rigidbody2D>();
        poolObject.gameObject.AddComponent<Coin>().spriteRenderer = sprite;
        return poolObject;
    }

    private static PoolObject Particles(string name, float lifetime)
    {
        // The ParticleSystem and the setting that drives it both sit on the pooled object itself.
        // Both pools built this way pass lifetimes above 0 (2 and 4), so their copies get a
        // start-time lifetime.
        PoolObject poolObject = Prefab(name, lifetime);
        ParticleSystem particles = poolObject.gameObject.AddComponent<ParticleSystem>();
        poolObject.gameObject.AddComponent<ParticleEmitterSetting>().targetParticleSystem = particles;
        return poolObject;
    }

    private static PoolObject BrokeLineEffectPrefab()
    {
        // Unlike Particles, this template keeps its particle system on a child. The root therefore
        // carries a settings group whose array lists that one child setting.
        PoolObject poolObject = Prefab("BrokeLineEffect", 2f);
        GameObject child = Node("BrokeLineParticles", poolObject.transform);
        ParticleEmitterSetting setting = child.AddComponent<ParticleEmitterSetting>();
        setting.targetParticleSystem = child.AddComponent<ParticleSystem>();
        poolObject.gameObject.AddComponent<ParticleEmitterSettingsGroup>().particleEmitterSettingArray = new[] { setting };
        return poolObject;
    }

    /// <summary>
    /// Makes a horizontal marker line at the scene root: a CanvasGroup handed to the line
    /// component, and a white bar 12 units wide and 0.05 units tall stretched from the 1-unit
    /// sprite.
    /// </summary>
    private static T Line<T>(string name, bool active) where T : LineSettings
    {
        GameObject go = Node(name, null);
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        T line = go.AddComponent<T>();
        line.canvasGroup = group;
        SpriteObject(name + "Bar", go.transform, Vector3.zero, new Vector3(12f, 0.05f, 1f), Color.white);
        // The active state is set last, so every component above is added while the object is
        // still active, even when the caller asks for an inactive line.
        go.SetActive(active);
        return line;
    }

    private static PoolObject ScoreLinePrefab()
    {
        // The pooled player line has a name label on the left (x -4) and a score label on the
        // right (x 4). Both sit 0.3 units above a grey bar, which is thinner than Line's at 0.03
        // units.
        PoolObject poolObject = Prefab("PlayerScoreLine", 0f);
        CanvasGroup group = poolObject.gameObject.AddComponent<CanvasGroup>();
        PlayerScoreLine line = poolObject.gameObject.AddComponent<PlayerScoreLine>();
        line.canvasGroup = group;
        line.nameText = Label("PlayerName", poolObject.transform, -4f, 0.3f, "");
        line.scoreText = Label("PlayerScore", poolObject.transform, 4f, 0.3f, "");
        SpriteObject("PlayerScoreLineBar", poolObject.transform, Vector3.zero, new Vector3(12f, 0.03f, 1f), Color.gray);
        return poolObject;
    }

    // A present in the world: it falls, shows its coin value and sprays the coins when opened.
    private static AchievementButton PresentObject(string name, Transform parent, float displayTime)
    {
        GameObject go = Node(name, parent);
        SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = kSprite;
        sprite.color = new Color(0.9f, 0.2f, 0.3f);
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        // Pooled presents pass a display time of 0 and the golden present passes 20.
        JumpInJumpOut jumper = Jumper(go, displayTime);
        // The jumper only fades: scale, shake and rotation are all switched off.
        jumper.scaleActive = false;
        jumper.shakeActive = false;
        jumper.rotationActive = false;
        AchievementButton present = go.AddComponent<AchievementButton>();
        present.presentJumpInJumpOut = jumper;
        present.rigidBody2D = body;
        // The present itself is where its coins start from, and its value label floats 0.8 units
        // above it.
        present.coinSpawnPosition = go;
        present.valueDisplay = Label(name + "Value", go.transform, 0f, 0.8f, "");
        // The Button is added last with no listener; callers find it with GetComponent and attach
        // the opening action.
        go.AddComponent<Button>();
        return present;
    }

    /// <summary>
    /// Builds the pooled present: it shows itself each time it is enabled, a click calls
    /// UsePresent(true), and the end of its hide animation calls the pool object's Pop. The
    /// PoolObject is added directly rather than through Prefab, so only setLifetimeOnStart is set
    /// here and lifetime keeps its default.
    /// </summary>
    private static PoolObject PresentPrefab()
    {
        AchievementButton present = PresentObject("Present", PrefabRoot(), 0f);
        present.presentJumpInJumpOut.showOnEnabled = true;
        PoolObject poolObject = present.gameObject.AddComponent<PoolObject>();
        poolObject.setLifetimeOnStart = false;
        // Bound ties the click to this template's own present, so the listener calls
        // OpenAchievementPresent(present) without a lambda.
        present.GetComponent<Button>().onClick.AddListener(Bound<AchievementButton>(present, OpenAchievementPresent));
        present.presentJumpInJumpOut.onHideFinished.AddListener(poolObject.Pop);
        return poolObject;
    }

    // A present on the daily package panel; opening either one closes the panel.
    private static AchievementButton DailyPresent(string name, JumpInJumpOut panel, float x)
    {
        // The button has no click action and no caption. It sits 50 pixels below the panel's
        // centre at the given x; the two callers place their presents 400 pixels apart, at -200
        // and 200.
        Button button = MakeButton(name, panel.transform, x, -50f, null, null);
        JumpInJumpOut jumper = Jumper(button.gameObject, 0f);
        // When this present finishes hiding, it hides the whole panel. That is how opening either
        // present closes the panel.
        jumper.onHideFinished.AddListener(panel.Hide);
        AchievementButton present = button.gameObject.AddComponent<AchievementButton>();
        present.presentJumpInJumpOut = jumper;
        present.coinSpawnPosition = button.gameObject;
        // The value label sits 120 pixels below the present's centre.
        present.valueDisplay = Label(name + "Value", button.transform, 0f, -120f, "");
        return present;
    }

    /// <summary>
    /// Builds one power-up button whose Useable holds its saved ID, its price, a 1.5 price
    /// multiplicator, its stack limit and one buy message and one refusal message. The caller then
    /// adds the component that does the power-up's work.
    /// </summary>
    private static Useable PowerUp(string name, string label, Transform parent, float y, string id, int price, int maxStack, string buyMessage, string refusal)
    {
        Button button = MakeButton(name, parent, 0f, y, null, label);
        Useable useable = button.gameObject.AddComponent<Useable>();
        useable.ID = id;
        useable.button = button;
        // The power-up's own click handler acts first and then buys through the Useable.
        useable.customControlledPurchase = true;
        useable.startPrice = price;
        useable.price = price;
        useable.priceMultiplicator = 1.5f;
        useable.maxStackCount = maxStack;
        // The price label starts at the start price, 60 pixels below the centre. The count label
        // starts at "0" near the top-right of the 160-pixel button, and "LOCKED" covers the
        // centre.
        useable.priceText = Label(name + "Price", button.transform, 0f, -60f, price.ToString());
        useable.buyCounterText = Label(name + "Count", button.transform, 60f, 60f, "0");
        useable.notPurchaseableOverlay = Label(name + "Locked", button.transform, 0f, 0f, "LOCKED").gameObject;
        useable.clickSound = kClick;
        useable.buyMessages = new[] { buyMessage };
        useable.notAvaliableMessages = new[] { refusal };
        return useable;
    }

    private static void AddGameAction(Useable useable, GameActionPowerup.GameAction action)
    {
        // Adds the component that runs one GameAction and links it to the button's Useable. Build
        // uses this for Extend, SaveState and Compress; slow down gets its own SlowDownPowerup
        // instead.
        GameActionPowerup powerup = useable.gameObject.AddComponent<GameActionPowerup>();
        powerup.useable = useable;
        powerup.action = action;
    }

    /// <summary>
    /// Builds one 800x250 palette row that is bought once (unlockeable) for the given price. The
    /// colours passed in are hex strings, converted in order by Hex.
    /// </summary>
    private static ColorPalette Palette(string name, Transform parent, float y, string id, int price, params string[] colors)
    {
        RectTransform rect = Rect(name, parent, 0f, y, 800f, 250f);
        Useable useable = rect.gameObject.AddComponent<Useable>();
        useable.ID = id;
        useable.unlockeable = true;
        useable.startPrice = price;
        useable.price = price;
        useable.clickSound = kClick;
        useable.buyMessages = new[] { "NEW COLOURS!" };
        useable.notAvaliableMessages = new[] { "NOT ENOUGH COINS" };
        ColorPalette palette = rect.gameObject.AddComponent<ColorPalette>();
        palette.colors = new Color[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            // For example, "#F1C40F" becomes (241, 196, 15) / 255, about (0.945, 0.769, 0.059).
            palette.colors[i] = Hex(colors[i]);
        }
        return palette;
    }

    // The cell each palette creates under itself: buy button, price tag, colour strip, shadow.
    private static GameObject PaletteCell()
    {
        RectTransform rect = Rect("Cell", PrefabRoot(), 0f, 0f, 800f, 250f);
        ColorCell cell = rect.gameObject.AddComponent<ColorCell>();
        // The shadow is created first, so as the earliest sibling it is drawn behind the colour
        // strip and the button. It has the cell's size, shifted 10 pixels right and 10 pixels
        // down.
        cell.shadowImage = Rect("Shadow", rect, 10f, -10f, 800f, 250f).gameObject.AddComponent<Image>();
        RectTransform colors = Rect("Colors", rect, 0f, 0f, 800f, 250f);
        colors.gameObject.AddComponent<Image>();
        cell.colorTransition = colors.gameObject.AddComponent<ColorTransition>();
        cell.buyButton = MakeButton("Buy", rect, 0f, 0f, null, null);
        ((RectTransform)cell.buyButton.transform).sizeDelta = rect.sizeDelta;
        // The price tag sits 300 pixels right of centre, near the right end of the 800-pixel cell,
        // with its own CanvasGroup for fading.
        RectTransform priceTag = Rect("PriceTag", rect, 300f, 0f, 160f, 80f);
        cell.priceCanvasGroup = priceTag.gameObject.AddComponent<CanvasGroup>();
        cell.priceText = Label("Price", priceTag, 0f, 0f, "");
        return rect.gameObject;
    }

    private static ScreenshotDisplayer Screenshot(Transform canvas, BrickManager bm)
    {
        // Builds the end-of-run picture panel: a 700x900 raw image for the screenshot, caption and
        // score labels above it, an underline text below it, and a share button whose Share
        // component uses the file "screenshot.png".
        JumpInJumpOut panel = Panel("ScreenshotPanel", canvas, 0f, 0f, 800f, 1200f, 0f);
        ScreenshotDisplayer displayer = panel.gameObject.AddComponent<ScreenshotDisplayer>();
        displayer.jumpInJumpOut = panel;
        displayer.canvasGroup = panel.canvasGroup;
        displayer.screeshot = Rect("Screenshot", panel.transform, 0f, 0f, 700f, 900f).gameObject.AddComponent<RawImage>();
        displayer.captionText = Label("ScreenshotCaption", panel.transform, 0f, 520f, "");
        displayer.scoreText = Label("ScreenshotScore", panel.transform, 0f, 440f, "");
        displayer.underlineText = Label("ScreenshotUnderline", panel.transform, 0f, -480f, "");
        Button shareButton = MakeButton("ShareButton", panel.transform, 0f, -560f, null, "SHARE");
        Share share = shareButton.gameObject.AddComponent<Share>();
        share.imageFileName = "screenshot.png";
        // The share text is fixed here, so every share sends the same words with the picture.
        shareButton.onClick.AddListener(() => share.SharePictureWithText("Look how high I stacked! https://example.org/stack"));
        return displayer;
    }

    private static Shop BuildShop(Transform canvas, BrickManager bm)
    {
        // Offers are stacked 180 pixels apart from y 600 downwards, each 160 pixels tall, leaving
        // a 20-pixel gap. The x2 daily offer takes its slot at -120 through its own container.
        JumpInJumpOut panel = Panel("ShopPanel", canvas, 0f, 0f, 1000f, 1700f, 0f);
        // The shop sits below its panel, so only its offers' jumpers show the prices in turn.
        RectTransform content = Rect("ShopContent", panel.transform, 0f, 0f, 1000f, 1500f);
        Shop shop = content.gameObject.AddComponent<Shop>();
        shop.shopJumpInJumpOut = panel;
        shop.shopScrollRect = content.gameObject.AddComponent<ScrollRect>();
        // The prices follow the panel: they show once the panel has finished jumping in, and start
        // hiding as soon as it starts jumping out.
        panel.onShowFinished.AddListener(shop.ShowPrices);
        panel.onHideStarted.AddListener(shop.HidePrices);
        // The close button near the panel's top-right corner calls shop.Hide.
        MakeButton("ShopCloseButton", panel.transform, 420f, 780f, shop.Hide, "X");

        ShopEntry("ShopCoins100", content, 600f, ShopItemUseages.BuyCoin, 20, 100, "coins100", bm);
        ShopEntry("ShopCoins500", content, 420f, ShopItemUseages.BuyCoin, 30, 500, "coins500", bm);

        ShopItem adFree = ShopEntry("ShopAdFree", content, 240f, ShopItemUseages.AntiAd, 0, 0, "adfree", bm);
        // The ad-free offer fills each of Shop's ad-free lists with one entry: the offer, its
        // check icon, an icon 300 pixels left of centre, its store price and its button. It also
        // gets a Useable.
        shop.noAdOffer.Add(adFree.gameObject);
        shop.noAdCheckIcon.Add(Check(adFree).gameObject);
        shop.noAdIcon.Add(Rect("ShopAdFreeIcon", adFree.transform, -300f, 0f, 80f, 80f).gameObject.AddComponent<Image>().gameObject);
        shop.noAdPrice.Add(StorePrice(adFree));
        shop.noAdButtons.Add(adFree.GetComponent<Button>());
        shop.noAdUseable = ShopUseable(adFree);

        ShopItem daily = ShopEntry("ShopDailyPackage", content, 60f, ShopItemUseages.DailyCoinPackage, 0, 0, "dailypackage", bm);
        shop.dailyCoinPackageUseable = ShopUseable(daily);
        shop.dailyCoinPackageOffer.Add(daily.gameObject);
        shop.dailyCoinPackagePrice.Add(StorePrice(daily));
        shop.dailyCoinPackageButton.Add(daily.GetComponent<Button>());
        shop.dailyCoinPackageCheckIcon.Add(Check(daily));

        // The x2 entry is placed at 0 inside this container, so it shows at the container's y of
        // -120. Shop receives the container as a whole along with the entry's parts.
        GameObject x2Offer = Rect("DailyPackageX2Offer", content, 0f, -120f, 900f, 160f).gameObject;
        ShopItem x2 = ShopEntry("ShopDailyPackageX2", x2Offer.transform, 0f, ShopItemUseages.DailyCoinPackageX2, 0, 0, "dailypackagex2", bm);
        shop.dailyCoinPackageX2Offer = x2Offer;
        shop.dailyCoinPackageX2JumpInJumpOut = x2.GetComponent<JumpInJumpOut>();
        shop.dailyCoinPackageX2Price = StorePrice(x2);
        shop.dailyCoinPackageX2Button = x2.GetComponent<Button>();
        shop.dailyCoinPackageX2CheckIcon = Check(x2);

        // The three social offers have no product id, so a click calls Reward directly. Each gets
        // a coin label because its coin amount (50 or 100) is above 0, and the price fields read
        // that label.
        shop.twitterShopItem = ShopEntry("ShopFollow", content, -300f, ShopItemUseages.TwitterFollow, 10, 50, null, bm);
        shop.twitterPrice = shop.twitterShopItem.priceText.gameObject;
        shop.rateAppShopItem = ShopEntry("ShopRate", content, -480f, ShopItemUseages.RateApp, 10, 50, null, bm);
        shop.rateAppPrice = shop.rateAppShopItem.priceText.gameObject;
        shop.installOtherAppShopItem = ShopEntry("ShopInstallApp", content, -660f, ShopItemUseages.InstallAnotherApp, 20, 100, null, bm);
        shop.installOtherAppPrice = shop.installOtherAppShopItem.priceText.gameObject;
        // The app logo goes at the install offer's left end, and the app name goes at its centre.
        shop.appLogoImage = Rect("AppLogo", shop.installOtherAppShopItem.transform, -300f, 0f, 100f, 100f).gameObject.AddComponent<Image>();
        shop.appNameText = Label("AppName", shop.installOtherAppShopItem.transform, 0f, 0f, "");
        return shop;
    }

    // An offer that pops in with the prices. A product id makes it a store purchase (its price
    // from the store), without one it is a reward given on the click.
    private static ShopItem ShopEntry(string name, Transform parent, float y, ShopItemUseages usage, int coinsToSpawn, int coins, string productId, BrickManager bm)
    {
        Button button = MakeButton(name, parent, 0f, y, null, null);
        ((RectTransform)button.transform).sizeDelta = new Vector2(900f, 160f);
        Jumper(button.gameObject, 0f);
        ShopItem item = button.gameObject.AddComponent<ShopItem>();
        item.shopItemUsage = usage;
        item.coinsToSpawn = coinsToSpawn;
        item.receiveCoinAmount = coins;
        // Only offers that give coins get this label. With 0 coins priceText is never set, so the
        // ad-free and daily offers have none.
        if (coins > 0)
        {
            item.priceText = Label(name + "Coins", button.transform, -150f, 0f, "");
        }
        // Every offer, store or reward, reports completion to BrickManager's OnPurchasedProduct.
        // The listener is added before the branch, so both kinds get it.
        item.onPurchaseCompletedEvent.AddListener(bm.OnPurchasedProduct);
        if (productId == null)
        {
            button.onClick.AddListener(item.Reward);
            return item;
        }
        // A store offer gets an IAPButton with its product id, a legacy Text for the store price
        // at the offer's right, and a purchase-complete listener that calls item.Purchased.
        IAPButton iap = button.gameObject.AddComponent<IAPButton>();
        iap.productId = productId;
        iap.priceText = Rect(name + "Price", button.transform, 300f, 0f, 200f, 80f).gameObject.AddComponent<Text>();
        iap.onPurchaseComplete.AddListener(item.Purchased);
        return item;
    }

    // The Useable of a store offer only takes its button out when it is owned; its coin price is
    // not shown.
    private static Useable ShopUseable(ShopItem item)
    {
        Useable useable = item.gameObject.AddComponent<Useable>();
        useable.button = item.GetComponent<Button>();
        useable.customControlledPurchase = true;
        useable.startPrice = 0;
        useable.price = 0;
        // The coin price label is created so the Useable has one, and is disabled straight away.
        useable.priceText = Label(item.name + "CoinPrice", item.transform, 0f, 0f, "");
        useable.priceText.enabled = false;
        return useable;
    }

    private static Image Check(ShopItem item)
    {
        // The check icon is created inactive at x 380, inside the right edge of the 900-pixel
        // offer.
        return Rect(item.name + "Check", item.transform, 380f, 0f, 60f, 60f, false).gameObject.AddComponent<Image>();
    }

    private static GameObject StorePrice(ShopItem item)
    {
        // This only works on offers built with a product id; the other offers have no IAPButton,
        // and GetComponent returns null for them.
        return item.GetComponent<IAPButton>().priceText.gameObject;
    }

    private static OtherApps.AppInfo App(OtherApps.AppType type, string name, string link)
    {
        // Builds one entry for the OtherApps list; every entry uses the shared placeholder sprite.
        OtherApps.AppInfo app = new OtherApps.AppInfo();
        app.sprite = kSprite;
        app.appType = type;
        app.name = name;
        app.link = link;
        return app;
    }
}
