// Stand-in for the Unity engine (UnityEngine 4.x API): Resources and TextAsset, with the loader of
// the JSON prefab files that replace Unity's binary prefabs (format: see the project README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        // <path>.prefab -> a template GameObject (outside the world; Instantiate makes live copies);
        // <path>.json -> TextAsset; anything else -> null.
        public static Object Load(string path)
        {
            if (_cache.TryGetValue(path, out var cached)) return cached;
            string file = Path.Combine(EngineHost.resourcesPath, path);
            if (File.Exists(file + ".prefab")) return PrefabLoader.load(path, file + ".prefab", _cache);
            // Only a .json file becomes a TextAsset in this stub; Unity also loads .txt and .bytes
            // files under Resources as TextAssets.
            if (File.Exists(file + ".json")) return _cache[path] = new TextAsset(File.ReadAllText(file + ".json"));
            return null;
        }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already done, whereas Unity
        /// frees unreferenced assets and completes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        internal static void clearCache()
        {
            _cache.Clear();
            PrefabLoader.clips.Clear();
        }
    }

    static class PrefabLoader
    {
        internal static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        // The template is cached before its fields are set, so references back to it resolve.
        internal static GameObject load(string path, string file, Dictionary<string, Object> cache)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var pending = new List<(Component, JsonElement)>();
            var root = node(doc.RootElement, Path.GetFileName(path), null, pending);
            cache[path] = root;
            foreach (var (c, e) in pending)
                foreach (var p in e.EnumerateObject())
                    if (p.Name != "type") setField(c, p.Name, p.Value, root);
            return root;
        }

        static GameObject node(JsonElement e, string defaultName, Transform parent, List<(Component, JsonElement)> pending)
        {
            var g = new GameObject(e.TryGetProperty("name", out var v) ? v.GetString() : defaultName, false);
            if (parent != null) g.transform.attach(parent);
            if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
            if (e.TryGetProperty("active", out v)) g._active = v.GetBoolean();
            if (e.TryGetProperty("pos", out v)) g.transform.localPosition = (Vector3)convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
                foreach (var c in v.EnumerateArray())
                    pending.Add((g.AddComponent(componentType(c.GetProperty("type").GetString())), c));
            if (e.TryGetProperty("children", out v))
                foreach (var c in v.EnumerateArray()) node(c, "GameObject", g.transform, pending);
            return g;
        }

        // An engine type (Collider, AudioSource, ...) or a type of the game, by name.
        static Type componentType(string name) =>
            typeof(Component).Assembly.GetType("UnityEngine." + name)
            ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null && typeof(Component).IsAssignableFrom(t));

        // A public field, in the type or a base.
        static void setField(object target, string key, JsonElement v, GameObject root)
        {
            var f = target.GetType().GetField(key);
            f.SetValue(target, convert(v, f.FieldType, root));
        }

        static object convert(JsonElement v, Type t, GameObject root)
        {
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t == typeof(int)) return v.GetInt32();
            if (t == typeof(float)) return v.GetSingle();
            if (t.IsEnum) return Enum.Parse(t, v.GetString());
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                var n = new float[4];
                for (int i = 0; i < v.GetArrayLength(); i++) n[i] = v[i].GetSingle();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                return new Color(n[0], n[1], n[2], n[3]);
            }
            if (t == typeof(AudioClip))
            {
                string name = v.GetString();
                return clips.TryGetValue(name, out var clip) ? clip : clips[name] = new AudioClip(name);
            }
            if (typeof(Object).IsAssignableFrom(t)) return reference(v.GetString(), t, root);
            if (t.IsArray)
            {
                // A number instead of a list: that many default elements (animation frames without events).
                var et = t.GetElementType();
                bool count = v.ValueKind == JsonValueKind.Number;
                var a = Array.CreateInstance(et, count ? v.GetInt32() : v.GetArrayLength());
                for (int i = 0; i < a.Length; i++) a.SetValue(count ? Activator.CreateInstance(et) : convert(v[i], et, root), i);
                return a;
            }
            var o = Activator.CreateInstance(t);
            foreach (var p in v.EnumerateObject()) setField(o, p.Name, p.Value, root);
            return o;
        }

        // "#" = this prefab's root, "#a/b" = a child path from it; else another prefab's resource path.
        static object reference(string s, Type t, GameObject root)
        {
            var g = s == "#" ? root : s.StartsWith("#") ? root.transform.FindChild(s.Substring(1)).gameObject : (GameObject)Resources.Load(s);
            return t == typeof(GameObject) ? g : g.GetComponent(t);
        }
    }
}
