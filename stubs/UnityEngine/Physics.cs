// Plain stand-in of Unity's physics: colliders are world boxes; rays hit them, and overlapping triggers get OnTrigger* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        /// <summary>World bounds: the centre placed and the size scaled by the transform; the box stays axis-aligned.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 abs = new Vector3(System.Math.Abs(scale.x), System.Math.Abs(scale.y), System.Math.Abs(scale.z));
                // Unity's bounds enclose the rotated shape, so a box turned 45 degrees about y
                // gets wider bounds. Here only the centre follows the rotation, and the size
                // ignores it.
                return new Bounds(transform.position + transform.rotation * Vector3.Scale(LocalCenter, scale), WorldSize(abs));
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 WorldSize(Vector3 absScale) { return Vector3.zero; }

        internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override Vector3 LocalCenter { get { return center; } }

        /// <summary>A cube: the sphere takes the largest axis of the scale.</summary>
        internal override Vector3 WorldSize(Vector3 absScale)
        {
            return Vector3.one * (2f * radius * System.Math.Max(absScale.x, System.Math.Max(absScale.y, absScale.z)));
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 WorldSize(Vector3 absScale) { return Vector3.Scale(size, absScale); }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        private static readonly List<Collider[]> touching = new List<Collider[]>();

        /// <summary>The nearest live collider whose world bounds the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                float d;
                // Hits are tested against the world bounds, so a sphere is hit as a cube and a
                // rotated box as its axis-aligned box. Unity tests each collider's real shape.
                if (c.bounds.IntersectRay(ray, out d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.Live)
                {
                    live.Add(c);
                }
            }
            return live;
        }

        /// <summary>Sends OnTriggerEnter/Stay/Exit to both objects of each pair of overlapping colliders of which one is a trigger.</summary>
        internal static void Simulate()
        {
            List<Collider> live = LiveColliders();
            Bounds[] box = live.ConvertAll(c => c.bounds).ToArray();
            List<Collider[]> now = new List<Collider[]>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody. This stub needs none, and it never pairs two colliders on the
                    // same GameObject.
                    if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && box[i].Intersects(box[j]))
                    {
                        now.Add(new[] { live[i], live[j] });
                    }
                }
            }
            List<Collider[]> before = new List<Collider[]>(touching);
            touching.Clear();
            touching.AddRange(now);
            foreach (Collider[] pair in before)
            {
                if (Find(now, pair) == null)
                {
                    Send("OnTriggerExit", pair);
                }
            }
            foreach (Collider[] pair in now)
            {
                Send(Find(before, pair) == null ? "OnTriggerEnter" : "OnTriggerStay", pair);
            }
        }

        internal static void ResetState() { touching.Clear(); }

        private static Collider[] Find(List<Collider[]> pairs, Collider[] pair)
        {
            return pairs.Find(p => ReferenceEquals(p[0], pair[0]) && ReferenceEquals(p[1], pair[1]));
        }

        private static void Send(string message, Collider[] pair)
        {
            if (pair[0] != null && pair[1] != null)
            {
                pair[0].gameObject.SendMessageInternal(message, pair[1]);
            }
            if (pair[0] != null && pair[1] != null)
            {
                pair[1].gameObject.SendMessageInternal(message, pair[0]);
            }
        }
    }
}
