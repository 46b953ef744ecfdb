using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work handed over from other threads (ad callbacks) on the main thread: queued work runs
/// in the dispatcher's next Update.
/// </summary>
public class Dispatcher : MonoBehaviour
{
    private static readonly List<Action> kQueue = new List<Action>();

    public static void RunOnMainThread(Action action)
    {
        lock (kQueue)
        {
            kQueue.Add(action);
        }
    }

    /// <summary>Work queued while this runs waits for the next frame.</summary>
    private void Update()
    {
        List<Action> queued;
        lock (kQueue)
        {
            queued = new List<Action>(kQueue);
            kQueue.Clear();
        }

        foreach (Action action in queued)
        {
            action();
        }
    }
}
