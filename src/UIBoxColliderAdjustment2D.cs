/*
 * Keeps a BoxCollider2D the same size as this RectTransform's rect and centered on it, recomputing
 * both every frame.
 */
using UnityEngine;

public class UIBoxColliderAdjustment2D : MonoBehaviour
{
    private RectTransform mRectTransform;
    private BoxCollider2D mBoxCollider2D;

    private void Awake()
    {
        if (mRectTransform == null)
        {
            mRectTransform = GetComponent<RectTransform>();
        }
        if (mBoxCollider2D == null)
        {
            mBoxCollider2D = GetComponent<BoxCollider2D>();
        }
    }

    private void Start()
    {
        Resize();
    }

    public void Resize()
    {
        // Calling Awake here caches the components in case Resize is called before Awake has run.
        Awake();
        mBoxCollider2D.size = mRectTransform.rect.size;
        // The offset moves the collider center from the pivot to the rect center. Pivot (0,0) with
        // size 100x50 gives an offset of (50,25).
        mBoxCollider2D.offset = new Vector2(-(mRectTransform.pivot.x - 0.5f) * mRectTransform.rect.size.x, -(mRectTransform.pivot.y - 0.5f) * mRectTransform.rect.size.y);
    }

    private void Update()
    {
        Resize();
    }
}
