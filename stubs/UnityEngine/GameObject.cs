// Stand-in for UnityEngine.GameObject: a named, taggable holder of components in a transform hierarchy;
// activation runs the components' Awake/OnEnable/OnDisable, inactive objects are skipped by the lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_Suspended;  // being built by Instantiate: no messages until it is complete
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool rectTransform, bool suspended)
        {
            this.name = name;
            m_Suspended = suspended;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag here, and null becomes "Untagged". Unity accepts
            // only tags defined in the project's tag list and raises an error for any other.
            set { m_Tag = value ?? "Untagged"; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive here. In Unity, reading this property on a
                // destroyed GameObject throws MissingReferenceException.
                if (m_Destroyed || !m_ActiveSelf) return false;
                var parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object quietly ignores SetActive here, whereas Unity throws
            // MissingReferenceException for this call on a destroyed GameObject.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) ActivateHierarchy();
            else DeactivateHierarchy();
        }

        // Awake (first time) and OnEnable for every component of this now-active object and its active children.
        internal void ActivateHierarchy()
        {
            if (m_Suspended) return;
            foreach (var c in m_Components.ToArray())
            {
                if (!activeInHierarchy) return;
                var b = c as Behaviour;
                if (b != null && IsAlive(b)) b.Activate();
            }
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.activeInHierarchy) child.gameObject.ActivateHierarchy();
        }

        // OnDisable for enabled components of this now-inactive object and its children; their coroutines stop.
        internal void DeactivateHierarchy()
        {
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && IsAlive(b)) b.Deactivate();
            }
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.DeactivateHierarchy();
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
                return m_Transform as RectTransform ?? UpgradeTransform();
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = AttachNew(componentType);
            var b = c as Behaviour;
            if (b != null && activeInHierarchy && !m_Suspended) b.Activate();
            return c;
        }

        internal Component AttachNew(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            var b = c as Behaviour;
            if (b != null) Engine.Register(b);
            return c;
        }

        private RectTransform UpgradeTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            rt.CopyLocalState(old);
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (var child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null)
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            else
                Engine.Roots[Engine.Roots.IndexOf(old)] = rt;
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal void RemoveComponent(Component c)
        {
            m_Components.Remove(c);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => IsAlive(c) && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents<T>());
            foreach (var child in m_Transform.m_Children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        // ---- lookups (active objects only) ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != path[0]) continue;
                if (path.Length == 1) return go;
                var t = go.transform.Find(path[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no active object carries gives null here, whether or not it is a defined
            // tag. Unity throws for a tag that is not defined in the project.
            return Engine.AllGameObjects().FirstOrDefault(go => go.activeInHierarchy && go.m_Tag == tag);
        }


        // ---- destruction ----

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) DeactivateHierarchy();
            DestroyTree();
            m_Transform.Detach();
        }

        private void DestroyTree()
        {
            foreach (var child in m_Transform.m_Children.ToArray())
                child.gameObject.DestroyTree();
            foreach (var c in m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null) b.Destroyed();
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
            Engine.Unregister(this);
        }
    }
}
