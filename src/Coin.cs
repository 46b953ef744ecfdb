using System.Collections;
using UnityEngine;

/// <summary>
/// A coin from BrickManager.coinPool. Taken from the pool it is a tower coin: it floats where it is
/// put, spins, and waits until the brick under it is placed; then it flies into the CoinAttractor.
/// SetFree turns it into a coin sprayed by a present or the shop, which falls for flyDelay seconds
/// before it flies in. Each coin that arrives adds one coin to the counter.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Coin : Collectable
{
    [Header("Coin")]
    public float flyDelay = 1f;
    public float flyDuration = 0.5f;
    public float rotationSpeed = 180f;
    public float scalePulse = 0.1f;

    private PoolObject mPoolObject;
    private Rigidbody2D mRigidBody2D;
    private bool mWaiting;
    private bool mAutoRotateAndScale;
    private bool mFakeCoin;

    public Rigidbody2D RigidBody2D
    {
        get { return mRigidBody2D; }
    }

    /// <summary>
    /// A tower coin that is not collected yet.
    /// </summary>
    public bool Waiting
    {
        get { return mWaiting; }
    }

    private void Awake()
    {
        mPoolObject = GetComponent<PoolObject>();
        mRigidBody2D = GetComponent<Rigidbody2D>();
    }

    private void OnEnable()
    {
        mWaiting = true;
        mFakeCoin = false;
        mAutoRotateAndScale = true;
        mRigidBody2D.isKinematic = true;
        mRigidBody2D.velocity = Vector2.zero;
        transform.localRotation = Quaternion.identity;

        Color color = spriteRenderer.color;
        color.a = 1f;
        spriteRenderer.color = color;
    }

    private void Update()
    {
        if (mAutoRotateAndScale)
        {
            transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime);
            transform.localScale = (1f + scalePulse * Mathf.Sin(Time.time * 3f)).FillVector3();
        }
    }

    /// <summary>
    /// free keeps the body floating (kinematic), otherwise it falls and takes forces.
    /// autoRotateAndScale keeps the tower coin's spin and pulse. A fakeCoin is not earned in play:
    /// it stops waiting and flies in after flyDelay. The coin moves to the interaction layer given.
    /// </summary>
    public void SetFree(bool free, bool autoRotateAndScale, bool fakeCoin, int interactionLayerToBe)
    {
        mRigidBody2D.isKinematic = free;
        mAutoRotateAndScale = autoRotateAndScale;
        mFakeCoin = fakeCoin;
        gameObject.layer = interactionLayerToBe;

        if (fakeCoin)
        {
            mWaiting = false;
            StartCoroutine(FlyRoutine(flyDelay));
        }
    }

    /// <summary>
    /// The brick under this tower coin was placed: it stops waiting and flies into the counter.
    /// </summary>
    public void Collect()
    {
        mWaiting = false;
        BrickManager.Instance.SetCoinNotWaiting(mPoolObject);
        BrickManager.Instance.collectedCoinSounds.Random().Play(1f, BrickManager.Instance.collectedCoinSoundPitchRange.Random(0.1f));
        StartCoroutine(FlyRoutine(0f));
    }

    /// <summary>
    /// Only waiting coins fade; a coin on its way to the counter stays as it is.
    /// </summary>
    public override void RefreshCollectableVisibility(float distance)
    {
        if (mWaiting)
        {
            base.RefreshCollectableVisibility(distance);
        }
    }

    /// <summary>
    /// Speeds up towards the counter, which may move meanwhile. Returning the coin to its pool stops
    /// this routine, so a coin taken back never arrives.
    /// </summary>
    private IEnumerator FlyRoutine(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        mRigidBody2D.isKinematic = true;
        mRigidBody2D.velocity = Vector2.zero;
        Vector3 start = transform.position;
        for (float time = 0f; time < flyDuration; time += Time.deltaTime)
        {
            float f = time / flyDuration;
            transform.position = Vector3.Lerp(start, CoinAttractor.Instance.transform.position, f * f);
            yield return null;
        }

        BrickManager brickManager = BrickManager.Instance;
        CoinAttractor.Instance.AddCoins(1);
        if (!mFakeCoin)
        {
            brickManager.EarnedCoins(1);
        }
        brickManager.coinIntoBucketSounds.Random().Play(1f, brickManager.coinIntoBucketSoundsPitchRange.Random(0.1f));

        PoolObject particles = brickManager.coinParticlePool.Pop();
        particles.transform.position = CoinAttractor.Instance.transform.position;
        particles.GetComponent<ParticleEmitterSetting>().Burst();

        mPoolObject.Pop();
    }
}
