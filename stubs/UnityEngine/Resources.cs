// Stand-in for Unity's Resources and AssetBundle: assets are read from the game's Resources
// folder (design: src/Assets/Resources). Where it is found at run time: Resources.Root, which
// the host may set; by default the first "src/Assets/Resources" folder met walking up from the
// program's folder (the tests and the player run from bin folders inside the repository).
// A path names a file without its extension, as in Unity:
// - a TextAsset is the file's text (any file);
// - a ScriptableObject is read from a JSON file: its public and [SerializeField] fields;
// - a GameObject, or a component of one, is a prefab (see Prefabs);
// - art is missing, so a Sprite, Texture, Font, AudioClip, AudioMixer or Material is a blank
//   placeholder named after the last part of its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static string s_Root;

        public static string Root
        {
            get
            {
                if (s_Root == null)
                {
                    for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    {
                        var candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                        if (Directory.Exists(candidate))
                        {
                            s_Root = candidate;
                            break;
                        }
                    }
                }
                return s_Root;
            }
            set
            {
                s_Root = value;
                s_Loaded.Clear();
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var file = FindFile(path);
            bool prefab = systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance)
                || (systemTypeInstance == typeof(Object) && file == null);
            if (prefab)
            {
                var go = Prefabs.Load(path);
                if (go == null || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
                {
                    return go;
                }
                return go.GetComponent(systemTypeInstance);
            }
            if (file != null)
            {
                return LoadFile(file, systemTypeInstance);
            }
            Object asset;
            var key = systemTypeInstance.FullName + ":" + path;
            if (!s_Loaded.TryGetValue(key, out asset) || asset == null)
            {
                s_Loaded[key] = asset = Placeholder(path, systemTypeInstance);
            }
            return asset;
        }

        /// <summary>Every asset of that type in the folder and the folders under it (none: an empty array).</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Root == null ? null : Path.Combine(Root, path);
            if (dir == null || !Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        /// <summary>The engine's own assets; only fonts are asked for.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            return Placeholder(path, type);
        }

        internal static string ReadText(string path)
        {
            var file = FindFile(path);
            return file == null ? null : File.ReadAllText(file);
        }

        private static string FindFile(string path)
        {
            if (Root == null)
            {
                return null;
            }
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        private static Object LoadFile(string file, Type type)
        {
            Object asset;
            var key = type.FullName + ":" + file;
            if (s_Loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                asset = ReadScriptableObject(File.ReadAllText(file), type);
            }
            if (asset == null)
            {
                return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            s_Loaded[key] = asset;
            return asset;
        }

        private static ScriptableObject ReadScriptableObject(string json, Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            try
            {
                JsonConvert.PopulateObject(json, so, new JsonSerializerSettings { ContractResolver = new SerializedFields() });
            }
            catch (JsonException)
            {
                return null;
            }
            Engine.Awaken(so);
            return so;
        }

        internal static Object Placeholder(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (name.Contains('.'))
            {
                name = name.Substring(0, name.LastIndexOf('.'));
            }
            Object asset;
            if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(0, 0) { name = name }, new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                asset = new Texture2D(0, 0);
            }
            else if (type == typeof(Material))
            {
                asset = new Material((Shader)null);
            }
            else if (type == typeof(Font) || type == typeof(AudioClip) || type == typeof(AudioMixer))
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            else
            {
                return null;
            }
            asset.name = name;
            return asset;
        }

        // Unity's serialized fields: public or [SerializeField], not [NonSerialized]; no properties.
        private class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    /// <summary>An asset bundle: a folder of the game's Resources; its assets load as Resources do.</summary>
    public class AssetBundle : Object
    {
        private string _folder;

        public static AssetBundle LoadFromFile(string path)
        {
            return new AssetBundle { _folder = path.Trim('/'), name = path.Substring(path.LastIndexOf('/') + 1) };
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return Resources.Load<T>(_folder + "/" + name);
        }
    }
}
