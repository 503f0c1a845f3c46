// Stand-in for UnityEngine.Transform: the hierarchy (parent, children, Find by path, siblings) and local/world
// position, rotation and scale through real matrices. foreach over a Transform gives its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_local_position = Vector3.zero;
        internal Quaternion m_local_rotation = Quaternion.identity;
        internal Vector3 m_local_scale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return m_local_position; } set { m_local_position = value; } }
        public Quaternion localRotation { get { return m_local_rotation; } set { m_local_rotation = value; } }
        public Vector3 localScale { get { return m_local_scale; } set { m_local_scale = value; } }
        public Vector3 localEulerAngles { get { return m_local_rotation.eulerAngles; } set { m_local_rotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_local_position : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_local_position); }
            set { m_local_position = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_local_rotation : m_parent.rotation * m_local_rotation; }
            set { m_local_rotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// This multiplies scales up the parent chain component by component and ignores rotation.
        /// Unity derives lossyScale from the world matrix, so the results differ under a rotated
        /// parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return m_parent == null ? m_local_scale : Vector3.Scale(m_parent.lossyScale, m_local_scale); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_local_position, m_local_rotation, m_local_scale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        /// Reparents; activeInHierarchy changes call OnEnable/OnDisable. worldPositionStays keeps world position/rotation/scale.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            for (Transform t = p; t != null; t = t.m_parent)
                if (t == this) { Debug.LogError("Cannot parent a transform to itself or its child"); return; }
            GameObject go = m_game_object;
            bool was = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_local_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = go.activeInHierarchy;
            if (was != now) Lifecycle.ActiveChanged(go, now);
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        /// Finds a child by name or by a path "a/b/c" below this transform (inactive children too).
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string name) { return Find(name); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true;
            return false;
        }
        public void SetAsLastSibling()
        {
            // A root transform is left in place here. Unity moves a root object to the end of its
            // scene's root order.
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Add(this);
        }

        /// Enumerates a snapshot of the children.
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }
}
