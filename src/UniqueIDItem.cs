/*
 * Base for components that carry an ID. Start asks the nearest UniqueIDGenerator on this object or
 * its parents to assign or repair the ID, and does nothing if there is none.
 */
using UnityEngine;

public abstract class UniqueIDItem : MonoBehaviour
{
    [SerializeField]
    [ShowOnlyAttribute]
    [Header("UniqueIDItem")]
    public string ID = string.Empty;

    protected virtual void Start()
    {
        UniqueIDGenerator generator = GetComponentInParent<UniqueIDGenerator>();
        if (generator == null)
        {
            return;
        }

        if (generator != null)
        {
            generator.SetIdentityIfNotAvaliable(this);
        }
    }
}
