// Plain stand-in of Unity's Object: identity, Unity's null semantics for destroyed objects, Destroy and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_lastId;
        internal int m_id;
        internal bool m_destroyed;
        string m_name = "";

        public Object() { m_id = NewId(); }

        internal static int NewId() { return ++s_lastId; }

        /// <summary>Gives an object made without its constructor what the constructors would have set.</summary>
        internal static void Adopt(Object o)
        {
            if (o.m_id != 0) return;
            o.m_id = NewId();
            o.m_name = "";
            if (o is Behaviour b) b.m_enabled = true;
        }

        public string name
        {
            get { Component c = this as Component; return c != null && !ReferenceEquals(c.m_go, null) ? c.m_go.name : m_name; }
            set { Component c = this as Component; if (c != null && !ReferenceEquals(c.m_go, null)) c.m_go.name = value; else m_name = value; }
        }

        public int GetInstanceID() { return m_id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode() { return m_id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }

        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.m_go : null);
            // Unity only honours DontDestroyOnLoad on a root GameObject, or a component of one,
            // and warns otherwise. This stub instead marks the root of whatever hierarchy the
            // object sits in, so a child keeps its whole tree alive.
            if (!ReferenceEquals(go, null)) go.transform.Root.m_go.m_keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, false, default(Vector3), default(Quaternion)); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineLoop.Clone(original, null, true, position, rotation); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent, false, default(Vector3), default(Quaternion)); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineLoop.s_objects)
            {
                if (go.m_destroyed || !go.InScene || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.m_components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        /// <summary>Copy made by Instantiate for an Object that is neither a GameObject nor a Component.</summary>
        internal virtual Object CloneObject()
        {
            Object o = (Object)MemberwiseClone();
            o.m_id = NewId();
            return o;
        }
    }
}
