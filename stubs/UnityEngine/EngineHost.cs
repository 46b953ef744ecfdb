// Not part of the engine's API: the host's entry points into the engine stand-in (scenes, frames, keys, mouse), and the frame loop behind it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        internal static List<GameObject> kRoots = new List<GameObject>();
        internal static List<Coroutine> kRoutines = new List<Coroutine>();
        internal static int kHold;
        internal static bool kEndOfFrame;
        internal static string ActiveScene = "";
        internal static List<Object> kDestroys = new List<Object>();
        private static Dictionary<string, Action> kScenes = new Dictionary<string, Action>();
        private static Dictionary<(Type, string), MethodInfo> kMessages = new Dictionary<(Type, string), MethodInfo>();
        private static bool kInStep;
        private static string kPendingScene;

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxEditor;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build)
        {
            kScenes[name] = build;
        }

        // Destroys every object not kept with DontDestroyOnLoad, runs the scene's builder with
        // Awake held back, then Awake and OnEnable for every active object in hierarchy order.
        public static void LoadScene(string name)
        {
            Action build;
            if (!kScenes.TryGetValue(name, out build))
            {
                // Printed plainly and cut short; Unity logs this as an error and goes on to name
                // the AssetBundle and the build settings menu.
                Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in kRoots.ToArray())
            {
                if (!go.mKeepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = name;
            kHold++;
            try
            {
                build();
            }
            finally
            {
                kHold--;
            }
            foreach (GameObject go in kRoots.ToArray())
            {
                Wake(go);
            }
        }

        internal static void RequestScene(string name)
        {
            if (kInStep)
            {
                kPendingScene = name;
            }
            else
            {
                LoadScene(name);
            }
        }

        // One frame: Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys.
        public static void Step(float dt = 1f / 60f)
        {
            kInStep = true;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;
            Input.BeginFrame();
            try
            {
                foreach (Component c in AllComponents())
                {
                    if (c.mEnableSent && !c.mStarted && !c.mDestroyed)
                    {
                        c.mStarted = true;
                        Send(c, "Start");
                    }
                }
                // There is no fixed-step phase: unlike Unity, FixedUpdate is never sent, only
                // Start, Update and LateUpdate.
                SendToStarted("Update");
                RunRoutines(false);
                SendToStarted("LateUpdate");
                kEndOfFrame = true;
                RunRoutines(true);
                kEndOfFrame = false;
                List<Object> due = kDestroys;
                kDestroys = new List<Object>();
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
            finally
            {
                kEndOfFrame = false;
                kInStep = false;
                Input.EndFrame();
            }
            if (kPendingScene != null)
            {
                string scene = kPendingScene;
                kPendingScene = null;
                LoadScene(scene);
            }
        }

        // Frames of 1/60 s for the given time.
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++)
            {
                Step(1f / 60f);
            }
        }

        // Destroys every object without messages and clears the engine's statics; the data folder
        // becomes Application.persistentDataPath and PlayerPrefs and the cloud file are read from it again.
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in kRoots)
            {
                Kill(go, false);
            }
            kRoots.Clear();
            kRoutines.Clear();
            kDestroys.Clear();
            kScenes.Clear();
            kPendingScene = null;
            kHold = 0;
            ActiveScene = "";
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Clear();
            Screen.SetResolution(1080, 1920, true);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Unload();
            CloudOnce.Internal.LocalCloud.Unload();
            Platform = RuntimePlatform.LinuxEditor;
            QuitRequested = false;
        }

        // The key is down for the next frame.
        public static void Key(KeyCode key)
        {
            Input.kPending.Add(key);
        }

        // Mouse position at once; state 0 down, 1 hold, 2 up for the next frame.
        public static void Mouse(Vector2 position, int state)
        {
            Input.mousePosition = new Vector3(position.x, position.y, 0f);
            Input.kMouse = state;
        }

        // Every GameObject of the scene in hierarchy order, inactive ones too.
        internal static List<GameObject> AllObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject go in kRoots)
            {
                AddTree(go, all);
            }
            return all;
        }

        private static void AddTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.mTransform.mChildren)
            {
                AddTree(child.mGameObject, all);
            }
        }

        private static List<Component> AllComponents()
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in AllObjects())
            {
                all.AddRange(go.mComponents);
            }
            return all;
        }

        private static void SendToStarted(string message)
        {
            foreach (Component c in AllComponents())
            {
                if (c.mEnableSent && c.mStarted && !c.mDestroyed)
                {
                    Send(c, message);
                }
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (Component c in AllComponents())
            {
                if (c.mAwoken && !c.mDestroyed)
                {
                    Send(c, message);
                }
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in kRoutines.ToArray())
            {
                if (!c.mDone && c.Ready(endOfFrame))
                {
                    c.Advance();
                }
            }
            kRoutines.RemoveAll(c => c.mDone);
        }

        // Calls a message method found by name whatever its access; an exception is printed as the
        // engine's console does and the frame goes on.
        private static void Send(Component c, string message)
        {
            Type type = c.GetType();
            (Type, string) key = (type, message);
            MethodInfo m;
            if (!kMessages.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                kMessages[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                // Only parameterless methods are found, and a returned value is dropped, so a
                // Start that returns IEnumerator is called but its body never runs, whereas Unity
                // runs such a Start as a coroutine.
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            string trace = e.StackTrace ?? "";
            int cut = trace.IndexOf("   at System.Reflection.");
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + (cut >= 0 ? trace.Substring(0, cut) : trace).TrimEnd());
        }

        // Awake (once) and OnEnable for an active object's components and its active children.
        internal static void Wake(GameObject go)
        {
            if (kHold > 0 || go.mDestroyed || !go.activeInHierarchy)
            {
                return;
            }
            for (int i = 0; i < go.mComponents.Count; i++)
            {
                WakeComponent(go.mComponents[i]);
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                if (child.mParent == go.mTransform)
                {
                    Wake(child.mGameObject);
                }
            }
        }

        internal static void WakeComponent(Component c)
        {
            GameObject go = c.mGameObject;
            if (kHold > 0 || c.mDestroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (!c.mAwoken)
            {
                c.mAwoken = true;
                Send(c, "Awake");
            }
            if (c.IsEnabled && !c.mEnableSent && !c.mDestroyed && go.activeInHierarchy)
            {
                c.mEnableSent = true;
                Send(c, "OnEnable");
            }
        }

        // OnDisable for a deactivated object's enabled components and its children; their coroutines stop.
        private static void Sleep(GameObject go)
        {
            StopCoroutines(go, null);
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c.mEnableSent)
                {
                    c.mEnableSent = false;
                    Send(c, "OnDisable");
                }
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                Sleep(child.mGameObject);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (kHold > 0 || now == was)
            {
                return;
            }
            if (now)
            {
                Wake(go);
            }
            else
            {
                Sleep(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (kHold > 0 || !b.mAwoken || !b.mGameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled && !b.mEnableSent)
            {
                b.mEnableSent = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.mEnableSent)
            {
                b.mEnableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void StopCoroutines(GameObject go, MonoBehaviour only)
        {
            foreach (Coroutine c in kRoutines)
            {
                if (ReferenceEquals(c.mOwner.mGameObject, go) && (only == null || ReferenceEquals(c.mOwner, only)))
                {
                    c.mDone = true;
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.mDestroyed)
            {
                return;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                Sleep(go);
                Kill(go, true);
                Transform parent = go.mTransform.mParent;
                if (parent != null)
                {
                    parent.mChildren.Remove(go.mTransform);
                }
                else
                {
                    kRoots.Remove(go);
                }
            }
            else if (c != null && !(c is Transform))
            {
                if (c.mEnableSent)
                {
                    c.mEnableSent = false;
                    Send(c, "OnDisable");
                }
                if (c is MonoBehaviour)
                {
                    StopCoroutines(c.mGameObject, (MonoBehaviour)c);
                }
                if (c.mAwoken)
                {
                    Send(c, "OnDestroy");
                }
                c.mDestroyed = true;
                c.mGameObject.mComponents.Remove(c);
            }
            else if (c == null)
            {
                o.mDestroyed = true;
            }
        }

        private static void Kill(GameObject go, bool messages)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                if (messages && c.mAwoken)
                {
                    Send(c, "OnDestroy");
                }
                c.mDestroyed = true;
            }
            foreach (Transform child in go.mTransform.mChildren.ToArray())
            {
                Kill(child.mGameObject, messages);
            }
            go.mDestroyed = true;
        }

        // As the engine's serializer does: public and [SerializeField] fields still null get an empty
        // string, array or List<T>, or a new instance of a [Serializable] class.
        internal static void FillDefaults(object o, int depth)
        {
            // Nesting stops past depth 7; Unity's serializer goes down to a depth limit of 10.
            if (depth > 7)
            {
                return;
            }
            foreach (FieldInfo f in Object.FieldsOf(o.GetType()))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                {
                    continue;
                }
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string))
                    {
                        v = "";
                    }
                    else if (t.IsArray)
                    {
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        v = Activator.CreateInstance(t);
                    }
                    else if (!t.IsAbstract && Object.IsSerializableClass(t)
                        && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        v = Activator.CreateInstance(t, true);
                    }
                    if (v != null)
                    {
                        f.SetValue(o, v);
                    }
                }
                if (v != null && !v.GetType().IsValueType && Object.IsSerializableClass(v.GetType()))
                {
                    FillDefaults(v, depth + 1);
                }
            }
        }
    }
}
