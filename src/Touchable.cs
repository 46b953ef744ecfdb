/*
 * A Text subclass whose Awake only calls the base implementation.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable : Text
{
    protected override void Awake()
    {
        base.Awake();
    }
}
