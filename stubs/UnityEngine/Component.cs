// Plain stand-in of Unity's Component, Behaviour and MonoBehaviour: queries go to the owning GameObject, the rest to the frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_awake, m_started, m_onEnabled, m_queued, m_dying;
        internal Action m_update, m_fixedUpdate, m_lateUpdate;

        public GameObject gameObject { get { return m_go; } }

        public Transform transform { get { return m_go.m_transform; } }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && !ReferenceEquals(m_go, null) && m_go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
            return null;
        }

        /// <summary>
        /// Only the Coroutine overload exists in this stub; Unity's MonoBehaviour also has
        /// StopCoroutine taking an IEnumerator or a method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this) routine.m_done = true;
        }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.Invoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }
}
