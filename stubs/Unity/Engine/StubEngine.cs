// Stand-in for the Unity player loop: the host API that runs frames (Start, Update, Invoke,
// coroutines, tweens, LateUpdate, end-of-frame Destroy), loads scenes through a host hook, and sends
// the MonoBehaviour messages by reflection, private methods too, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class StubEngine
    {
        /// <summary>Called with the scene's name when a scene loads; the host builds its objects
        /// here. Awake/OnEnable of what it builds run after it returns, so fields set here are
        /// seen by Awake, as with objects saved in a Unity scene.</summary>
        public static Action<string> BuildScene;

        /// <summary>Resources.Load goes through this (path, requested type); null = not found.
        /// The default gives a blank prefab (or asset) per path.</summary>
        public static Func<string, Type, Object> ResourceLoader = DefaultResourceLoad;

        /// <summary>Raised by Application.Quit after OnApplicationQuit was sent.</summary>
        public static event Action Quitting;
        public static bool QuitRequested { get; private set; }

        /// <summary>Frame time used by RunFrame() without an argument.</summary>
        public static float DefaultDeltaTime = 1f / 60f;

        public static string ApplicationVersion = "1.0";
        public static string ApplicationIdentifier = "com.melnezo.garvibex";

        internal static event Action FrameTick;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour mb, string method, float at)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int s_Suspended;
        private static bool s_CreatingAssets;
        private static bool s_Quitting;

        /// <summary>Runs one frame: time advances by deltaTime (DefaultDeltaTime if negative).</summary>
        public static void RunFrame(float deltaTime = -1)
        {
            Time.Advance(deltaTime < 0 ? DefaultDeltaTime : deltaTime);
            SceneManager.LoadPending();
            var snapshot = s_Behaviours.ToArray();
            foreach (var mb in snapshot)
                if (!mb.m_Destroyed && !mb.m_Started && mb.isActiveAndEnabled)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in snapshot)
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled) Send(mb, "Update");
            RunInvokes();
            foreach (var c in s_Coroutines.ToArray())
                if (!c.m_Done && c.m_LastFrame != Time.frameCount) c.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
            FrameTick?.Invoke();
            foreach (var mb in snapshot)
                if (!mb.m_Destroyed && mb.m_Started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            FlushDestroyQueue();
            PlayerPrefs.Flush();
        }

        public static void RunFrames(int count, float deltaTime = -1)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }

        /// <summary>A prefab asset: a GameObject outside every scene that receives no messages until
        /// it is instantiated. Build its tree and components inside <paramref name="build"/>.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
        {
            s_CreatingAssets = true;
            try
            {
                var go = new GameObject(name);
                go.m_Scene = Scene.AssetHandle;
                build?.Invoke(go);
                return go;
            }
            finally { s_CreatingAssets = false; }
        }

        /// <summary>Runs <paramref name="build"/> with Awake/OnEnable held back until it returns.</summary>
        public static void Build(Action build)
        {
            s_Suspended++;
            try { build(); }
            finally { s_Suspended--; }
            if (s_Suspended == 0) foreach (var go in s_Objects.ToArray()) if (go.transform.m_Parent == null) Refresh(go);
        }

        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void SendApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

        /// <summary>Calls the method on every MonoBehaviour of the object that has it, as Unity's
        /// SendMessage does (e.g. NGUI's "OnClick" for a click, "OnSubmit").</summary>
        public static void SendMessage(GameObject go, string message)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Send(mb, message);
        }

        public static void SendMessage(GameObject go, string message, object value)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>()) Send(mb, message, value);
        }

        /// <summary>Makes Input.GetKeyDown/GetKey answer true for the key during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>Destroys every object and forgets all state: for tests that start afresh.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_DestroyQueue.Clear(); s_Resources.Clear();
            SceneManager.ResetState();
            QuitRequested = false;
            s_Quitting = false;
            Placeholders = false;
            PlaceholderComponentAdded = null;
        }

        // ---- internals used by the other stand-in types ----

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.ToArray(); }

        internal static void Register(GameObject go)
        {
            if (s_CreatingAssets) { go.m_Scene = Scene.AssetHandle; return; }
            go.m_Scene = SceneManager.GetActiveScene().handle;
            s_Objects.Add(go);
        }

        internal static void Track(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            if (s_Suspended == 0) Sync(mb);
        }

        /// <summary>Sends Awake/OnEnable/OnDisable to the object's tree as its active state asks.</summary>
        internal static void Refresh(GameObject go)
        {
            if (s_Suspended > 0 || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.m_GameObject);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (s_Suspended > 0 || mb.m_Destroyed) return;
            if (mb.m_GameObject.activeInHierarchy)
            {
                if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
                if (mb.m_Enabled && !mb.m_EnableSent && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                {
                    mb.m_EnableSent = true;
                    Send(mb, "OnEnable");
                }
                else if (!mb.m_Enabled && mb.m_EnableSent) { mb.m_EnableSent = false; Send(mb, "OnDisable"); }
            }
            else if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                StopCoroutines(mb);
                Send(mb, "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner == (object)owner) c.m_Done = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) { s_Invokes.Add((mb, method, Time.time + time)); }

        private static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.at > Time.time) continue;
                s_Invokes.Remove(inv);
                if (!inv.mb.m_Destroyed) Send(inv.mb, inv.method);
            }
        }

        internal static void QueueDestroy(Object obj) { if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj); }

        private static void FlushDestroyQueue()
        {
            for (int guard = 0; s_DestroyQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                Deactivate(go);
                foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { LogError("Destroying the Transform component is not permitted; destroy the GameObject instead."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_EnableSent) { mb.m_EnableSent = false; Send(mb, "OnDisable"); }
                    if (mb.m_Awoken) Send(mb, "OnDestroy");
                    Forget(mb);
                }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.m_EnableSent) { mb.m_EnableSent = false; StopCoroutines(mb); Send(mb, "OnDisable"); }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.m_Children.ToArray()) MarkDestroyed(child.m_GameObject);
            foreach (var c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) Forget(mb);
            }
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        private static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            s_Behaviours.Remove(mb);
            s_Invokes.RemoveAll(i => i.mb == (object)mb);
        }

        /// <summary>Destroys, at once, the root objects of the given scene (not DontDestroyOnLoad ones).</summary>
        internal static void UnloadScene(int handle)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Scene == handle) DestroyNow(go);
        }

        internal static void Broadcast(string message, object arg = null, bool hasArg = true)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    if (hasArg) Send(mb, message, arg); else Send(mb, message);
                }
        }

        internal static void RequestQuit()
        {
            // Quit called again from OnApplicationQuit does nothing, as in Unity.
            if (s_Quitting) return;
            s_Quitting = true;
            Broadcast("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
            QuitRequested = true;
            Quitting?.Invoke();
        }

        internal static void Send(MonoBehaviour mb, string message) { Invoke(mb, message, null); }

        internal static void Send(MonoBehaviour mb, string message, object arg) { Invoke(mb, message, new[] { arg }); }

        private static void Invoke(MonoBehaviour mb, string message, object[] args)
        {
            var m = FindMethod(mb.GetType(), message, args == null ? 0 : args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>The most derived declaration of the message with that many parameters.</summary>
        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            return s_Methods[key] = found;
        }

        internal static void LogError(string message) { Console.Error.WriteLine("[Unity] " + message); }

        internal static Object LoadResource(string path, Type type)
        {
            return ResourceLoader?.Invoke(path, type ?? typeof(Object));
        }

        /// <summary>One blank asset per path: a prefab GameObject (carrying the requested component
        /// type, if one was asked for), or an empty asset of the requested type.</summary>
        public static Object DefaultResourceLoad(string path, Type type)
        {
            var key = path + "|" + type.FullName;
            if (s_Resources.TryGetValue(key, out var cached) && !cached.m_Destroyed) return cached;
            var name = path.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            Object result;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = CreatePrefab(name);
                prefab.m_Placeholder = Placeholders;
                result = prefab;
                if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
                    result = type.IsAbstract ? null : prefab.AddComponent(type);
            }
            else if (!type.IsAbstract) { result = (Object)Activator.CreateInstance(type, true); result.name = name; }
            else return null;
            return s_Resources[key] = result;
        }

        internal static IEnumerable<Object> LoadedResources() { return s_Resources.Values; }
    }
}
