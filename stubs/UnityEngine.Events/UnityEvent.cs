// Stand-in for the Unity engine's UnityEvent types (not the engine): runtime listeners only, kept in a plain list.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // A plain list, so the engine's Instantiate copy re-binds listeners that target the copied objects.
        private List<Delegate> mCalls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            mCalls.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                mCalls.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            mCalls.RemoveAll(d => d.Equals(call));
        }

        // A snapshot, so listeners may change the list while it runs; a destroyed target is skipped.
        protected List<Delegate> Calls()
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (Delegate d in mCalls)
            {
                if (d.Target is UnityEngine.Object target && target == null)
                {
                    continue;
                }
                calls.Add(d);
            }
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls())
            {
                ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
