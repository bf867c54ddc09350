// Stand-in for the Unity engine's Transform and RectTransform: parent/children tree with local and
// world position, rotation and scale; re-parenting updates active state as Unity does; foreach walks
// the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { Placeholders.EnsureChild(this, index); return m_Children[index]; }
        /// <summary>
        /// Changing this transform's children inside a foreach throws here, because this walks the
        /// List itself, unlike Unity, whose enumerator goes by index and does not throw.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.GetEnumerator(); }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = (m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - localPosition;
            v = Quaternion.Inverse(localRotation) * v;
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(target.position - position, worldUp);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var t = p; t != null; t = t.m_Parent) if (t == this) return;
            var pos = position; var rot = rotation;
            var oldRoot = root.m_GameObject;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else m_GameObject.m_Scene = oldRoot.m_Scene;
            if (worldPositionStays) { position = pos; rotation = rot; }
            StubEngine.Refresh(m_GameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }
    }
}
