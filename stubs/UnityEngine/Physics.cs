// Stand-in for the Unity engine (UnityEngine 4.x API): colliders and ray casts, the orthographic
// camera, and renderers (visibility flag only: nothing is drawn).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;      // a field (Unity: a property) so that prefabs set it like any field
    }

    public class MeshRenderer : Renderer { }

    // A box collider: an axis-aligned box in the object's local space (scaled by lossyScale, the
    // object's rotation ignored).
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool enabled { get; set; } = true;

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, sz = Vector3.Scale(size, s);
                return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
            }
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        internal Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        internal float distance { get; set; }
    }

    public static class Physics
    {
        // The nearest enabled collider of a live, active object whose box the ray enters within
        // maxDistance (a ray starting inside a box does not hit it, as in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool hit = false;
            foreach (var g in EngineHost._objects)
            {
                if (!g.live) continue;
                foreach (var comp in g._components)
                    if (comp is Collider c && c.enabled && entry(ray, c.bounds, out float t) && t <= maxDistance && (!hit || t < hitInfo.distance))
                    {
                        hit = true;
                        hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c, distance = t };
                    }
            }
            return hit;
        }

        // Slab test: distance along the ray to where it enters the box.
        static bool entry(Ray ray, Bounds b, out float t)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = axis(o, i), di = axis(d, i), loi = axis(lo, i), hii = axis(hi, i);
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < loi || oi > hii) { t = 0; return false; }
                    continue;
                }
                float t1 = (loi - oi) / di, t2 = (hii - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            t = tmin;
            return tmin <= tmax && tmin >= 0;
        }

        static float axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    // Orthographic, one world unit per screen pixel, the screen centre on the camera's position.
    public class Camera : Behaviour
    {
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; } = 1000f;

        public static Camera main
        {
            get
            {
                foreach (var g in EngineHost._objects)
                {
                    if (g.tag != "MainCamera" || !g.live) continue;
                    var c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0), Vector3.forward);

        internal Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(position.x - c.x + Screen.width / 2f, position.y - c.y + Screen.height / 2f, position.z - c.z);
        }
    }
}
