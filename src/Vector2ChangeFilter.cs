/*
 * Fires onChanged when a new Vector2 differs from the previous one on any checked axis. Each axis
 * is compared after CutAfter with its digit count, so smaller differences are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class Vector2ChangeFilter : MonoBehaviour
{
    public UnityEvent onChanged;

    public bool checkX = true;
    public int xDigits = 3;

    public bool checkY = true;
    public int yDigits = 3;

    Vector2 mLastValue = Vector2.zero;

    public void NewValues(Vector2 values)
    {
        if((checkX && values.x.CutAfter(xDigits) != mLastValue.x.CutAfter(xDigits)) ||
            (checkY && values.y.CutAfter(yDigits) != mLastValue.y.CutAfter(yDigits)))
        {
            onChanged.Invoke();
        }

        // The value is stored on every call, so each comparison is against the previous call
        // rather than the last value that fired. The first call compares against zero.
        mLastValue = values;
    }
}
