// Stand-in for the Unity engine's GameObject: a named, tagged node of the scene tree holding its
// components; SetActive and AddComponent send Awake/OnEnable/OnDisable as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>A blank stand-in for what a scene or prefab would hold (see Placeholders.cs).</summary>
        internal bool m_Placeholder;
        /// <summary>Scene handle of a root object; a prefab asset has none and gets no messages.</summary>
        internal int m_Scene;
        private Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            m_Name = name;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            StubEngine.Register(this);
        }

        /// <summary>
        /// Accepts any string, unlike Unity, which throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        /// <summary>Active itself and all its parents, and living in a scene (not a prefab).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                {
                    var go = t.m_GameObject;
                    if (!go.m_ActiveSelf || go.m_Destroyed) return false;
                    if (t.m_Parent == null) return go.m_Scene != SceneManagement.Scene.AssetHandle;
                }
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            StubEngine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type != null && Lookup(req.m_Type) == null && (!req.m_Type.IsAbstract || Placeholders.Concrete(req.m_Type) != null))
                    AddComponent(req.m_Type.IsAbstract ? Placeholders.Concrete(req.m_Type) : req.m_Type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Placeholder) StubEngine.FillSerializedFields(c);
            if (c is MonoBehaviour mb) StubEngine.Track(mb);
            if (m_Placeholder) StubEngine.PlaceholderComponentAdded?.Invoke(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>
        /// When no live component matches, asks Placeholders.Supply instead of returning null as
        /// Unity does.
        /// </summary>
        public Component GetComponent(Type type) { return Lookup(type) ?? Placeholders.Supply(this, type); }

        /// <summary>The component if the object has one; never a placeholder's blank one.</summary>
        internal Component Lookup(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            // With no match, asks Placeholders.Supply rather than giving null as Unity does.
            return all.Length > 0 ? all[0] : (T)(object)Placeholders.Supply(this, typeof(T));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                Collect(child.m_GameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.Lookup(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        /// <summary>An active object by name, or by a path such as "Root/Panel/Label".</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in StubEngine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/") ? PathOf(go).EndsWith(name.StartsWith("/") ? name : "/" + name) : go.m_Name == name)
                    return go;
            }
            // An object that is not found comes from Placeholders.Found, named after the last path
            // segment, instead of Unity's null. A path matches any object whose full path ends
            // with it.
            return Placeholders.Found(name.Substring(name.LastIndexOf('/') + 1), null);
        }

        private static string PathOf(GameObject go)
        {
            var path = "";
            for (var t = go.m_Transform; t != null; t = t.m_Parent) path = "/" + t.m_GameObject.m_Name + path;
            return path;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            // With no match, Placeholders.Found is asked for an object with that tag, where Unity
            // gives null.
            return all.Length > 0 ? all[0] : Placeholders.Found(tag, tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in StubEngine.LiveObjects())
                if (go.activeInHierarchy && go.tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
