// Plain stand-in of Unity's Transform and RectTransform: a position/rotation/scale hierarchy that holds its state.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_pos;
        internal Quaternion m_rot = Quaternion.identity;
        internal Vector3 m_scale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; hasChanged = true; } }

        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; hasChanged = true; } }

        public Vector3 localScale { get { return m_scale; } set { m_scale = value; hasChanged = true; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// This multiplies the local scales down the chain and ignores rotation. Unity derives
        /// lossyScale from the world matrix, so under a rotated child of a non-uniformly scaled
        /// parent it gives a skewed value that differs from this one.
        /// </summary>
        public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        internal Transform Root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        /// <summary>Direct child by name; "a/b" descends.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (c.m_go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;
            if (p == m_parent) return;
            for (Transform a = p; a != null; a = a.m_parent)
                if (a == this) { Debug.LogError("Can't make " + name + " a child of itself or of its descendant."); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool wasActive = m_go.InScene;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Divide(ws, p.lossyScale);
            }
            hasChanged = true;
            EngineLoop.ActiveMaybeChanged(m_go, wasActive);
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 eulers) { localRotation = m_rot * Quaternion.Euler(eulers); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void Rotate(Vector3 axis, float angle) { localRotation = m_rot * Quaternion.AngleAxis(angle, axis); }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return m_parent == null ? r : m_parent.TransformPoint(r);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_rot) * (q - m_pos), m_scale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        /// <summary>Takes over another transform's local values (Instantiate, RectTransform swap).</summary>
        internal virtual void CopyLocal(Transform t)
        {
            m_pos = t.m_pos;
            m_rot = t.m_rot;
            m_scale = t.m_scale;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// No pivot property exists here, so the pivot stays at the middle unless CopyLocal takes
        /// one from another RectTransform; Unity's RectTransform lets the pivot be set.
        /// </summary>
        Vector2 m_size = new Vector2(100f, 100f), m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        /// <summary>Local rectangle: its size is sizeDelta plus the anchors' share of the parent's rectangle.</summary>
        public Rect rect
        {
            get
            {
                RectTransform p = m_parent as RectTransform;
                Vector2 ps = p == null ? Vector2.zero : new Vector2(p.rect.width, p.rect.height);
                Vector2 s = new Vector2(m_size.x + (m_anchorMax.x - m_anchorMin.x) * ps.x, m_size.y + (m_anchorMax.y - m_anchorMin.y) * ps.y);
                return new Rect(-m_pivot.x * s.x, -m_pivot.y * s.y, s.x, s.y);
            }
        }

        /// <summary>The pivot's place; kept as the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            // This value equals the local x and y whatever the anchors are. In Unity the two
            // differ by the offset between the anchors' reference point in the parent and the
            // parent's pivot, so they match only when that offset is zero.
            get { return new Vector2(m_pos.x, m_pos.y); }
            set { localPosition = new Vector3(value.x, value.y, m_pos.z); }
        }

        public Vector2 sizeDelta { get { return m_size; } set { m_size = value; hasChanged = true; } }

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; hasChanged = true; } }

        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; hasChanged = true; } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(m_size.x * m_pivot.x, m_size.y * m_pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta = m_size - d;
                anchoredPosition += new Vector2(d.x * (1f - m_pivot.x), d.y * (1f - m_pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(m_size.x * (1f - m_pivot.x), m_size.y * (1f - m_pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta = m_size + d;
                anchoredPosition += new Vector2(d.x * m_pivot.x, d.y * m_pivot.y);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool far = edge == Edge.Right || edge == Edge.Top;
            float a = far ? 1f : 0f;
            Vector2 pos = anchoredPosition;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                m_anchorMin.x = m_anchorMax.x = a;
                m_size.x = size;
                pos.x = far ? -inset - size * (1f - m_pivot.x) : inset + size * m_pivot.x;
            }
            else
            {
                m_anchorMin.y = m_anchorMax.y = a;
                m_size.y = size;
                pos.y = far ? -inset - size * (1f - m_pivot.y) : inset + size * m_pivot.y;
            }
            anchoredPosition = pos;
        }

        internal override void CopyLocal(Transform t)
        {
            base.CopyLocal(t);
            RectTransform r = t as RectTransform;
            if (r == null) return;
            m_anchorMin = r.m_anchorMin;
            m_anchorMax = r.m_anchorMax;
            m_size = r.m_size;
            m_pivot = r.m_pivot;
        }
    }
}
