/*
 * Hands out IDs to UniqueIDItem components among its children and keeps a map from each ID to the
 * component that owns it. Scan and ScanAndSet rebuild that map from the children and give a new ID
 * to any item whose ID is empty. ScanAndSet also renumbers items whose ID is already taken, while
 * Scan leaves such later duplicates out of the map. New IDs come from the incrementing lastID
 * counter. The static instance is set by the first Awake, or found lazily by Instance.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UniqueIDGenerator : MonoBehaviour
{
    /// <summary>
    /// Cached shared instance. Instance fills it on first access if no Awake has run yet.
    /// </summary>
    private static UniqueIDGenerator kInstance;

    [SerializeField]
    [ShowOnlyAttribute]
    public ulong lastID;

    [SerializeField]
    private Dictionary<string, UniqueIDItem> mIDItems = new Dictionary<string, UniqueIDItem>();

    public static UniqueIDGenerator Instance
    {
        get
        {
            var localInstance = kInstance;
            if (localInstance == null)
            {
                localInstance = FindObjectOfType<UniqueIDGenerator>();
                kInstance = localInstance;
                if (localInstance == null)
                {
                    return null;
                }

                // An instance found by search is given Awake, so its map is filled before it is
                // returned.
                localInstance.Awake();
            }
            return kInstance;
        }
    }

    /// <summary>
    /// An empty ID gets a new one. An ID already mapped to a different item, such as a copy
    /// carrying the same serialized ID, is replaced. An ID not in the map is kept and is not added.
    /// </summary>
    public void SetIdentityIfNotAvaliable(UniqueIDItem uniqueIDItem)
    {
        if (string.IsNullOrEmpty(uniqueIDItem.ID))
        {
            SetNewID(uniqueIDItem);
        } else
        {
            if (Contains(uniqueIDItem.ID))
            {
                if (!mIDItems[uniqueIDItem.ID].Equals(uniqueIDItem))
                {
                    SetNewID(uniqueIDItem);
                }
            }
        }
    }

    public int CountItems
    {
        get
        {
            return mIDItems.Count;
        }
    }

    public void Awake()
    {
        if (kInstance == null)
        {
            kInstance = this;
        }
        Scan();
    }

    public Dictionary<string, UniqueIDItem> GetAllItems()
    {
        return mIDItems;
    }

    public bool Contains(string id)
    {
        return mIDItems.ContainsKey(id);
    }

    /// <summary>
    /// Returns true only when the map entry for the item's ID is this exact instance, so copies
    /// that share the ID return false.
    /// </summary>
    public bool IsOriginal(UniqueIDItem item)
    {
        if (Contains(item.ID))
        {
            return ReferenceEquals(mIDItems[item.ID], item);
        }
        return false;
    }

    /// <summary>
    /// Reads the children directly, including inactive ones, rather than the map.
    /// </summary>
    public UniqueIDItem[] GetAllItemsArray()
    {
        return GetComponentsInChildren<UniqueIDItem>(true);
    }

    /// <summary>
    /// Clears only the ID. The map entry under the old ID stays.
    /// </summary>
    public void ResetItem(UniqueIDItem item)
    {
        item.ID = string.Empty;
    }

    /// <summary>
    /// The counter is incremented before formatting, so the first ID is made from 1. Dictionary.Add
    /// throws if the formatted ID is already a key.
    /// </summary>
    public string SetNewID(UniqueIDItem item)
    {
        lastID++;
        item.ID = lastID.ToHEX();

        mIDItems.Add(item.ID, item);

        return item.ID;
    }

    public void Scan()
    {
        // Clearing first drops entries for items that have left the hierarchy.
        mIDItems.Clear();
        UniqueIDItem[] items = GetComponentsInChildren<UniqueIDItem>(true);
        for (var i = 0; i < items.Length; i++)
        {
            if (items[i].ID == string.Empty)
            {
                SetNewID(items[i]);
            }
            else
            {
                // The first item found with a given ID owns it. Later duplicates keep their ID but
                // are left out of the map.
                if (!mIDItems.ContainsKey(items[i].ID))
                {
                    mIDItems.Add(items[i].ID, items[i]);
                }
            }
        }
    }

    public void ScanAndSet()
    {
        mIDItems.Clear();
        UniqueIDItem[] items = GetComponentsInChildren<UniqueIDItem>(true);
        for (var i = 0; i < items.Length; i++)
        {
            if (items[i].ID == string.Empty)
            {
                SetNewID(items[i]);
            } else
            {
                // A repeated ID is replaced with a fresh one, so each duplicate ends up with its
                // own mapped ID.
                if (mIDItems.ContainsKey(items[i].ID))
                {
                    SetNewID(items[i]);
                }
                else
                {
                    mIDItems.Add(items[i].ID, items[i]);
                }
            }
        }
    }
}
