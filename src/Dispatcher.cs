using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work handed over from other threads (ad callbacks) on the main thread: queued work runs
/// in the dispatcher's next Update.
/// </summary>
public class Dispatcher : MonoBehaviour
{
    private static Dispatcher kInstance;
    private static readonly List<KeyValuePair<Dispatcher, Action>> kQueue = new List<KeyValuePair<Dispatcher, Action>>();

    /// <summary>
    /// The work belongs to the dispatcher running when it was queued, or, when none runs yet, to
    /// the next one that does.
    /// </summary>
    public static void RunOnMainThread(Action action)
    {
        lock (kQueue)
        {
            kQueue.Add(new KeyValuePair<Dispatcher, Action>(kInstance != null ? kInstance : null, action));
        }
    }

    private void Awake()
    {
        kInstance = this;
    }

    /// <summary>
    /// Work queued while this runs waits for the next frame. Work left by a dispatcher that is gone
    /// (an earlier scene's) is dropped.
    /// </summary>
    private void Update()
    {
        List<KeyValuePair<Dispatcher, Action>> queued;
        lock (kQueue)
        {
            queued = new List<KeyValuePair<Dispatcher, Action>>(kQueue);
            kQueue.Clear();
        }

        foreach (KeyValuePair<Dispatcher, Action> item in queued)
        {
            if (ReferenceEquals(item.Key, null) || ReferenceEquals(item.Key, this))
            {
                item.Value();
            }
        }
    }
}
