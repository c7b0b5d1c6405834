// Stand-in for the Unity engine (UnityEngine 4.x API): Object.Instantiate, the copy of a whole
// object hierarchy with its components' field values (what Unity does through serialization).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Copies the hierarchy of a GameObject; references into the copied hierarchy are remapped to
        // the copy. The copy joins the world as a root at the original's world placement, then gets
        // Awake if active.
        internal static Object instantiate(Object original)
        {
            var src = (GameObject)original;
            var map = new Dictionary<Object, Object>(); // by reference: Object keeps the default Equals
            var pairs = new List<(Component, Component)>();
            var copy = copyNode(src, map, pairs);
            copy.transform.localPosition = src.transform.position;
            copy.transform.localRotation = src.transform.rotation;
            foreach (var (from, to) in pairs) copyFields(from, to, map);
            EngineHost.enterTree(copy);
            EngineHost.awakeTree(copy);
            return copy;
        }

        static GameObject copyNode(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, false) { tag = s.tag };
            g._active = s._active;
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s._components)
            {
                if (c is Transform) continue;
                var d = g.AddComponent(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in s.transform._children) copyNode(ch._go, map, pairs).transform.attach(g.transform);
            return g;
        }

        // Every instance field declared below the engine's Component (so Behaviour.enabled too).
        static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) f.SetValue(to, copy(f.GetValue(from), f.GetValue(to), map));
        }

        // Unity objects: remapped into the copy when they belong to the copied hierarchy, else shared.
        // Arrays, List<T> and plain objects of the game are copied (as Unity's serialization does);
        // delegates and other framework objects keep the new component's own initial value.
        static object copy(object v, object fresh, Dictionary<Object, Object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(copy(a.GetValue(i), null, map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(copy(x, null, map));
                return nl;
            }
            if (v is Delegate || t.Namespace?.StartsWith("System") == true) return fresh;
            var no = RuntimeHelpers.GetUninitializedObject(t);
            for (var bt = t; bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Fields)) f.SetValue(no, copy(f.GetValue(v), null, map));
            return no;
        }
    }
}
