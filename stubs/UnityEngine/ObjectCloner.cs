// Stand-in engine internals: the copy behind Object.Instantiate. Clones a GameObject hierarchy with its components,
// copies the components' serialized fields and points references inside the clone at the cloned objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly HashSet<Type> CoreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(Transform), typeof(RectTransform), typeof(GameObject)
        };

        // Builds the clone's objects (no messages yet); map receives original -> clone for objects and components.
        public static GameObject CloneHierarchy(GameObject original, Dictionary<object, object> map)
        {
            var pending = new List<KeyValuePair<Component, Component>>();
            var clone = CloneObject(original, null, map, pending);
            foreach (var pair in pending)
                CopyFields(pair.Key, pair.Value, map);
            return clone;
        }

        private static GameObject CloneObject(GameObject original, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pending)
        {
            var go = new GameObject(original.name, original.transform is RectTransform, true);
            go.m_ActiveSelf = original.m_ActiveSelf;
            go.tag = original.tag;
            map[original] = go;
            var t = go.transform;
            t.CopyLocalState(original.transform);
            map[original.transform] = t;
            if (parent != null) { Engine.Roots.Remove(t); t.AttachTo(parent); }
            foreach (var c in original.m_Components.ToArray())
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var copy = go.AttachNew(c.GetType());
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pending.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in original.transform.m_Children.ToArray())
                CloneObject(child.gameObject, t, map, pending);
            return go;
        }

        // Copies the fields a clone inherits: every field of the engine's own component types, and the serialized
        // fields (public or [SerializeField], not [NonSerialized]) of the game's types.
        public static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (CoreTypes.Contains(type)) continue;
                bool engineType = type.Assembly == EngineAssembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType)
                    {
                        if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            var obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                object mapped;
                return map != null && map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var call = value as Delegate;
            if (call != null)
            {
                // A listener on an object of the original calls the same method on its clone.
                object target;
                if (map == null || call.Target == null || !map.TryGetValue(call.Target, out target)) return call;
                return Delegate.CreateDelegate(call.GetType(), target, call.Method);
            }
            var type = value.GetType();
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value) dictionary[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                return dictionary;
            }
            if (type.IsClass && type != typeof(string) && type.IsSerializable && type.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
