using UnityEngine;

/// <summary>
/// A rope made of its children, the segments, in order. Each segment is kept within its starting
/// distance of the one before, so the rope follows its first segment.
/// </summary>
public class Rope : MonoBehaviour
{
    private float[] mSegmentLengths;

    private void Awake()
    {
        mSegmentLengths = new float[transform.childCount];
        for (int i = 1; i < transform.childCount; i++)
        {
            mSegmentLengths[i] = Vector3.Distance(transform.GetChild(i).position, transform.GetChild(i - 1).position);
        }
    }

    private void LateUpdate()
    {
        for (int i = 1; i < transform.childCount; i++)
        {
            Transform segment = transform.GetChild(i);
            Vector3 previous = transform.GetChild(i - 1).position;
            Vector3 offset = segment.position - previous;
            if (offset.magnitude > mSegmentLengths[i])
            {
                segment.position = previous + offset.normalized * mSegmentLengths[i];
            }
        }
    }
}
