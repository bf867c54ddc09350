// Stand-in for the Unity engine's Object, Component, Behaviour and MonoBehaviour: a destroyed
// object compares equal to null, Destroy takes effect at the end of the frame, and a
// MonoBehaviour runs coroutines and Invoke through StubEngine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name;
        internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Queued: the object goes at the end of the current (or next) frame.</summary>
        public static void Destroy(Object obj) { if (!(obj is null)) StubEngine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_Scene = SceneManagement.Scene.DontDestroyOnLoadHandle;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in StubEngine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) return t;
                var c = go.Lookup(typeof(T)) as T;
                if (c != null) return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloning.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloning.Instantiate(original, position, rotation);
        }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Destroyed = false; return o; }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject != null) StubEngine.Sync(mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_EnableSent, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                StubEngine.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return StubEngine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }

        public void StopAllCoroutines() { StubEngine.StopCoroutines(this); }

        /// <summary>Calls the named method (by reflection, private ones too) after time seconds.</summary>
        public void Invoke(string methodName, float time) { StubEngine.AddInvoke(this, methodName, time); }
    }
}
