// Stand-in for UnityEngine.Object: the base of every engine object (name, Unity's "destroyed equals null",
// Instantiate with hierarchy cloning, Destroy at the end of the frame, DestroyImmediate, DontDestroyOnLoad, lookups).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xa = IsAlive(x), ya = IsAlive(y);
            if (!xa || !ya) return xa == ya;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return IsAlive(exists);
        }

        // ---- creation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }


        private static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var go = original as GameObject ?? (component != null ? component.gameObject : null);
            if (go == null)
            {
                // An asset (ScriptableObject, Sprite, ...): a copy of its fields.
                var copy = (Object)CloneFields(original, null);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>();
            var clone = ObjectCloner.CloneHierarchy(go, map);
            clone.name = go.name + "(Clone)";
            var t = clone.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var o in map.Values)
            {
                var g = o as GameObject;
                if (g != null) g.m_Suspended = false;
            }
            if (clone.activeInHierarchy) clone.ActivateHierarchy();
            return component != null ? (Object)map[component] : clone;
        }

        internal static object CloneFields(object original, Dictionary<object, object> map)
        {
            var copy = (Object)FormatterServicesShim.Create(original.GetType());
            ObjectCloner.CopyFields(original, copy, map);
            return copy;
        }

        // ---- destruction ----

        public static void Destroy(Object obj)
        {
            if (!IsAlive(obj)) return;
            Engine.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var c = target as Component;
            var go = target as GameObject ?? (c != null ? c.gameObject : null);
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- lookups (active objects only) ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        private static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components)
                    if (IsAlive(c) && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    internal static class FormatterServicesShim
    {
        public static object Create(Type type)
        {
            return Activator.CreateInstance(type, true);
        }
    }
}
