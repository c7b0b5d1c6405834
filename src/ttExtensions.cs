using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Project statics and extension methods on Unity types.
/// </summary>
static class ttExtensions {
    /// <summary>
    /// A copy of the Resources prefab at path.
    /// </summary>
    public static GameObject createInstance(string resourcePath) {
        return (GameObject)Object.Instantiate(Resources.Load(resourcePath));
    }

    public static bool randomBool() { return Random.Range(0, 2) == 1; }

    /// <summary>
    /// Visibility: Renderer.enabled of the object and its children.
    /// </summary>
    public static void setVisible(this GameObject go, bool visible) { go.transform.setVisible(visible, false); }
    public static void setVisible(this Component c, bool visible) { c.setVisible(visible, false); }

    /// <summary>
    /// includeInactive: inactive children too, so they show the state once activated.
    /// </summary>
    public static void setVisible(this Component c, bool visible, bool includeInactive) {
        foreach (var r in c.GetComponentsInChildren<Renderer>(includeInactive))
            r.enabled = visible;
    }

    /// <summary>
    /// Hierarchy: child under parent with local position 0, rotation identity, scale 1.
    /// </summary>
    public static void addChildResetPRS(this GameObject parent, GameObject child) { parent.transform.addChildResetPRS(child.transform); }
    public static void addChildResetPRS(this Transform parent, GameObject child) { parent.addChildResetPRS(child.transform); }
    public static void addChildResetPRS(this Transform parent, Component child) {
        var t = child.transform;
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// A copy of prefab under parent, keeping the prefab's local placement.
    /// </summary>
    public static GameObject instantiateChild(this Component parent, GameObject prefab) {
        var go = (GameObject)Object.Instantiate(prefab);
        Transform t = go.transform, p = prefab.transform;
        t.parent = parent.transform;
        t.localPosition = p.localPosition;
        t.localRotation = p.localRotation;
        t.localScale = p.localScale;
        return go;
    }

    /// <summary>
    /// Same world position and rotation as other, and its local scale.
    /// </summary>
    public static void alignAs(this GameObject go, GameObject other) {
        Transform t = go.transform, o = other.transform;
        t.position = o.position;
        t.rotation = o.rotation;
        t.localScale = o.localScale;
    }

    /// <summary>
    /// Component lookups that accept interface types.
    /// </summary>
    public static T GetComponentI<T>(this GameObject go) where T : class {
        foreach (var c in go.GetComponents<Component>()) {
            var r = c as T;
            if (r != null)
                return r;
        }
        return null;
    }

    public static T[] GetComponentsI<T>(this GameObject go) where T : class {
        var list = new List<T>();
        foreach (var c in go.GetComponents<Component>()) {
            var r = c as T;
            if (r != null)
                list.Add(r);
        }
        return list.ToArray();
    }

    public static T GetExistingComponent<T>(this Component c) where T : Component { return c.GetComponent<T>(); }

    /// <summary>
    /// Transform shortcuts: local, or world for Global.
    /// </summary>
    public static void setX(this Transform t, float x) {
        var p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    public static void setY(this Transform t, float y) {
        var p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    public static void setZ(this Transform t, float z) {
        var p = t.localPosition;
        p.z = z;
        t.localPosition = p;
    }

    public static void setXY(this Transform t, float x, float y) {
        var p = t.localPosition;
        p.x = x;
        p.y = y;
        t.localPosition = p;
    }

    public static void setGlobalXY(this Transform t, float x, float y) {
        var p = t.position;
        p.x = x;
        p.y = y;
        t.position = p;
    }

    public static void setGlobalZ(this Transform t, float z) {
        var p = t.position;
        p.z = z;
        t.position = p;
    }

    /// <summary>
    /// Random.Range(range.x, range.y).
    /// </summary>
    public static float randomRange(this Vector2 range) { return Random.Range(range.x, range.y); }
    public static int randomIndex<T>(this IList<T> list) { return Random.Range(0, list.Count); }
    public static T randomItem<T>(this IList<T> list) { return list[list.randomIndex()]; }

    public static Vector2 toXY(this Vector3 v) { return new Vector2(v.x, v.y); }

    public static Color setA(this Color c, float alpha) {
        c.a = alpha;
        return c;
    }

    /// <summary>
    /// Plays clip looped on the object's own AudioSource (added if none); one loop per object.
    /// The same clip keeps playing unless restart. Volume follows the sound setting.
    /// </summary>
    public static void playLoopedSound2D(this Component c, AudioClip clip, bool restart = false) {
        var src = c.GetComponent<AudioSource>();
        if (src == null)
            src = c.gameObject.AddComponent<AudioSource>();
        src.volume = Core.GlobalSettings.S.soundEnabled ? 1 : 0;
        if (!restart && src.isPlaying && src.loop && src.clip == clip)
            return;
        src.Stop();
        src.clip = clip;
        src.loop = true;
        if (clip != null)
            src.Play();
    }

    public static void stopLoopedSound2D(this Component c) {
        var src = c.GetComponent<AudioSource>();
        if (src != null && src.loop)
            src.Stop();
    }
}
