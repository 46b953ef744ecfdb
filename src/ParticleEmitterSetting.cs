/*
 * Emits particles in a short series of bursts rather than all at once, can recolour each burst,
 * and raises onParticlesDied once the last particles should have expired. The Burst overloads
 * differ only in how the total is chosen: at random from emitVolume, as a percent of it, or from a
 * caller's range. Each overload starts the main BurstRoutine and stores it in mCoroutine, and Stop
 * halts only the newest of these. With burstOnEnable, enabling the component starts a white burst,
 * which repeats after random pauses when burstLoop is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class ParticleEmitterSetting : MonoBehaviour
{
    public ParticleSystem targetParticleSystem;

    public bool generateRandomColor = false;
    public bool changeColorForEachBurst = true;

    public RangeFloat delayRange = new RangeFloat(0.01f, 0.1f);
    public RangeInt emitVolume = new RangeInt(50, 500);
    public RangeInt burstCountRange = new RangeInt(5, 10);

    public bool burstOnEnable = false;
    public bool burstLoop = false;
    public RangeFloat burstLoopPause = new RangeFloat(1f, 5f);

    public UnityEvent onParticlesDied;
    public UnityEvent onBurstIteration;

    private Coroutine mCoroutine;

    private Color Color
    {
        get { return targetParticleSystem.main.startColor.color; }
        set
        {
            Awake();
            var colorModule = targetParticleSystem.main.startColor;
            colorModule.color = value;
        }
    }

    private void Awake()
    {
        if (targetParticleSystem == null)
        {
            targetParticleSystem = GetComponent<ParticleSystem>();
        }
    }

    public void Stop()
    {
        StopCoroutine(mCoroutine);
    }

    private void OnEnable()
    {
        if (burstOnEnable)
        {
            mCoroutine = StartCoroutine(BurstRoutine(Color.white));
        }
    }

    public void Emit(int particles)
    {
        targetParticleSystem.Emit(particles);
    }

    public void Burst()
    {
        mCoroutine = StartCoroutine(BurstRoutine(emitVolume.Random(), targetParticleSystem.main.startColor.color));
    }

    public void Burst(Color startColor, Color[] colors = null)
    {
        mCoroutine = StartCoroutine(BurstRoutine(emitVolume.Random(), startColor, colors));
    }

    public void Burst(float particleCountInPercent, Color startColor, Color[] colors = null)
    {
        mCoroutine = StartCoroutine(BurstRoutine(emitVolume.ValueFromPercent(particleCountInPercent), startColor, colors));
    }

    public void Burst(RangeInt particleCountRange, Color startColor, Color[] colors = null)
    {
        mCoroutine = StartCoroutine(BurstRoutine(particleCountRange.Random(), startColor, colors));
    }

    public IEnumerator BurstRoutine(float particleCountInPercent, Color startColor, Color[] colors = null)
    {
        yield return BurstRoutine(emitVolume.ValueFromPercent(particleCountInPercent), startColor, colors);
    }

    public IEnumerator BurstRoutine(Color startColor, Color[] colors = null)
    {
        yield return BurstRoutine(emitVolume.Random(), startColor, colors);

        // The loop recurses into this same routine after each pause, so it runs until the
        // coroutine is stopped or the object is disabled.
        if (burstLoop)
        {
            yield return new WaitForSeconds(burstLoopPause.Random());
            yield return BurstRoutine(startColor, colors);
        }
    }

    public IEnumerator BurstRoutine(int particles, Color startColor, Color[] colors = null)
    {
        var burstCount = burstCountRange.Random();

        // This is integer division, and the last burst emits the remainder; 103 particles in 5
        // bursts emit 20 four times and then 103 - 80 = 23.
        var particlesPerBurst = particles / burstCount;

        var particlesEmitted = 0;
        var lastBurstIndex = burstCount - 1;

        var maxWaitTime = 0f;

        var main = targetParticleSystem.main;

        // With random colours on, the caller's start colour is replaced before the first burst;
        // with them off, the given colour is used for every burst and colors is ignored.
        if (generateRandomColor)
        {
            startColor = CommonFunction.RandomStrongColor();
        }
        main.startColor = startColor;

        for (var i = 0; i < burstCount; i++)
        {
            if (i == lastBurstIndex)
            {
                if (generateRandomColor)
                {
                    main.startColor = startColor;
                }

                targetParticleSystem.Emit(particles - particlesEmitted);
            }
            else
            {
                if (generateRandomColor)
                {
                    main.startColor = startColor;
                }

                targetParticleSystem.Emit(particlesPerBurst);
            }

            onBurstIteration.Invoke();
            particlesEmitted += particlesPerBurst;
            // A delay also follows the last burst, before the lifetime wait below.
            yield return new WaitForSeconds(delayRange.Random());

            if (generateRandomColor && changeColorForEachBurst)
            {
                if (colors != null && colors.Length > 0)
                {
                    // The palette is indexed by the burst just emitted, so with three colours the
                    // second to fourth bursts use colors[0], [1] and [2], and the fifth wraps back
                    // to colors[0].
                    startColor = colors[i % colors.Length];
                }
                else
                {
                    startColor = CommonFunction.RandomStrongColor();
                }
            }

            // The longest maximum lifetime of the bursts, waited after the last one.
            maxWaitTime = Mathf.Max(maxWaitTime, targetParticleSystem.main.startLifetime.constantMax);
        }

        yield return new WaitForSeconds(maxWaitTime);
        onParticlesDied.Invoke();
    }
}
