// Stand-in for the Unity engine (UnityEngine 4.x API): Resources and TextAsset, with the loader of
// the JSON prefab files that replace Unity's binary prefabs (format: see the project README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        // <path>.prefab -> a template GameObject (outside the world; Instantiate makes live copies);
        // <path>.txt / <path>.json -> TextAsset; anything else -> null.
        public static Object Load(string path)
        {
            if (_cache.TryGetValue(path, out var cached)) return cached;
            string file = Path.Combine(EngineHost.resourcesPath, path);
            if (File.Exists(file + ".prefab")) return PrefabLoader.load(path, file + ".prefab", _cache);
            foreach (var ext in new[] { ".txt", ".json" })
                if (File.Exists(file + ext)) return _cache[path] = new TextAsset(Path.GetFileName(path), File.ReadAllText(file + ext));
            return null;
        }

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
        static Dictionary<string, Type> _componentTypes; // simple name -> type (null when ambiguous)
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Context
        {
            public GameObject root;
        }

        // The template is cached before its fields are set, so references back to it resolve.
        internal static GameObject load(string path, string file, Dictionary<string, Object> cache)
        {
            var ctx = new Context();
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file),
                    new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                var pending = new List<(Component, JsonElement)>();
                ctx.root = node(doc.RootElement, Path.GetFileName(path), null, pending);
                cache[path] = ctx.root;
                foreach (var (c, e) in pending)
                    foreach (var p in e.EnumerateObject())
                        if (p.Name != "type") setMember(c, p.Name, p.Value, ctx);
                return ctx.root;
            }
            catch (Exception e)
            {
                cache.Remove(path);
                throw new InvalidDataException(file + ": " + e.Message, e);
            }
        }

        static GameObject node(JsonElement e, string defaultName, Transform parent, List<(Component, JsonElement)> pending)
        {
            var g = new GameObject(e.TryGetProperty("name", out var v) ? v.GetString() : defaultName, false);
            if (parent != null) g.transform.attach(parent);
            foreach (var p in e.EnumerateObject())
            {
                v = p.Value;
                switch (p.Name)
                {
                    case "name": break;
                    case "tag": g.tag = v.GetString(); break;
                    case "active": g._active = v.GetBoolean(); break;
                    case "pos": g.transform.localPosition = (Vector3)convert(v, typeof(Vector3), null); break;
                    case "rot": g.transform.localRotation = Quaternion.AngleAxis(v.GetSingle(), Vector3.forward); break;
                    case "scale": g.transform.localScale = (Vector3)convert(v, typeof(Vector3), null); break;
                    case "components":
                        foreach (var c in v.EnumerateArray())
                            pending.Add((g.AddComponent(componentType(c.GetProperty("type").GetString())), c));
                        break;
                    case "children":
                        foreach (var c in v.EnumerateArray()) node(c, "GameObject", g.transform, pending);
                        break;
                    default: throw new InvalidDataException("unknown key '" + p.Name + "' on object " + g.name);
                }
            }
            return g;
        }

        static Type componentType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            if (_componentTypes == null || !_componentTypes.ContainsKey(name)) indexComponentTypes();
            if (!_componentTypes.TryGetValue(name, out var found)) throw new InvalidDataException("unknown component type " + name);
            return found ?? throw new InvalidDataException("ambiguous component type " + name + ": use the full name");
        }

        static void indexComponentTypes()
        {
            _componentTypes = new Dictionary<string, Type>();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        _componentTypes[t.Name] = _componentTypes.ContainsKey(t.Name) ? null : t;
            }
        }

        // A field (public or private, in the type or a base) or else a settable property.
        static void setMember(object target, string key, JsonElement v, Context ctx)
        {
            var type = target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(key, Fields);
                if (f != null) { f.SetValue(target, convert(v, f.FieldType, ctx)); return; }
            }
            var prop = type.GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (prop == null || !prop.CanWrite) throw new InvalidDataException("no field or settable property '" + key + "' in " + type.FullName);
            prop.SetValue(target, convert(v, prop.PropertyType, ctx));
        }

        static object convert(JsonElement v, Type t, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Rect))
            {
                var n = new float[4];
                int count = 0;
                foreach (var x in v.EnumerateArray()) n[count++] = x.GetSingle();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (t == typeof(Color)) return new Color(n[0], n[1], n[2], count > 3 ? n[3] : 1);
                return new Rect(n[0], n[1], n[2], n[3]);
            }
            if (t == typeof(AudioClip))
            {
                string name = v.GetString();
                return clips.TryGetValue(name, out var clip) ? clip : clips[name] = new AudioClip(name);
            }
            if (typeof(Object).IsAssignableFrom(t) || (t.IsInterface && v.ValueKind == JsonValueKind.String)) return reference(v.GetString(), t, ctx);
            bool isList = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || isList)
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Number)
                    for (int i = v.GetInt32(); i > 0; i--) items.Add(blank(et));
                else
                    foreach (var x in v.EnumerateArray()) items.Add(convert(x, et, ctx));
                IList result = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                    if (t.IsArray) result[i] = items[i]; else result.Add(items[i]);
                return result;
            }
            var o = Activator.CreateInstance(t, true);
            foreach (var p in v.EnumerateObject()) setMember(o, p.Name, p.Value, ctx);
            return o;
        }

        static object blank(Type t) =>
            t.IsValueType ? Activator.CreateInstance(t)
            : t == typeof(string) || t.IsAbstract || t.IsInterface || typeof(Object).IsAssignableFrom(t) ? null
            : Activator.CreateInstance(t, true);

        // "#" = this prefab's root, "#a/b" = a child path from it; else another prefab's resource path.
        static object reference(string s, Type t, Context ctx)
        {
            GameObject g = s.StartsWith("#")
                ? (s.Length == 1 ? ctx.root : ctx.root.transform.FindChild(s.Substring(1).TrimStart('/'))?.gameObject)
                : Resources.Load(s) as GameObject;
            if (g == null) throw new InvalidDataException("no object '" + s + "'");
            if (t.IsAssignableFrom(typeof(GameObject))) return g;
            var c = g.GetComponent(t);
            if (c == null) throw new InvalidDataException("object '" + s + "' has no " + t.Name);
            return c;
        }
    }
}
