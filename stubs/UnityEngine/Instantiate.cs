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

        // Copies the hierarchy of a GameObject (or of a component's object, returning the copied
        // component); references into the copied hierarchy are remapped to the copy. The copy
        // joins the world as a root at the original's world placement, then gets Awake if active.
        internal static Object instantiate(Object original)
        {
            if (!Object.alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var copy = copyNode(src, map, pairs);
            copy.transform.localPosition = src.transform.position;
            copy.transform.localRotation = src.transform.rotation;
            foreach (var (from, to) in pairs) copyFields(from, to, map);
            EngineHost.enterTree(copy);
            EngineHost.awakeTree(copy);
            return (Object)map[original];
        }

        static GameObject copyNode(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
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

        // Every instance field declared below the engine's Component/Behaviour/MonoBehaviour, plus enabled.
        static void copyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) f.SetValue(to, copy(f.GetValue(from), f.GetValue(to), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        // Unity objects: remapped into the copy when they belong to the copied hierarchy, else shared.
        // Arrays, List<T> and plain game objects are copied (as Unity's serialization does); other
        // framework collections and delegates keep the new component's own initial value.
        static object copy(object v, object fresh, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Delegate) return fresh;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(copy(a.GetValue(i), null, map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in (IList)v) nl.Add(copy(x, null, map));
                return nl;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return v is IEnumerable ? fresh : v;
            var no = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = no;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Fields)) f.SetValue(no, copy(f.GetValue(v), null, map));
            return no;
        }
    }
}
