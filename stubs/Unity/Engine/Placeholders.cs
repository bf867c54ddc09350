// Stand-in for what a saved Unity scene or prefab holds and the project does not write. While
// StubEngine.Placeholders is on, a lookup that finds nothing (GameObject.Find,
// FindGameObjectWithTag, Resources.Load of a prefab) gives a blank placeholder object, and a
// placeholder answers a component, a child by index or a serialized field the code asks of it with
// a blank one made on the spot, as the scene's author would have put there.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class StubEngine
    {
        /// <summary>Placeholders on or off (the player turns them on; Reset turns them off).</summary>
        public static bool Placeholders { get { return UnityEngine.Placeholders.On; } set { UnityEngine.Placeholders.On = value; } }

        /// <summary>Marks the object as a placeholder: components and children asked of it exist.</summary>
        public static GameObject MakePlaceholder(GameObject go) { go.m_Placeholder = true; return go; }

        public static bool IsPlaceholder(GameObject go) { return go != null && go.m_Placeholder; }

        /// <summary>Called with each component a placeholder gets, so the host can wire it as the
        /// scene's author would have (an input's onChange, say); Reset clears it.</summary>
        public static Action<Component> PlaceholderComponentAdded;

        /// <summary>Gives every null serialized field (public, or [SerializeField]) of a GameObject or
        /// Component type a blank placeholder child named after the field (a null array of them gets
        /// four, one per seat of a table); a field of one of the game's own component types that a
        /// parent object carries is pointed at that parent's component instead.</summary>
        public static void FillSerializedFields(Component c) { UnityEngine.Placeholders.Fill(c); }
    }

    internal static class Placeholders
    {
        internal static bool On;
        private const int ArrayLength = 4, MaxDepth = 12;

        internal static Component Supply(GameObject go, Type type)
        {
            if (!go.m_Placeholder || go.m_Destroyed || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type)) return null;
            return go.AddComponent(type);
        }

        /// <summary>For an abstract engine or plug-in type a component requires (UIRect), its first
        /// concrete kind (UIWidget), as the editor would have had the author add.</summary>
        internal static Type Concrete(Type type)
        {
            if (type.Assembly != typeof(Placeholders).Assembly) return null;
            foreach (var t in type.Assembly.GetTypes())
                if (!t.IsAbstract && type.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) return t;
            return null;
        }

        internal static GameObject Found(string name, string tag)
        {
            if (!On) return null;
            var go = new GameObject(name, typeof(RectTransform)) { m_Placeholder = true };
            if (tag != null) go.tag = tag;
            StubEngine.Refresh(go);
            return go;
        }

        internal static void EnsureChild(Transform parent, int index)
        {
            if (!parent.m_GameObject.m_Placeholder) return;
            while (parent.m_Children.Count <= index) NewChild(parent, "Child" + parent.m_Children.Count);
        }

        private static GameObject NewChild(Transform parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform)) { m_Placeholder = true };
            go.transform.SetParent(parent, false);
            return go;
        }

        internal static void Fill(Component c)
        {
            if (c is Transform || Depth(c.transform) > MaxDepth) return;
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 && Fillable(f.FieldType.GetElementType()))
                    {
                        if (f.GetValue(c) != null) continue;
                        var array = Array.CreateInstance(f.FieldType.GetElementType(), ArrayLength);
                        for (int i = 0; i < ArrayLength; i++) array.SetValue(Make(c, f.FieldType.GetElementType(), f.Name + i), i);
                        f.SetValue(c, array);
                    }
                    else if (Fillable(f.FieldType) && (Object)f.GetValue(c) == null)
                        f.SetValue(c, Make(c, f.FieldType, f.Name));
                    else if (Plain(f.FieldType) && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        private static bool Fillable(Type type)
        {
            return type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
        }

        /// <summary>A serializable plain class (RectOffset, say): Unity's loading never leaves it null.</summary>
        private static bool Plain(Type type)
        {
            return type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && type != typeof(string) && !type.IsArray && type.GetConstructor(Type.EmptyTypes) != null
                && (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Placeholders).Assembly);
        }

        private static Object Make(Component owner, Type type, string name)
        {
            if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Placeholders).Assembly)
                for (var p = owner.transform.m_Parent; p != null; p = p.m_Parent)
                    foreach (var found in p.m_GameObject.m_Components)
                        if (!found.m_Destroyed && type.IsInstanceOfType(found)) return found;
            var go = NewChild(owner.transform, name.TrimStart('_'));
            if (type == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            return go.AddComponent(type);
        }

        private static int Depth(Transform t)
        {
            int n = 0;
            for (; t != null && t.m_GameObject.m_Placeholder; t = t.m_Parent) n++;
            return n;
        }
    }
}
