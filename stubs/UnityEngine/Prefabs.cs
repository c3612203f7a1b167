// Stand-in for the game's prefabs and scene wiring, whose files are missing (stand-in API, not
// Unity's). A prefab asked for by name is a GameObject carrying the game's class of that name,
// found by reflection over the loaded assemblies (the game's prefabs are animated UI, so such a
// prefab has a RectTransform and an Animator); the names that differ are mapped by one table
// in the game's Resources, "PrefabClasses.txt": one "<prefab name> <class name>" a line, where a
// leading or trailing * in the prefab name stands for any text ("*ScatterDialog
// DreamlandScatterDialog"); '#' starts a comment. Exact names in the table come first, then the
// class of the same name, then the patterns in file order.
//
// When the engine creates a component for a prefab (or the host for a scene, through
// AddComponent below), each empty serialized reference (a public or [SerializeField] field of
// GameObject, Transform or a component type) is filled with a new child object named after the
// field, carrying that component (a Selectable with the Image it shows, a Button also with its
// Text label, as Unity's UI menu makes them). Art (a sprite, clip,
// font, material or the mixer) is missing, so such a field gets a blank placeholder named after
// it. Empty arrays, lists and serializable values (events, curves) are created as Unity's
// serializer does. Awake runs after the filling, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Prefabs
    {
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static List<KeyValuePair<string, string>> s_Table;
        private static GameObject s_Holder;

        /// <summary>
        /// The game's prefab code: adds to a new prefab what its class does not give (a length, a
        /// name the code finds, a button's OnClick).
        /// </summary>
        public static Action<GameObject> Builder { get; set; }

        internal static GameObject Holder { get { return s_Holder; } }

        /// <summary>The prefab of that name (the last part of the path), or null when no class carries it.</summary>
        public static GameObject Load(string path)
        {
            if (s_Holder == null)
            {
                // Prefabs live under an inactive object of the scene: they get no messages and no
                // lookup finds them; Instantiate makes live copies. A scene load drops them with
                // the scene objects they point at, and they are made again when asked for.
                s_Prefabs.Clear();
                s_Holder = new GameObject("Prefabs");
                s_Holder.SetActive(false);
            }
            var name = path.Substring(path.LastIndexOf('/') + 1);
            GameObject prefab;
            if (s_Prefabs.TryGetValue(name, out prefab) && prefab != null)
            {
                return prefab;
            }
            var type = ClassFor(name);
            if (type == null)
            {
                return null;
            }
            prefab = new GameObject(name, typeof(RectTransform));
            prefab.transform.SetParent(s_Holder.transform, false);
            AddComponent(prefab, type);
            if (type.Assembly != EngineAssembly && prefab.GetComponent<Animator>() == null)
            {
                prefab.AddComponent<Animator>();
            }
            if (Builder != null)
            {
                Builder(prefab);
            }
            s_Prefabs[name] = prefab;
            return prefab;
        }

        /// <summary>
        /// Adds the component with its serialized references filled, then runs Awake and OnEnable
        /// (for an active object), as when Unity loads a scene or prefab.
        /// </summary>
        public static Component AddComponent(GameObject go, Type type)
        {
            var created = new List<GameObject>();
            bool suspended = go.m_Suspended;
            go.m_Suspended = true;
            Component component;
            try
            {
                component = AddWithGraphic(go, type, created);
                Fill(component, created);
            }
            finally
            {
                go.m_Suspended = suspended;
                foreach (var child in created)
                {
                    child.m_Suspended = false;
                }
            }
            if (go.activeInHierarchy && !go.m_Suspended)
            {
                go.ActivateHierarchy();
            }
            return component;
        }

        /// <summary>
        /// Makes the scene's objects active together, then runs Awake and OnEnable for each, as
        /// when Unity loads a scene: no Awake finds another of them still inactive.
        /// </summary>
        public static void Activate(IEnumerable<GameObject> roots)
        {
            var list = roots.ToList();
            list.ForEach(root => root.m_ActiveSelf = true);
            list.ForEach(root => root.ActivateHierarchy());
        }

        private static Component AddWithGraphic(GameObject go, Type type, List<GameObject> created)
        {
            if (typeof(Selectable).IsAssignableFrom(type) && go.GetComponent<Graphic>() == null)
            {
                go.AddComponent<Image>();
            }
            var component = go.AddComponent(type);
            if (component is Button && go.GetComponentInChildren<Text>() == null)
            {
                NewChild(component, "Text", created).AddComponent<Text>();
            }
            return component;
        }

        private static void Fill(Component component, List<GameObject> created)
        {
            for (var t = component.GetType(); t != null && t.Assembly != EngineAssembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    var value = f.GetValue(component);
                    if (value is Object ? (Object)value != null : value != null)
                    {
                        continue;
                    }
                    var filled = Make(component, f, created);
                    if (filled != null)
                    {
                        f.SetValue(component, filled);
                    }
                }
            }
        }

        private static object Make(Component owner, FieldInfo f, List<GameObject> created)
        {
            var type = f.FieldType;
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
            {
                var child = NewChild(owner, f.Name, created);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                return type == typeof(RectTransform) ? child.AddComponent<RectTransform>() : child.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                {
                    return null;
                }
                var component = AddWithGraphic(NewChild(owner, f.Name, created), type, created);
                Fill(component, created);
                return component;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Resources.Placeholder(f.Name, type);
            }
            bool serializable = type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
                && (type.Assembly == EngineAssembly || IsGameAssembly(type.Assembly));
            return serializable ? Activator.CreateInstance(type) : null;
        }

        private static GameObject NewChild(Component owner, string name, List<GameObject> created)
        {
            var child = new GameObject(name, owner.transform is RectTransform, true);
            child.transform.SetParent(owner.transform, false);
            created.Add(child);
            return child;
        }

        private static Type ClassFor(string name)
        {
            var table = Table();
            var mapped = table.FirstOrDefault(e => !e.Key.Contains('*') && string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase));
            if (mapped.Value != null)
            {
                return FindType(mapped.Value, true);
            }
            var type = FindType(name, false);
            if (type != null)
            {
                return type;
            }
            foreach (var e in table.Where(e => e.Key.Contains('*')))
            {
                var pattern = e.Key.Trim('*');
                bool match = e.Key.StartsWith("*")
                    ? name.EndsWith(pattern, StringComparison.OrdinalIgnoreCase)
                    : name.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
                if (match)
                {
                    return FindType(e.Value, true);
                }
            }
            return null;
        }

        private static List<KeyValuePair<string, string>> Table()
        {
            if (s_Table == null)
            {
                s_Table = new List<KeyValuePair<string, string>>();
                var text = Resources.ReadText("PrefabClasses") ?? "";
                foreach (var line in text.Split('\n'))
                {
                    var words = line.Split('#')[0].Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 2)
                    {
                        s_Table.Add(new KeyValuePair<string, string>(words[0], words[1]));
                    }
                }
            }
            return s_Table;
        }

        // A component class by name (or full name): the game's classes, and the engine's when
        // the table names one.
        private static Type FindType(string name, bool withEngine)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(IsGameAssembly).ToList();
            if (withEngine)
            {
                assemblies.Add(EngineAssembly);
            }
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var type = types.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        // The game's assemblies: those built on the engine stand-in.
        private static bool IsGameAssembly(Assembly assembly)
        {
            return assembly != EngineAssembly && !assembly.IsDynamic
                && assembly.GetReferencedAssemblies().Any(a => a.Name == EngineAssembly.GetName().Name);
        }
    }
}
