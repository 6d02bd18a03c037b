// Stand-in for Unity's Resources and SceneManager: assets are read from the Resources folder beside the
// program (.json data assets, .prefab outlines, blank .png/.wav placeholders), scenes from the outlines the
// start hands to the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            return file == null ? null : LoadFile(file, type);
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            var list = new List<Object>();
            string file = FindFile(path);
            if (file != null) list.Add(LoadFile(file, type));
            string dir = Path.Combine(Root, path.TrimEnd('/'));
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    list.Add(LoadFile(f, type));
            return list.Where(o => o != null).ToArray();
        }

        internal static void ClearCache() { cache.Clear(); }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Type made = AssetType(ext, type);
            if (made == null || !type.IsAssignableFrom(made)) return null;
            var key = (file, made);
            if (cache.TryGetValue(key, out var cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (ext == ".prefab") asset = Outline.ParsePrefab(File.ReadAllText(file), name);
            else if (ext == ".json") asset = JsonAsset.Read(File.ReadAllText(file), made);
            else asset = (Object)Cloner.New(made);
            asset.m_Name = name;
            cache[key] = asset;
            return asset;
        }

        static Type AssetType(string ext, Type asked)
        {
            switch (ext)
            {
                case ".prefab": return typeof(GameObject);
                case ".png": case ".jpg": return asked == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".mat": return typeof(Material);
                case ".shader": return typeof(Shader);
                case ".json": return typeof(ScriptableObject).IsAssignableFrom(asked) && !asked.IsAbstract && asked != typeof(ScriptableObject) ? asked : null;
                // Asked for plain Object or an abstract type, a .json file or a file with an
                // unlisted extension gives null here, whereas Unity's Resources.Load(path) returns
                // whatever asset is at the path.
                default: return asked.IsAbstract || asked == typeof(Object) ? null : asked;
            }
        }
    }

    /// <summary>A .json data asset: the public fields of a ScriptableObject; a string is never null and an
    /// array or list never null, as with Unity's serializer.</summary>
    internal static class JsonAsset
    {
        internal static Object Read(string json, Type type)
        {
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            return (Object)Fill(Cloner.New(type), doc.RootElement);
        }

        static object Fill(object target, JsonElement e)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out var p) ? Value(p, f.FieldType) : Value(default(JsonElement), f.FieldType);
                    if (v != null || !f.FieldType.IsValueType) f.SetValue(target, v);
                }
            return target;
        }

        static object Value(JsonElement e, Type type)
        {
            bool none = e.ValueKind == JsonValueKind.Undefined || e.ValueKind == JsonValueKind.Null;
            if (type == typeof(string)) return none ? "" : e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type.IsArray)
            {
                var items = none || e.ValueKind != JsonValueKind.Array ? new List<object>() : e.EnumerateArray().Select(x => Value(x, type.GetElementType())).ToList();
                var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                if (!none && e.ValueKind == JsonValueKind.Array)
                    foreach (var x in e.EnumerateArray()) list.Add(Value(x, type.GetGenericArguments()[0]));
                return list;
            }
            if (none) return type.IsValueType ? Activator.CreateInstance(type) : (type.IsSerializable && !typeof(Object).IsAssignableFrom(type) ? Fill(Cloner.New(type), e) : null);
            if (type == typeof(int)) return e.ValueKind == JsonValueKind.String ? int.Parse(e.GetString()) : e.GetInt32();
            if (type == typeof(long)) return e.GetInt64();
            if (type == typeof(float)) return e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetSingle();
            if (type == typeof(double)) return e.GetDouble();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
            if (typeof(Object).IsAssignableFrom(type)) return e.ValueKind == JsonValueKind.String ? Resources.Load(e.GetString(), type) : null;
            return Fill(Cloner.New(type), e);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, string> outlines = new Dictionary<string, string>();
        internal static string pending;

        public static void LoadScene(string sceneName) { pending = sceneName; }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad, then builds the scene's outline.</summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            if (!outlines.TryGetValue(name, out var text)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            Engine.ClearScene(false);
            var roots = Outline.ParseScene(text);
            Engine.ActivateScene(roots);
        }
    }
}
