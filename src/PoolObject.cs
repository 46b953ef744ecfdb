/*
 * A pooled instance that goes back to its PoolMaster, or destroys itself if it has none. This
 * happens after a lifetime, after its audio ends or on request. Awake caches rigidbodies and, with
 * groupToOneMesh, prepares a combined MeshFilter and MeshRenderer on this object. OnEnable
 * restores the cached rigidbody poses and starts the lifetime timer, the gravity delay and timed
 * mesh combining. The pool deactivates an object on Push, which stops its coroutines, so each
 * enable starts fresh timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PoolObject : MonoBehaviour
{
    private int id;

    public float affectByGravityAfter = 2f;
    public float lifetime = 5f;
    public UnityEvent lifetimeEndEvent;
    public bool setLifetimeOnStart = true;
    public bool affectByGravityDelay = false;

    public bool combineOnUpdate = true;
    public float combineInterval = 0.05f;
    public bool popWhenFinished = true;
    /// <summary>
    /// Seconds between checks of whether the clip is still playing.
    /// </summary>
    public float waitSoundRefreshRate = 0.1f;

    [HideInInspector]
    public Rigidbody RigidBody;
    [HideInInspector]
    public Rigidbody[] RigidBodies;
    [HideInInspector]
    public MeshFilter[] MeshFilters;
    [HideInInspector]
    public MeshRenderer[] MeshRenderer;
    [HideInInspector]
    public PoolMaster pool;

    public bool groupToOneMesh = false;
    public GameObject combineThis;
    public bool multipleRigidbodies = false;
    [Header("Audio")]
    public AudioSource audioSource;

    /// <summary>
    /// Set through SetID by the pool's Pop.
    /// </summary>
    private int mID;
    private bool mAffectByGravity = false;
    private MeshRenderer mCombinedMeshRenderer;
    private MeshFilter mCombinedMeshFilter;
    /// <summary>
    /// Local poses captured in Awake and restored on each enable, so a reused instance starts again
    /// from its initial layout.
    /// </summary>
    private List<Vector3> rigidbodyPositions = new List<Vector3>();
    private List<Quaternion> rigidbodyRotations = new List<Quaternion>();
    private bool mBackToPool = false;

    public MeshRenderer MeshRendererCombined { get { return mCombinedMeshRenderer; } }
    public int ID { get { return mID; } }

    /// <summary>
    /// Does nothing without an AudioSource. With popWhenFinished set, the object returns to the
    /// pool once playback ends.
    /// </summary>
    public void Play(AudioClip audioClip)
    {
        if(audioSource == null)
        {
            return;
        }
        audioSource.clip = audioClip;
        audioSource.Play();
        

        if (popWhenFinished)
        {
            StartCoroutine(WaitForAudioToFinish());
        }
    }

    IEnumerator WaitForAudioToFinish()
    {
        // Polls every waitSoundRefreshRate seconds. If popWhenFinished is cleared in the meantime,
        // the wait ends without a Pop.
        while (audioSource.isPlaying && audioSource.time <= audioSource.timeSamples)
        {
            if (!popWhenFinished)
            {
                break;
            }
            yield return new WaitForSeconds(waitSoundRefreshRate);
        }

        if (popWhenFinished)
        {
            Pop();
        }
    }

    virtual protected void Awake()
    {
        if (combineThis == null)
        {
            combineThis = gameObject;
        }

        RigidBody = GetComponent<Rigidbody>();

        // RigidBodies is filled only when multipleRigidbodies is set.
        if (multipleRigidbodies)
        {
            RigidBodies = combineThis.GetComponentsInChildren<Rigidbody>();
        }

        if (groupToOneMesh)
        {
            MeshFilters = combineThis.GetComponentsInChildren<MeshFilter>();
            MeshRenderer = combineThis.GetComponentsInChildren<MeshRenderer>();

            // Only the first renderer stays enabled, since CombineMeshes merges all the gathered
            // filters into one mesh.
            if (MeshRenderer.Length > 1)
            {
                for (int i = 1; i < MeshRenderer.Length; i++)
                {
                    MeshRenderer[i].enabled = false;
                }
            }

            // The combined mesh lives on this object, using an existing MeshFilter and
            // MeshRenderer or adding them.
            if (mCombinedMeshFilter == null)
            {
                mCombinedMeshFilter = GetComponent<MeshFilter>();
                if (mCombinedMeshFilter == null)
                {
                    mCombinedMeshFilter = gameObject.AddComponent<MeshFilter>();
                }
            }

            if (mCombinedMeshRenderer == null)
            {
                mCombinedMeshRenderer = GetComponent<MeshRenderer>();
                if (mCombinedMeshRenderer == null)
                {
                    mCombinedMeshRenderer = gameObject.AddComponent<MeshRenderer>();
                }
            }
        }

        for (int i = 0; i < RigidBodies.Length; i++)
        {
            rigidbodyPositions.Add(RigidBodies[i].transform.localPosition);
            rigidbodyRotations.Add(RigidBodies[i].transform.localRotation);
        }
    }

    public void SetBackToPoolFlag()
    {
        mBackToPool = true;
    }

    public void SetID(int id)
    {
        mID = id;
    }


    public bool AffectByGravity()
    {
        return mAffectByGravity;
    }

    private void Update()
    {
        if (groupToOneMesh && combineOnUpdate)
        {
            CombineMeshes();
        }
    }    

    private void CombineMeshes()
    {
        CommonFunction.CombineSingleMaterialMeshes(mCombinedMeshFilter, MeshFilters, false, false, false);

        mCombinedMeshRenderer.receiveShadows = false;
        mCombinedMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        // After each rebuild, shadows are turned off and the transform holding the combined filter
        // is placed at the world origin.
        mCombinedMeshFilter.transform.position = Vector3.zero;       
    }

    private void OnEnable()
    {
        if (multipleRigidbodies)
        {
            if (RigidBodies.Length > 1)
            {
                // Index 0 is skipped, so only the other rigidbodies are reset to their captured
                // local poses.
                for (int i = 1; i < RigidBodies.Length; ++i)
                {
                    RigidBodies[i].transform.localPosition = rigidbodyPositions[i];
                    RigidBodies[i].transform.localRotation = rigidbodyRotations[i];
                }
            }
        }

        if (setLifetimeOnStart)
        {
            // The event iterator is created here but runs only when LifeTimeRoutine yields it. So
            // lifetimeEndEvent fires after lifetime seconds, and Pop follows one frame later.
            SetLifeTime(lifetime, lifeTimeEndEventInvoke());
        }

        if (affectByGravityDelay)
        {
            mAffectByGravity = false;
            // AffectByGravity reports false until the delegate handed to CommonFunction.Execute,
            // along with affectByGravityAfter, runs.
            StartCoroutine(CommonFunction.Execute(
            delegate {
                mAffectByGravity = true;
            }, affectByGravityAfter, true));
        }
        else
        {
            mAffectByGravity = true;
        }

        if(!combineOnUpdate && groupToOneMesh)
        {
            // When combining is not done every frame, it runs in a loop every combineInterval
            // seconds, and deactivation stops that loop.
            StartCoroutine(CommonFunction.ExecuteLoop(delegate { CombineMeshes();  }, combineInterval));
        }
    }

    IEnumerator lifeTimeEndEventInvoke()
    {
        if(lifetimeEndEvent != null)
        {
          lifetimeEndEvent.Invoke();
        }

        yield return null;
    }

    public void Pop()
    {
        // Stops any audio before pushing, so a returned instance is silent; without a pool, the
        // object is destroyed instead.
        if (pool != null)
        {
            if(audioSource != null)
            {
                audioSource.Stop();
            }
            pool.Push(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Like RegisterInActivePool, this returns the object itself so calls can be chained.
    /// </summary>
    public PoolObject UnregisterFromActivePool()
    {
        if (pool != null)
        {
            pool.UnregisterFromActivePool(this);
        }
        return this;
    }

    public PoolObject RegisterInActivePool()
    {
        if (pool != null)
        {
            pool.RegisterInActivePool(this);
        }
        return this;
    }

    /// <summary>
    /// Each call starts its own timer, and timers started earlier keep running.
    /// </summary>
    public void SetLifeTime(float lifetime, IEnumerator action = null)
    {
        StartCoroutine(LifeTimeRoutine(lifetime, action));
    }

    IEnumerator LifeTimeRoutine(float lifetime, IEnumerator action)
    {
        yield return new WaitForSeconds(lifetime);

        yield return action;
        Pop();
        
    }
}
