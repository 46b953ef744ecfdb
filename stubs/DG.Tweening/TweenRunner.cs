// Stand-in for the tweening library's hidden updater (not the library's API): steps every running tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Lives on a GameObject kept across scenes, made with the first tween. Destroying it (the host's
    /// reset) drops every tween with it.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner kInstance;

        private readonly List<Tween> mTweens = new List<Tween>();

        public static TweenRunner Instance
        {
            get
            {
                if (kInstance == null)
                {
                    GameObject go = new GameObject("TweenRunner");
                    Object.DontDestroyOnLoad(go);
                    kInstance = go.AddComponent<TweenRunner>();
                }
                return kInstance;
            }
        }

        public void Add(Tween tween)
        {
            mTweens.Add(tween);
        }

        public int KillTarget(object target)
        {
            int count = 0;
            foreach (Tween tween in mTweens)
            {
                if (tween.mActive && (object)tween.mTarget == target)
                {
                    tween.mActive = false;
                    count++;
                }
            }
            return count;
        }

        private void Update()
        {
            // A copy, as callbacks may start or kill tweens; new ones get their first step next frame.
            foreach (Tween tween in mTweens.ToArray())
            {
                if (!tween.mActive)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.mActive = false;
                    continue;
                }
                tween.Step(Time.deltaTime);
            }
            mTweens.RemoveAll(t => !t.mActive);
        }
    }
}
