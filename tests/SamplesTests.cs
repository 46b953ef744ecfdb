/*
 * Plays the Samples scene through TestHost commands (mouse presses, clicks, drags and waits in
 * game time) and checks the sample components afterwards; one test uses the Game scene instead,
 * and the last one makes static library calls. Each test starts the scene on a new data folder.
 * Listeners go onto UnityEvents before any command runs, so no event is missed. The test then
 * reads fields, texts and transforms. Find only reaches objects that are active when it is called.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SoftMasking;
using SoftMasking.Samples;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The scene "Samples" driven as a player would, and the library calls.
/// </summary>
public class SamplesTests
{
    /// <summary>
    /// GameObject.Find gives null for an absent or inactive object, so a wrong name throws
    /// NullReferenceException here instead of returning null.
    /// </summary>
    private static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    [Fact]
    public void MouseSwipePastTheMinimumLengthFiresItsDirectionOncePerPress()
    {
        TestHost.Start("Samples");
        SwipeDetectionModule swipe = Find<SwipeDetectionModule>("SwipeArea");
        List<SwipeDetectionModule.SwipeDirection> swipes = new List<SwipeDetectionModule.SwipeDirection>();
        List<Vector2> ups = new List<Vector2>();
        swipe.onSwiped.AddListener((direction, vector) => swipes.Add(direction));
        swipe.onSwipedUp.AddListener(ups.Add);

        // The 10-pixel move made 0.2 s after the press stays under the swipe's minimum length, so
        // nothing fires yet.
        TestHost.Run("mouse 100 300 down", "wait 0.2", "mouse 110 300 hold");
        Assert.Empty(swipes);

        // Moving on to (200, 600) makes the swipe vector (100, 300). Its y outweighs x, so the
        // swipe counts as Up and onSwipedUp gets that vector. Releasing afterwards adds no second
        // swipe.
        TestHost.Run("mouse 200 600 hold", "mouse 200 600 up");
        Assert.Equal(new[] { SwipeDetectionModule.SwipeDirection.Up }, swipes);
        Assert.Equal(new Vector2(100f, 300f), ups[0]);
        // The 300-unit rise took between 0.2 and 0.25 s, so the static velocity's y must lie
        // between 300 / 0.25 = 1200 and 300 / 0.2 = 1500.
        Assert.InRange(SwipeDetectionModule.swipeVelocity.y, 300f / 0.25f, 300f / 0.2f);
    }

    [Fact]
    public void RopesFollowTheMouseOrSwayAndKeepTheirSegmentLengths()
    {
        TestHost.Start("Samples");
        Transform rope = GameObject.Find("Rope").transform;
        Transform sway = GameObject.Find("SwayingRope").transform;

        // Holding the press for a second lets Rope chase the pointer while SwayingRope moves on
        // its own.
        TestHost.Run("mouse 640 960 down", "wait 1");

        Assert.Equal(new Vector3(100f * 21f / 1920f, 0f, 0f), rope.GetChild(0).position);
        Assert.InRange(sway.GetChild(0).position.x, 3.6f, 4.2f);
        foreach (Transform r in new[] { rope, sway })
        {
            for (int i = 1; i < r.childCount; i++)
            {
                // No link may lie farther than 0.601 from the one before it. Nearer is allowed, so
                // only stretching is caught.
                Assert.InRange(Vector3.Distance(r.GetChild(i).position, r.GetChild(i - 1).position), 0f, 0.601f);
            }
        }
        // The fifth link lying below -1 shows that the links after the first hang lower instead of
        // staying on its line.
        Assert.True(rope.GetChild(4).position.y < -1f);
    }

    [Fact]
    public void DraggedWindowReportsItsVelocityAndTheFilterFiresOnlyOnChanges()
    {
        TestHost.Start("Samples");
        // Starting at Vector2.one means the zero check below proves onUpdateMovement really fired.
        Vector2 velocity = Vector2.one;
        Text changes = Find<Text>("VelocityChangesText");
        Find<MovementToRigidbody2D>("Window").onUpdateMovement.AddListener(v => velocity = v);

        TestHost.Run("wait 0.5");
        Assert.Equal(Vector2.zero, velocity);
        Assert.Equal("", changes.text);

        TestHost.Run("drag Window 30 0");
        // A 30-unit drag within one step reads as about 1800 units per second, which is 30 units
        // over 1/60 s. It counts as the first change.
        Assert.InRange(velocity.x, 1799f, 1801f);
        Assert.Equal("Velocity changes: 1", changes.text);

        TestHost.Run("wait 0.5");
        // After the drag the reported velocity differs again, so the filter counts a second
        // change. An unchanged value would add none.
        Assert.Equal("Velocity changes: 2", changes.text);
    }

    [Fact]
    public void BoxColliderFitsItsRect()
    {
        TestHost.Start("Samples");
        RectTransform area = Find<RectTransform>("SwipeArea");
        BoxCollider2D box = area.GetComponent<BoxCollider2D>();
        // With size (1080, 400), the offset (0, 200) matches a pivot at the bottom centre, since
        // offset = (0.5 - pivot) × size.
        Assert.Equal(new Vector2(1080f, 400f), box.size);
        Assert.Equal(new Vector2(0f, 200f), box.offset);

        // A zero sizeDelta.x still leaves the width at 1080, so the width comes from the anchors;
        // only the height becomes 600.
        area.sizeDelta = new Vector2(0f, 600f);
        area.pivot = Vector2.zero;
        // The box is checked only after a short wait, not straight after the rect changes.
        TestHost.Run("wait 0.1");

        Assert.Equal(new Vector2(1080f, 600f), box.size);
        // Pivot (0, 0) gives (0.5 × 1080, 0.5 × 600) = (540, 300).
        Assert.Equal(new Vector2(540f, 300f), box.offset);
    }

    [Fact]
    public void ColourChangersAndRotatorsChangeTheirObjects()
    {
        TestHost.Start("Samples");
        Image image = Find<Image>("ColorImage");
        ParticleSystem particles = Find<ParticleSystem>("ColorParticles");
        // Read before any frame runs, as the baseline for the particle colour.
        Color particleColor = particles.main.startColor.color;
        TestHost.Run("wait 0.5");
        Color imageColor = image.color;
        Assert.NotEqual(Color.white, imageColor);

        // PopButton takes a pooled object whose rotation is checked below, and RotateButton sets
        // Rotator turning. After 2.1 s both colours must differ from the earlier readings.
        TestHost.Run("click PopButton", "click RotateButton", "wait 2.1");

        Assert.NotEqual(imageColor, image.color);
        Assert.NotEqual(particleColor, particles.main.startColor.color);
        Assert.NotEqual(Quaternion.identity, GameObject.Find("Rotator").transform.rotation);
        Assert.NotEqual(Quaternion.identity, Object.FindObjectOfType<PoolMaster>().ActiveObjects[0].transform.rotation);
    }

    [Fact]
    public void NumberCountsItsTextToTheNewValue()
    {
        TestHost.Start("Samples");
        TextMeshProUGUI text = Find<TextMeshProUGUI>("Number");
        int finished = 0;
        Find<NumberInterpolator>("Number").onInterpolationFinished.AddListener(() => finished++);

        TestHost.Run("click CountButton", "wait 0.5");
        Assert.StartsWith("+ ", text.text);
        // Halfway through the count, the text after the "+ " prefix parses to a value between 30
        // and 70.
        Assert.InRange(float.Parse(text.text.Substring(2)), 30f, 70f);

        // Counting again meanwhile goes on from the value shown and finishes once.
        TestHost.Run("click CountButton", "wait 0.6");
        // The restarted count is still running after 0.6 s, and the end of the first count never
        // fires the event.
        Assert.Equal(0, finished);
        TestHost.Run("wait 0.5");
        Assert.Equal("+ 100", text.text);
        // Only the count that reached 100 reports, exactly once.
        Assert.Equal(1, finished);
    }

    [Fact]
    public void PoolPopsGrowsMergesAndTakesItemsBackAfterLifetimeOrSound()
    {
        TestHost.Start("Samples");
        PoolMaster pool = Object.FindObjectOfType<PoolMaster>();
        MeshFilter merged = Find<MeshFilter>("PoolMesh");
        // The pool preloads three inactive instances at start.
        Assert.Equal(3, pool.CountInactive);

        TestHost.Run("click PopButton", "click PopButton", "click PopButton", "click PopButton");
        // The fourth pop grows the pool by one, so active and total both reach 4.
        Assert.Equal(4, pool.ActiveObjects.Count);
        Assert.Equal(4, pool.CountAll);
        // The merged mesh holds four vertices per active object: 4 × 4 = 16.
        Assert.Equal(16, merged.sharedMesh.vertexCount);

        // After 3.1 s every item's lifetime has run out, so all four are idle again and the merged
        // mesh is empty.
        TestHost.Run("wait 3.1");
        Assert.Equal(4, pool.CountInactive);
        Assert.Equal(0, merged.sharedMesh.vertexCount);

        TestHost.Run("click SoundButton");
        // The sound item is playing right after the click and is back among the idle ones within
        // 0.4 s.
        Assert.True(pool.ActiveObjects[0].audioSource.isPlaying);
        TestHost.Run("wait 0.4");
        Assert.Equal(4, pool.CountInactive);

        // CreateInstances adds idle instances: 4 + 2 = 6.
        pool.CreateInstances(2);
        Assert.Equal(6, pool.CountInactive);
        pool.Clear();
        // Unity's Destroy removes objects only at the end of a frame, so the child count is read
        // after a wait.
        TestHost.Run("wait 0.1");
        Assert.Equal(0, pool.transform.childCount);

        // A child that starts active is in use, not idle.
        GameObject owner = new GameObject("Owner");
        // The owner is inactive while the component is added, so preloadingInstanceCount can be
        // set to 0 before the pool initialises on activation.
        owner.SetActive(false);
        PoolMaster other = owner.AddComponent<PoolMaster>();
        other.preloadingInstanceCount = 0;
        Object.Instantiate(pool.instancingObject, Vector3.zero, Quaternion.identity, owner.transform);
        owner.SetActive(true);
        // Only the instantiated child is counted, which shows that no preloading took place.
        Assert.Equal(1, other.CountAll);
    }

    [Fact]
    public void CopiedItemGetsANewUniqueID()
    {
        TestHost.Start("Game");
        Useable original = Find<Useable>("SlowDownButton");
        Useable copy = Object.Instantiate(original, Vector3.zero, Quaternion.identity, original.transform.parent);

        // The generator gets a frame to deal with the copy.
        TestHost.Run("wait 0.1");

        Assert.Equal("1", original.ID);
        // The copy gets an ID of its own while the original keeps its ID, and both then count as
        // original.
        Assert.Equal("9", copy.ID);
        Assert.True(UniqueIDGenerator.Instance.IsOriginal(copy));
        Assert.True(UniqueIDGenerator.Instance.IsOriginal(original));
    }

    [Fact]
    public void EmittersBurstInPartsAndTheGroupReportsOnceAllAreFinished()
    {
        TestHost.Start("Samples");
        ParticleEmitterSettingsGroup group = Object.FindObjectOfType<ParticleEmitterSettingsGroup>();
        Text text = Find<Text>("BurstText");
        int bursts = 0;
        int finished = 0;
        foreach (ParticleEmitterSetting emitter in group.particleEmitterSettingArray)
        {
            emitter.onBurstIteration.AddListener(() => bursts++);
        }
        group.onParticlesFinished.AddListener(() => finished++);
        // Set before the burst, so the colour reaches the emitters' particle systems, as the check
        // on the first emitter shows.
        group.startColor = Color.red;

        // EngineHost.Click fires the button without running a frame, so the two bursts counted
        // here come from the click itself.
        EngineHost.Click("BurstButton");
        Assert.Equal(2, bursts);
        Assert.Equal(Color.red, group.particleEmitterSettingArray[0].targetParticleSystem.main.startColor.color);

        TestHost.Run("wait 0.3");
        // The text stays empty while bursts or particles are still going.
        Assert.Equal("", text.text);

        // At most 10 bursts 0.1 s apart, then the 0.5 s lifetime.
        TestHost.Run("wait 1.5");
        Assert.InRange(bursts, 10, 20);
        Assert.Equal("Particles finished", text.text);

        // A new burst clears the text. After 1.8 s the whole cycle has ended again, and
        // onParticlesFinished has fired once per cycle.
        TestHost.Run("click BurstButton");
        Assert.Equal("", text.text);
        TestHost.Run("wait 1.8");
        Assert.Equal(2, finished);
        Assert.Equal("Particles finished", text.text);
    }

    [Fact]
    public void SoftMaskSamplesGenerateDragTooltipToggleAndChooseScenes()
    {
        TestHost.Start("Samples");
        GameObject window = GameObject.Find("Window");
        Transform content = GameObject.Find("Content").transform;
        Assert.InRange(Find<Camera>("FovCamera").fieldOfView, 91.49f, 91.50f);

        // The drag moves Window from (0, 200) by (30, -20) to (30, 180). The toggle swaps SoftMask
        // for the standard Mask with its Image.
        TestHost.Run("click GenerateButton", "click GenerateButton", "drag Window 30 -20", "click MaskToggle");
        Assert.Equal(5, content.childCount);
        Item item = content.GetChild(4).GetComponent<Item>();
        Assert.Equal("Item 05", item.title.text);
        Assert.InRange(item.healthBar.anchorMax.x, 0.4f, 1f);
        Assert.Equal(new Vector2(30f, 180f), ((RectTransform)window.transform).anchoredPosition);
        Assert.False(window.GetComponent<SoftMask>().enabled);
        Assert.True(window.GetComponent<Mask>().enabled && window.GetComponent<Image>().enabled);

        EngineHost.PointerEnter("Window");
        TestHost.Run("mouse 100 200 down");
        // The tooltip sits at the mouse position, minus half the 1080 × 1920 screen, plus (10,
        // -20): (100 - 540 + 10, 200 - 960 - 20) = (-430, -780).
        Assert.Equal(new Vector2(100f - 540f + 10f, 200f - 960f - 20f), Find<RectTransform>("TooltipPanel").anchoredPosition);
        EngineHost.PointerExit("Window");
        // GameObject.Find only sees active objects, so null means the tooltip is gone or hidden
        // once the pointer leaves.
        Assert.Null(GameObject.Find("TooltipPanel"));

        // Choosing the first entry loads the Game scene, which contains a BrickManager.
        TestHost.Run("click SampleChooser", "click Item 0: Game");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<BrickManager>());
    }

    [Fact]
    public void LibraryCallsFlyPanelsShowToastsAndReadTheClock()
    {
        TestHost.Start("Samples");
        RectTransform canvas = Find<RectTransform>("Canvas");
        RectTransform window = Find<RectTransform>("Window");

        // FlyIn with Left places the window one canvas width (1080) to the left at once, then
        // tweens it back linearly over 1 s.
        window.FlyIn(canvas).Left(1f, Ease.Linear);
        Assert.Equal(new Vector2(-1080f, 200f), window.anchoredPosition);
        TestHost.Run("wait 1.1");
        Assert.Equal(new Vector2(0f, 200f), window.anchoredPosition);
        // Top returns the target position: x stays the same and y moves to 960.
        Assert.Equal(new Vector2(0f, 960f), window.FlyOut(canvas).Top(0.5f));

        // Capture collects everything printed inside. Both the toast off Android and the one after
        // the platform switch fall within it.
        string output = TestHost.Capture(() =>
        {
            Android.ShowToast("Not on this platform");
            Assert.Equal(0, Game.ElapsedTimeSinceReboot());
            EngineHost.Platform = RuntimePlatform.Android;
            Android.ShowToast("Saved");
            Assert.True(Game.ElapsedTimeSinceReboot() > 0);
        });
        // Only the Android toast prints. Off Android, ShowToast prints nothing and the clock reads
        // 0.
        Assert.Equal("Toast: Saved" + Environment.NewLine, output);
    }
}
