/*
 * Keeps a pool of PoolObject instances: inactive ones wait on a stack, popped ones are tracked in
 * an active list, and PoolObject.Pop hands an instance back through Push. Awake adopts existing
 * children, pre-creates instances and can pop everything at once. When combineInstances is set,
 * the meshes of child MeshFilters are merged into combinedMesh[0] on enable, on each addition and,
 * if chosen, every frame. That merged mesh is then shared with the other entries of combinedMesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PoolMaster : MonoBehaviour
{
    public PoolObject instancingObject;
    /// <summary>
    /// Invoked at the end of Awake, after preloading and after any activeOnStart pops.
    /// </summary>
    private UnityEvent mOnInitialized = new UnityEvent();

    public int preloadingInstanceCount = 10;
    public GameObject instances;

    public List<MeshFilter> combinedMesh;
    public bool clearActiveOnDisable;
    public bool combineInstances = false;
    public bool combineOnUpdate = false;
    public bool multiMaterial = false;
    public bool onePassMultiMaterial = false;
    /// <summary>
    /// Set to true on each enable. With onePassMultiMaterial, the first refresh clears it, so later
    /// refreshes use the single-material combine.
    /// </summary>
    private bool mFirstPassMultiMaterialRound = true;


    public bool scanOnEnable = false;

    public bool refreshOnAdd = true;
    public bool activeOnStart = false;
    public Material defaultMaterial;

    /// <summary>
    /// Inactive instances; the one pushed last is popped first.
    /// </summary>
    private Stack<PoolObject> items = new Stack<PoolObject>();
    private List<PoolObject> activeObjects = new List<PoolObject>();
    private List<MeshRenderer> mCombinedMeshMeshRenderer = new List<MeshRenderer>();

    private GameObject combinedObject;
    private MeshFilter[] mMeshFilters;
    private MeshRenderer mCombinedMeshRenderer;

    private MeshFilter combinedMeshFilter;

    /// <summary>
    /// Next ID handed out by Pop. It only increments, so a reused instance gets a new ID on each
    /// pop.
    /// </summary>
    private int mIDCounter = 0;

    public MeshRenderer MainCombinedMeshRenderer { get { return mCombinedMeshRenderer; } }
    public List<MeshRenderer> CombinedMeshRenderer { get { return mCombinedMeshMeshRenderer; } }
    public List<PoolObject> ActiveObjects { get { return activeObjects; } }
    public UnityEvent OnInitialized { get { return mOnInitialized; } }
    public int CountInactive { get  { return items.Count; } }
    /// <summary>
    /// Inactive plus active. An object taken out with UnregisterFromActivePool is no longer
    /// counted.
    /// </summary>
    public int CountAll { get { return items.Count + activeObjects.Count; } }

    private void Awake()
    {
        // The true flag includes inactive children, so every child PoolObject is owned by this pool;
        // the inactive ones are pushed into items.
        foreach (PoolObject poolObject in GetComponentsInChildren<PoolObject>(true))
        {
            poolObject.pool = this;
            if (!poolObject.gameObject.activeInHierarchy)
            {
                items.Push(poolObject);
            }
        }

        // Without the true flag, only objects active in the hierarchy are returned, so this list
        // holds the children that start active.
        foreach (PoolObject poolObject in GetComponentsInChildren<PoolObject>())
        {
            activeObjects.Add(poolObject);
        }

        // Tops up the inactive stack: with the default of 10 and 4 inactive children, 6 new
        // instances are made.
        if (CountInactive < preloadingInstanceCount)
        {
            EnlargeInstanceCountTo(preloadingInstanceCount);
        }

        if (activeOnStart)
        {
            // Pops every inactive instance with show set to true, so all of them become active and
            // each one triggers OnObjectAdded.
            while (CountInactive > 0)
            {
                Pop();
            }
        }

        mOnInitialized.Invoke();
    }

    private void Start()
    {
        if (Application.isPlaying && combineInstances)
        {
            RefreshCombinedObject();
        }

        // Repeats the enable logic once Start runs. With combineInstances set, the combined mesh
        // is therefore refreshed by the call above, again inside OnEnable, and once more by
        // Unity's own OnEnable earlier.
        OnEnable();
    }

    public PoolObject Pop(bool show = true)
    {
            // An empty stack grows by exactly one instance, so Pop always has an item to return.
            if (items.Count == 0)
            {
                EnlargeInstanceCountTo(items.Count + 1);
            }

                    PoolObject poolObj = items.Pop();
                    activeObjects.Add(poolObj);
                    poolObj.SetID(mIDCounter);
                    mIDCounter++;
                    // With show set to false, the object is tracked as active but stays inactive
                    // in the hierarchy.
                    poolObj.gameObject.SetActive(show);

                    OnObjectAdded();

                    return poolObj;
    }

    public void Push(PoolObject poolObject)
    {
            // Deactivating the object also stops its coroutines, including its lifetime timer.
            poolObject.gameObject.SetActive(false);
            activeObjects.Remove(poolObject);
            items.Push(poolObject);
    }

    public void PushBackAllActive()
    {
        if(ActiveObjects.Count > 0)
        {
            // Iterates backward because Push removes entries from this same list.
            for (int i = ActiveObjects.Count - 1; i >= 0; i--)
            {
                Push(ActiveObjects[i]);
            }
        }
    }

    public void CreateInstances(int instanceCount)
    {
        for (int i = 0; i < instanceCount; i++)
        {
            // Unlike EnlargeInstanceCountTo, this adds the full count no matter how many instances
            // are already inactive, and it does not copy the pool's layer.
            GameObject instance = Instantiate(instancingObject.gameObject, Vector3.zero, Quaternion.identity, transform);
            instance.transform.localPosition = Vector3.zero;
            instance.SetActive(false);
            PoolObject poolObject = instance.GetComponent<PoolObject>();
            poolObject.pool = this;
            items.Push(poolObject);
        }
    }

    public void EnlargeInstanceCountTo(int instanceCount)
    {
            // Grows the inactive count up to the target; a target at or below CountInactive does
            // nothing.
            if (instanceCount > CountInactive)
            {
                while (CountInactive < instanceCount)
                {
                    PoolObject poolObject = Instantiate(instancingObject, Vector3.zero, Quaternion.identity, transform);
                    poolObject.transform.localPosition = Vector3.zero;
                    poolObject.gameObject.layer = gameObject.layer;
                    poolObject.pool = this;
                    items.Push(poolObject);
                    poolObject.gameObject.SetActive(false);
                }
            }
    }

    /// <summary>
    /// Together with RegisterInActivePool, this lets an object leave or re-enter the active list
    /// without being pushed. Re-entering also triggers OnObjectAdded.
    /// </summary>
    public void UnregisterFromActivePool(PoolObject poolObject)
    {
        activeObjects.Remove(poolObject);
    }

    public void RegisterInActivePool(PoolObject poolObject)
    {
        activeObjects.Add(poolObject);
        OnObjectAdded();
    }

    public void OnObjectAdded()
    {
        if (combineInstances && refreshOnAdd)
        {
            RefreshCombinedObject();
        }
    }

    public void RefreshCombinedObject()
    {
        // Returns early when combinedMesh has no target to combine into.
        if (!(combinedMesh.Count > 0))
        {
            return;
        }

        // With scanOnEnable, the filter list gathered in OnEnable is reused. Otherwise the
        // children are rescanned on every refresh, which picks up newly popped instances.
        if (!scanOnEnable)
        {
            mMeshFilters = GetComponentsInChildren<MeshFilter>();
        }

        if (mMeshFilters == null)
        {

            return;
        }

        if (multiMaterial)
        {
            // The first round uses the multi-material combine and keeps the renderer it returns;
            // onePassMultiMaterial limits this to one round per enable.
            if (mFirstPassMultiMaterialRound)
            {
                mCombinedMeshRenderer = CommonFunction.CombineMultiMaterialMeshes(combinedMesh[0], mMeshFilters, false, true, mCombinedMeshRenderer);
                if (onePassMultiMaterial)
                {
                    mFirstPassMultiMaterialRound = false;
                }
            }
            else
            {
                CommonFunction.CombineSingleMaterialMeshes(combinedMesh[0], mMeshFilters, false, false, false);
            }
        }
        else
        {
            CommonFunction.CombineSingleMaterialMeshes(combinedMesh[0], mMeshFilters,  false, false, false);

            if (!scanOnEnable)
            {
                // Finds or adds a renderer on the target. A newly added renderer takes the
                // material of the first MeshRenderer found under the pool, or defaultMaterial if
                // none is found.
                if (mCombinedMeshRenderer == null)
                {

                    mCombinedMeshRenderer = combinedMesh[0].GetComponent<MeshRenderer>();
                    if (mCombinedMeshRenderer == null)
                    {
                        mCombinedMeshRenderer = combinedMesh[0].gameObject.AddComponent<MeshRenderer>();
                        MeshRenderer mr = GetComponentInChildren<MeshRenderer>();
                        if (mr != null)
                        {
                            mCombinedMeshRenderer.sharedMaterial = mr.sharedMaterial;
                        }
                        else
                        {
                            mCombinedMeshRenderer.sharedMaterial = defaultMaterial;
                        }

                        
                    }
                }
            }
            else
            {
                // In scan mode the renderer is only looked up here, never added.
                if (mCombinedMeshRenderer == null)
                {
                    mCombinedMeshRenderer = combinedMesh[0].gameObject.GetComponent<MeshRenderer>();
                }
            }
        }

        CloneObjects();
    }

    /// <summary>
    /// Copies the mesh of combinedMesh[0] to every other entry. In multi-material mode it also
    /// copies the material, but only for indexes that exist in the renderer list built by OnEnable.
    /// </summary>
    private void CloneObjects()
    {
        for (int i = 1; i < combinedMesh.Count; i++)
        {
            combinedMesh[i].sharedMesh = combinedMesh[0].sharedMesh;

            if (multiMaterial)
            {
                if (mCombinedMeshMeshRenderer.Count > i)
                {
                    mCombinedMeshMeshRenderer[i].sharedMaterial = mCombinedMeshRenderer.sharedMaterial;
                }
            }
        }
    }

    private void OnEnable()
    {
        mFirstPassMultiMaterialRound = true;

        if (scanOnEnable)
        {
            // Rebuilds the renderer list for combinedMesh, adding a MeshRenderer where one is
            // missing and skipping null entries.
            mCombinedMeshMeshRenderer.Clear();
            mMeshFilters = GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < combinedMesh.Count; ++i)
            {
                if (combinedMesh[i] != null)
                {
                    MeshRenderer mr = combinedMesh[i].GetComponent<MeshRenderer>();
                    if (mr == null)
                    {
                        mCombinedMeshMeshRenderer.Add(combinedMesh[i].gameObject.AddComponent<MeshRenderer>());
                    }
                    else
                    {
                        mCombinedMeshMeshRenderer.Add(mr);
                    }
                }
            }
        }

        if (Application.isPlaying && combineInstances)
        {
            RefreshCombinedObject();
        }
    }


    private void OnDisable()
    {
        // If this GameObject itself was deactivated, activeSelf is already false and nothing is
        // pushed back. Active objects return to the stack only when the component is disabled or
        // an ancestor goes inactive.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (clearActiveOnDisable)
        {
            PushBackAllActive();
        }
    }

    public void Clear()
    {
        // Destroys only inactive instances; active ones remain and can still be pushed back later.
        while (items.Count != 0)
        {
            Destroy(items.Pop().gameObject);
        }
    }

    private void Update()
    {
        // With combineOnUpdate set, the combined mesh is rebuilt on every frame.
        if (Application.isPlaying && combineInstances && combineOnUpdate)
        {
            RefreshCombinedObject();
        }
    }
}
