// Plain stand-in of Unity's GameObject: components, an always-present Transform, active state and hierarchy queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, m_prefab, m_keep, m_dying;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_components.Add(m_transform);
            EngineLoop.s_objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_active) return false;
                return true;
            }
        }

        /// <summary>Active in hierarchy and part of the running world (not a prefab template).</summary>
        internal bool InScene
        {
            get
            {
                for (Transform t = m_transform; ; t = t.m_parent)
                {
                    if (!t.m_go.m_active) return false;
                    if (t.m_parent == null) return !t.m_go.m_prefab;
                }
            }
        }

        public void SetActive(bool value) { EngineLoop.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)EngineLoop.AddComponent(this, typeof(T)); }

        public Component AddComponent(Type componentType) { return EngineLoop.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>() { return Collect<T>(Self(), typeof(T)).ToArray(); }

        public Component[] GetComponents(Type type) { return Collect<Component>(Self(), type).ToArray(); }

        public T GetComponentInChildren<T>() { return First<T>(Below(false)); }

        public T[] GetComponentsInChildren<T>() { return Collect<T>(Below(false), typeof(T)).ToArray(); }

        public Component[] GetComponentsInChildren(Type type) { return Collect<Component>(Below(false), type).ToArray(); }

        public T GetComponentInParent<T>() { return First<T>(Above()); }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.s_objects)
                if (!go.m_destroyed && go.name == name && go.InScene) return go;
            return null;
        }

        /// <summary>Calls the message on this object's enabled Behaviours that declare it (OnMouseDown, OnTrigger*).</summary>
        internal void SendMessageInternal(string method, object arg = null) { EngineLoop.SendMessage(this, method, arg); }

        List<GameObject> Self() { return new List<GameObject> { this }; }

        /// <summary>This object, always, and its descendants, depth first; inactive ones only when asked.</summary>
        internal List<GameObject> Below(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            if (includeInactive || activeInHierarchy) AddBelow(list, includeInactive);
            else list.Add(this);
            return list;
        }

        void AddBelow(List<GameObject> list, bool includeInactive)
        {
            list.Add(this);
            foreach (Transform c in m_transform.m_children)
                if (includeInactive || c.m_go.m_active) c.m_go.AddBelow(list, includeInactive);
        }

        List<GameObject> Above()
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (t.m_go.activeInHierarchy) list.Add(t.m_go);
            return list;
        }

        static T First<T>(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
                foreach (Component c in go.m_components)
                    if (c is T t) return t;
            return default(T);
        }

        static List<T> Collect<T>(List<GameObject> objects, Type type)
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects)
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c)) list.Add((T)(object)c);
            return list;
        }
    }
}
