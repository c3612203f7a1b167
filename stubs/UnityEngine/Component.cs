// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject; a Behaviour can be enabled and
// receives the engine's messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, ...) found by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName()
        {
            return m_GameObject != null ? m_GameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // This stub throws, while Unity logs an error and leaves the Transform in place when
            // asked to destroy it.
            if (this is Transform)
                throw new InvalidOperationException("Can't destroy Transform component of '" + name + "'.");
            var b = this as Behaviour;
            if (b != null)
            {
                b.Deactivate();
                b.Destroyed();
            }
            m_Destroyed = true;
            if (m_GameObject != null) m_GameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;  // OnEnable ran and OnDisable has not yet

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_GameObject.m_Suspended) return;
                if (value) Activate();
                else Deactivate();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_EnabledCalled && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }

        // The object became active (or the component was added to / enabled on an active object).
        internal void Activate()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (m_Enabled && !m_EnabledCalled)
            {
                m_EnabledCalled = true;
                Messages.Send(this, "OnEnable");
                if (!m_Started) Engine.QueueStart(this);
            }
        }

        // The object became inactive, the component is disabled or being destroyed.
        internal void Deactivate()
        {
            if (m_EnabledCalled)
            {
                m_EnabledCalled = false;
                Messages.Send(this, "OnDisable");
            }
            var mb = this as MonoBehaviour;
            if (mb != null && (m_Destroyed || !m_GameObject.activeInHierarchy)) mb.StopAllCoroutines();
        }

        internal void Destroyed()
        {
            if (m_Destroyed) return;
            if (m_Awoken) Messages.Send(this, "OnDestroy");
            var mb = this as MonoBehaviour;
            if (mb != null) mb.StopAllCoroutines();
            m_Destroyed = true;
            Engine.Unregister(this);
        }

        // Start runs once, before the first Update, for an enabled component on an active object.
        internal void RunStart()
        {
            if (m_Started || m_Destroyed || !isActiveAndEnabled) return;
            m_Started = true;
            var routine = Messages.Send(this, "Start") as IEnumerator;
            var mb = this as MonoBehaviour;
            if (routine != null && mb != null) mb.StartCoroutine(routine);
        }
    }
}
