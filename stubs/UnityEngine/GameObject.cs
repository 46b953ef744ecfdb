// Stand-in for the Unity engine's GameObject (not the engine): components, activation, tags and finding by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        internal bool mKeepOnLoad;
        private string mTag = "Untagged";
        private int mLayer;

        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineHost.kRoots.Add(this);
        }

        // A bare object for Instantiate's copy: its components are added by the copy.
        internal GameObject(string name, bool activeSelf, string tag, int layer)
        {
            this.name = name;
            mActiveSelf = activeSelf;
            mTag = tag;
            mLayer = layer;
            EngineHost.kRoots.Add(this);
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return mTag; }
            // Any string is stored here, while Unity throws a UnityException when the tag is not
            // defined.
            set { mTag = value; }
        }

        public int layer
        {
            get { return mLayer; }
            // Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
            // for others.
            set { mLayer = value; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.mGameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActiveSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public bool CompareTag(string tag)
        {
            return mTag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(mTransform is RectTransform))
                {
                    mTransform.ReplaceWith(new RectTransform());
                }
                return mTransform;
            }
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.mGameObject = this;
            mComponents.Add(c);
            EngineHost.FillDefaults(c, 0);
            EngineHost.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, true, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                if (t.mGameObject.activeInHierarchy)
                {
                    T c = t.mGameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> found, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in mTransform.mChildren)
                {
                    child.mGameObject.Collect(found, true, includeInactive);
                }
            }
        }

        /// <summary>A name with '/' is a path: the object and its parents, last name first.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.activeInHierarchy && PathMatches(go.transform, path))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool PathMatches(Transform transform, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, transform = transform.parent)
            {
                if (transform == null || transform.gameObject.name != path[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
