// Stand-in for Unity's Object.Instantiate: a deep copy of a GameObject tree whose components get
// their serialized fields (public, or [SerializeField]) copied the way Unity serializes them, with
// references to objects inside the copied tree remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloning
    {
        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            StubEngine.Build(() =>
            {
                root = CopyTree(srcGo, map);
                root.m_Name = srcGo.m_Name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component sc && !(sc is Transform))
                    {
                        CopyFields(sc, pair.Value, sc.GetType(), map, 0);
                        if (sc is Behaviour sb) ((Behaviour)pair.Value).m_Enabled = sb.m_Enabled;
                    }
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            });
            return map[original];
        }

        /// <summary>Places a copy of <paramref name="prefab"/> under <paramref name="parent"/>.</summary>
        public static GameObject InstantiateUnder(GameObject prefab, Transform parent)
        {
            GameObject go = null;
            StubEngine.Build(() =>
            {
                go = (GameObject)Instantiate(prefab, null, null);
                if (parent != null) go.transform.SetParent(parent, false);
            });
            return go;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name, src.transform.GetType());
            map[src] = go;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Placeholder = src.m_Placeholder;
            var st = src.transform; var dt = go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb) StubEngine.Track(mb);
            }
            foreach (var child in st.m_Children)
            {
                var cc = CopyTree(child.m_GameObject, map);
                cc.transform.m_Parent = dt;
                dt.m_Children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    var value = f.GetValue(src);
                    if (TryCopy(value, f.FieldType, map, depth, out var copy)) f.SetValue(dst, copy);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.IsDefined(typeof(SerializeField), true)) return true;
            return f.IsPublic && IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType) return false;
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false));
        }

        private static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A struct is copied whole, so any object reference inside it still points into the
            // original tree, whereas Unity serializes the struct's fields and remaps such
            // references.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { if (map.TryGetValue(o, out var m)) copy = m; return true; }
            // Unity does not serialize delegates, so its copy gets none. Here a field marked
            // SerializeField carries the delegate over. When it has exactly one target and that
            // target is in the copied tree, it is rebound to the copy. Otherwise the clone shares
            // the delegate as it is.
            if (value is Delegate d)
            {
                if (d.Target is Object target && map.TryGetValue(target, out var mt) && d.GetInvocationList().Length == 1)
                    copy = Delegate.CreateDelegate(d.GetType(), mt, d.Method);
                return true;
            }
            // Past this nesting, TryCopy returns false and the field keeps whatever the new
            // instance was built with; Unity's own serializer limit is ten levels.
            if (depth > 8) return false;
            if (value is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (TryCopy(a.GetValue(i), null, map, depth + 1, out var e)) na.SetValue(e, i);
                copy = na;
                return true;
            }
            var vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    nl.Add(TryCopy(item, null, map, depth + 1, out var e) ? e : null);
                copy = nl;
                return true;
            }
            if (vt.IsClass && vt.IsDefined(typeof(SerializableAttribute), false) && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(vt);
                CopyFields(value, n, vt, map, depth + 1);
                copy = n;
                return true;
            }
            return false;
        }
    }
}
