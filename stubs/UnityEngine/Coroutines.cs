// Stand-in for the Unity engine's coroutines and yield instructions (not the engine): routines run on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    // A running routine: nested IEnumerators are kept on an explicit stack, so routines that
    // yield themselves again forever do not grow the call stack.
    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal bool mDone;
        private Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private object mWait;
        private int mResumeFrame;
        private float mResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mStack.Push(routine);
        }

        // Whether the routine goes on in this phase of the frame (the frame's end or not).
        internal bool Ready(bool endOfFrame)
        {
            if (mWait is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= mResumeFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (mWait is Coroutine)
            {
                return ((Coroutine)mWait).mDone;
            }
            return Time.frameCount >= mResumeFrame && Time.time >= mResumeTime;
        }

        internal void Advance()
        {
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    EngineHost.LogException(e);
                    mDone = true;
                    return;
                }
                if (mDone)
                {
                    return;
                }
                if (!more)
                {
                    mStack.Pop();
                    mDone = mStack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    mStack.Push((IEnumerator)y);
                    continue;
                }
                mWait = y;
                mResumeFrame = Time.frameCount + (y is WaitForEndOfFrame && !EngineHost.kEndOfFrame ? 0 : 1);
                mResumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).mSeconds : 0f;
                return;
            }
        }
    }
}
