/*
 * Builds the "Samples" scene in code rather than loading it, in one pass through Build. It makes
 * the cameras, the overlay canvas, the soft-mask window with its controls, and then the pool,
 * particle, rotator and rope objects. Objects are wired together by assigning fields and adding
 * listeners. The private helpers build prefab templates under the inactive "Prefabs" node and
 * compose labelled buttons. kSprite must be set before any helper that reads it runs.
 */
using SoftMasking;
using SoftMasking.Samples;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GameScene;

/// <summary>
/// The scene "Samples" as its scene file would hold it: the reusable components that the game's
/// objects don't carry, and the soft-mask samples, each on an object and wired in the inspector.
/// Art is a blank placeholder; prefabs are templates under the inactive "Prefabs" object. The UI
/// is an overlay canvas (1 unit a screen pixel); the world objects are seen by the main camera.
/// Objects, rects and sprites are made with the scene "Game"'s helpers and its placeholder sprite.
/// </summary>
public static class SamplesScene
{
    public static void Build()
    {
        // kSprite is GameScene's static field, reached through the using static import. MakeButton
        // and the generator read it, so it has to be set here first, and this replaces whatever
        // the Game scene left in it.
        kSprite = MakeSprite(1f);
        // The templates parented here are inactive in the hierarchy, so they don't run and
        // PrintScreen's activeInHierarchy check leaves them out.
        Transform prefabs = Node("Prefabs", null, false).transform;

        Camera camera = Node("Main Camera", null).AddComponent<Camera>();
        // Camera.main finds the camera by this tag.
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 10.5f;
        // At z -10 the camera sits in front of the world objects, which are all placed at z 0.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Camera fovCamera = Node("FovCamera", null).AddComponent<Camera>();
        fovCamera.gameObject.AddComponent<HorizontalFovSetter>().horizontalFov = 60f;

        // The canvas is centred on the screen and is exactly as large as the screen; at 1080x1920
        // it sits at (540, 960) with size 1080x1920.
        RectTransform canvas = Rect("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        canvas.gameObject.AddComponent<Canvas>();

        // Soft-mask samples: the scene chooser, a draggable masked window with a tooltip, the mask
        // toggle and the items generator that fills the window.
        Dropdown dropdown = Rect("SampleChooser", canvas, 0f, 860f, 400f, 80f).gameObject.AddComponent<Dropdown>();
        dropdown.options.Add(new Dropdown.OptionData("Game"));
        dropdown.options.Add(new Dropdown.OptionData("Samples"));
        SoftMaskSampleChooser chooser = dropdown.gameObject.AddComponent<SoftMaskSampleChooser>();
        chooser.dropdown = dropdown;
        chooser.fallbackLabel = Label("FallbackLabel", dropdown.transform, 0f, 0f, "Samples");
        // The fallback label starts hidden and is handed to the chooser.
        chooser.fallbackLabel.gameObject.SetActive(false);

        RectTransform window = Rect("Window", canvas, 0f, 200f, 600f, 800f);
        window.gameObject.AddComponent<Image>().enabled = false;
        window.gameObject.AddComponent<Mask>().enabled = false;
        window.gameObject.AddComponent<SoftMask>();
        window.gameObject.AddComponent<Draggable>();
        // The tooltip panel is created inactive and is only reached through the Tooltip
        // component's field.
        RectTransform tooltip = Rect("TooltipPanel", canvas, 0f, 0f, 300f, 80f, false);
        Label("TooltipText", tooltip, 0f, 0f, "Drag the window");
        window.gameObject.AddComponent<Tooltip>().tooltip = tooltip;
        MovementToRigidbody2D movement = window.gameObject.AddComponent<MovementToRigidbody2D>();
        Vector2ChangeFilter filter = window.gameObject.AddComponent<Vector2ChangeFilter>();
        // Each movement update is passed through the filter, and the filter's onChanged then
        // drives the counter below.
        movement.onUpdateMovement.AddListener(filter.NewValues);
        Text changesText = Label("VelocityChangesText", canvas, 0f, -250f, "");
        int changes = 0;
        // The lambda captures the local changes, so the count persists across calls; the prefix ++
        // makes the first change read "Velocity changes: 1".
        filter.onChanged.AddListener(() => changesText.text = "Velocity changes: " + ++changes);
        // Content has the window's size and is its child, so generated items are placed inside the
        // masked window.
        RectTransform content = Rect("Content", window, 0f, 0f, 600f, 800f);

        Toggle maskToggle = Rect("MaskToggle", canvas, -400f, 700f, 80f, 80f).gameObject.AddComponent<Toggle>();
        // isOn is set before the listener is added, so the toggler is not called while the scene
        // is built.
        maskToggle.isOn = true;
        Label("MaskToggleLabel", maskToggle.transform, 0f, -60f, "Soft mask");
        SoftMaskToggler toggler = maskToggle.gameObject.AddComponent<SoftMaskToggler>();
        toggler.mask = window.gameObject;
        maskToggle.onValueChanged.AddListener(toggler.Toggle);

        ItemsGenerator generator = MakeButton("GenerateButton", canvas, 400f, 700f, "Generate").gameObject.AddComponent<ItemsGenerator>();
        generator.target = content;
        generator.image = kSprite;
        generator.count = 5;
        generator.baseName = "Item";
        generator.itemPrefab = ItemPrefab(prefabs);
        // GetComponent finds the Button that MakeButton put on the same object as the generator.
        generator.GetComponent<Button>().onClick.AddListener(generator.Generate);

        // The remaining components: swipes anywhere on the screen, a counting number, a
        // colour-changing image and the buttons that pop pooled objects, play a pooled sound, burst
        // particles and rotate on a beat.
        RectTransform swipeArea = Rect("SwipeArea", canvas, 0f, 0f, 0f, 400f);
        // With anchorMin (0,0), anchorMax (1,0), the bottom-centre pivot and width 0, the area
        // spans the full screen width: a 1080x400 band along the bottom edge.
        swipeArea.anchorMin = Vector2.zero;
        swipeArea.anchorMax = Vector2.right;
        swipeArea.pivot = new Vector2(0.5f, 0f);
        swipeArea.gameObject.AddComponent<SwipeDetectionModule>().activeOnStart = true;
        swipeArea.gameObject.AddComponent<BoxCollider2D>();
        swipeArea.gameObject.AddComponent<UIBoxColliderAdjustment2D>();

        NumberInterpolator number = Rect("Number", canvas, 0f, -350f, 400f, 80f).gameObject.AddComponent<NumberInterpolator>();
        // The TextMeshProUGUI goes on the interpolator's own object; PrintScreen lists it only
        // once its text is non-empty.
        number.targetTextMeshPro = number.gameObject.AddComponent<TextMeshProUGUI>();
        MakeButton("CountButton", canvas, 300f, -350f, "Count").onClick.AddListener(() => number.InterpolateTo(100f));

        RectTransform colorImage = Rect("ColorImage", canvas, -300f, -350f, 160f, 160f);
        colorImage.gameObject.AddComponent<Image>().sprite = kSprite;
        colorImage.gameObject.AddComponent<ColorChanger>();

        PoolMaster pool = Node("Pool", null).AddComponent<PoolMaster>();
        pool.instancingObject = PoolItemPrefab(prefabs);
        pool.preloadingInstanceCount = 3;
        pool.combineInstances = true;
        pool.combineOnUpdate = true;
        pool.combinedMesh.Add(Node("PoolMesh", null).AddComponent<MeshFilter>());
        // 11025 samples on one channel at 44100 Hz makes a clip a quarter of a second long, not
        // streamed.
        AudioClip clip = AudioClip.Create("pop", 11025, 1, 44100, false);
        MakeButton("PopButton", canvas, -360f, -550f, "Pop").onClick.AddListener(() => pool.Pop());
        // Pop hands back the PoolObject it takes, and the clip is played on that object.
        MakeButton("SoundButton", canvas, -120f, -550f, "Sound").onClick.AddListener(() => pool.Pop().Play(clip));

        ParticleEmitterSettingsGroup emitters = Node("Emitters", null).AddComponent<ParticleEmitterSettingsGroup>();
        emitters.transform.position = new Vector3(3f, -8f, 0f);
        // Both emitters are children of the group at (3, -8), so they burst from the same spot.
        emitters.particleEmitterSettingArray = new[] { Emitter("Emitter1", emitters.transform), Emitter("Emitter2", emitters.transform) };
        Text burstText = Label("BurstText", canvas, 120f, -650f, "");
        emitters.onParticlesFinished.AddListener(() => burstText.text = "Particles finished");
        Button burstButton = MakeButton("BurstButton", canvas, 120f, -550f, "Burst");
        // Listeners run in the order they were added: the text is cleared before the burst starts,
        // and onParticlesFinished fills it in again afterwards.
        burstButton.onClick.AddListener(() => burstText.text = "");
        burstButton.onClick.AddListener(emitters.Burst);

        ActionRotator rotator = SpriteObject("Rotator", null, new Vector3(0f, -6f, 0f), Vector3.one, Color.white).gameObject.AddComponent<ActionRotator>();
        MakeButton("RotateButton", canvas, 360f, -550f, "Rotate").onClick.AddListener(() => rotator.Rotate());

        GameObject colorParticles = Node("ColorParticles", null);
        colorParticles.transform.position = new Vector3(-3f, -8f, 0f);
        colorParticles.AddComponent<ParticleSystem>();
        colorParticles.AddComponent<ParticleColorChanger>();

        // Two ropes of segments: one follows the mouse, the other sways by itself.
        MakeRope("Rope", new Vector3(-3f, 8f, 0f)).gameObject.AddComponent<DragRopeWithMouse>();
        MakeRope("SwayingRope", new Vector3(3f, 8f, 0f)).gameObject.AddComponent<RopeSlefMovementControl>();
    }

    /// <summary>
    /// An item template whose bars start at width 0, with its title and description labels to the
    /// right of the image.
    /// </summary>
    private static Item ItemPrefab(Transform prefabs)
    {
        Item item = Rect("Item", prefabs, 0f, 0f, 560f, 120f).gameObject.AddComponent<Item>();
        item.image = Rect("ItemImage", item.transform, -220f, 0f, 100f, 100f).gameObject.AddComponent<Image>();
        item.title = Label("Title", item.transform, 40f, 30f, "");
        item.description = Label("Description", item.transform, 40f, 0f, "");
        item.healthBar = Rect("HealthBar", item.transform, 40f, -30f, 0f, 10f);
        item.damageBar = Rect("DamageBar", item.transform, 40f, -45f, 0f, 10f);
        return item;
    }

    private static PoolObject PoolItemPrefab(Transform prefabs)
    {
        Mesh quad = new Mesh();
        // The four corners of a unit square centred on the origin.
        quad.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f) };
        GameObject go = SpriteObject("PoolItem", prefabs, Vector3.zero, Vector3.one, Color.white).gameObject;
        go.AddComponent<MeshFilter>().sharedMesh = quad;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<SpawnRotator>();
        PoolObject poolObject = go.AddComponent<PoolObject>();
        // The pooled object is given a lifetime of 3 seconds and an AudioSource on the same
        // object.
        poolObject.lifetime = 3f;
        poolObject.audioSource = go.AddComponent<AudioSource>();
        return poolObject;
    }

    private static ParticleEmitterSetting Emitter(string name, Transform parent)
    {
        ParticleSystem particles = Node(name, parent).AddComponent<ParticleSystem>();
        // Unity's ParticleSystem modules are views into the system, so setting the lifetime
        // through this local copy still changes the particle system.
        ParticleSystem.MainModule main = particles.main;
        main.startLifetime = 0.5f;
        ParticleEmitterSetting setting = particles.gameObject.AddComponent<ParticleEmitterSetting>();
        setting.targetParticleSystem = particles;
        return setting;
    }

    private static Rope MakeRope(string name, Vector3 position)
    {
        GameObject rope = Node(name, null);
        rope.transform.position = position;
        // Five segments spaced 0.6 units down; the last is at local y -2.4, so with the rope at y
        // 8 the segments run from 8 down to 5.6.
        for (int i = 0; i < 5; i++)
        {
            SpriteObject(name + "Segment" + (i + 1), rope.transform, new Vector3(0f, -0.6f * i, 0f), Vector3.one, Color.white).gameObject.AddComponent<Rigidbody2D>();
        }
        // Rope is added only after its segments exist as children.
        return rope.AddComponent<Rope>();
    }

    private static Text Label(string name, Transform parent, float x, float y, string text)
    {
        // Every label is a 300x40 Text.
        Text label = Rect(name, parent, x, y, 300f, 40f).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button MakeButton(string name, Transform parent, float x, float y, string text)
    {
        // Buttons are 200x100 with the shared sprite and a centred child label; the Button
        // component is added last and returned.
        RectTransform rect = Rect(name, parent, x, y, 200f, 100f);
        rect.gameObject.AddComponent<Image>().sprite = kSprite;
        Label(name + "Label", rect, 0f, 0f, text);
        return rect.gameObject.AddComponent<Button>();
    }
}
