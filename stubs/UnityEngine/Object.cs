// Stand-in for the Unity engine's Object (not the engine): names, null once destroyed, Instantiate's deep copy, Destroy and finding objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string mName = "";
        internal bool mDestroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return mName;
        }

        internal virtual void SetName(string value)
        {
            mName = value;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                EngineHost.kDestroys.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                EngineHost.DestroyNow(obj);
            }
        }

        // Keeps a root GameObject (the tween runner's) across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).mKeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                // Only components on active GameObjects are gathered, so asking for GameObject or
                // any other non-component type gives an empty array here, while Unity also finds
                // loaded objects of those types.
                foreach (Component c in go.mComponents)
                {
                    if (c is T)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found.ToArray();
        }

        // Instantiate: copies the hierarchy of a GameObject (or of a component's object) and points
        // references inside it at the copies.
        private static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            EngineHost.kHold++;
            GameObject root;
            try
            {
                root = CopyTree(go, map, sources);
                root.name = go.name + "(Clone)";
                foreach (Component c in sources)
                {
                    CopyFields(c, map[c], map);
                }
                Transform t = root.transform;
                if (parent == null)
                {
                    t.position = go.transform.position;
                    t.rotation = go.transform.rotation;
                }
                t.SetParent(parent, false);
                if (setPose)
                {
                    t.position = position;
                    t.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.kHold--;
            }
            EngineHost.Wake(root);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name, source.mActiveSelf, source.tag, source.layer);
            map[source] = copy;
            foreach (Component c in source.mComponents)
            {
                Component n = (Component)CreateFresh(c.GetType());
                n.mGameObject = copy;
                copy.mComponents.Add(n);
                if (n is Transform)
                {
                    copy.mTransform = (Transform)n;
                }
                map[c] = n;
                sources.Add(c);
            }
            foreach (Transform child in source.transform.mChildren)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, sources);
                EngineHost.kRoots.Remove(childCopy);
                childCopy.mTransform.mParent = copy.mTransform;
                copy.mTransform.mChildren.Add(childCopy.mTransform);
            }
            return copy;
        }

        private static readonly object kNotCopied = new object();
        private static readonly Dictionary<Type, FieldInfo[]> kFields = new Dictionary<Type, FieldInfo[]>();

        // The instance fields of a type and its bases up to Object, leaving out [NonSerialized] ones.
        internal static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (kFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                // Private fields are taken as well, so Instantiate copies every field not marked
                // NonSerialized; Unity copies only serialized fields (public or marked
                // SerializeField) and leaves the rest of the clone at its initial values.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            kFields[type] = fields;
            return fields;
        }

        internal static object CreateFresh(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
            {
                object v = CopyValue(f.GetValue(source), map);
                if (v != kNotCopied)
                {
                    f.SetValue(target, v);
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            object done;
            if (map.TryGetValue(v, out done))
            {
                return done;
            }
            if (v is Object)
            {
                return v;
            }
            Type t = v.GetType();
            if (v is Delegate)
            {
                Delegate result = null;
                foreach (Delegate d in ((Delegate)v).GetInvocationList())
                {
                    object target;
                    // Delegates are copied, each one pointed at the clone of its target where that
                    // target was cloned; Unity does not serialize delegate fields, so there a
                    // clone's delegate field keeps its initial value.
                    Delegate one = d.Target is Object && map.TryGetValue(d.Target, out target) ? Delegate.CreateDelegate(t, target, d.Method) : d;
                    result = Delegate.Combine(result, one);
                }
                return result;
            }
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                map[v] = a;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map);
                    if (e != kNotCopied)
                    {
                        a.SetValue(e, i);
                    }
                }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map);
                    list.Add(c == kNotCopied ? e : c);
                }
                return list;
            }
            if (IsSerializableClass(t))
            {
                object c = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : CreateFresh(t);
                map[v] = c;
                CopyFields(v, c, map);
                return c;
            }
            return t.IsValueType ? v : kNotCopied;
        }
    }
}
