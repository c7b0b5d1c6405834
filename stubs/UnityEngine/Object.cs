// Stand-in for the Unity engine (UnityEngine 4.x API): the object model (Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform). The life cycle that drives it lives in Engine.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661 // == follows Unity (a destroyed object equals null); Equals stays by reference
    public class Object
    {
        internal bool _destroyed, _doomed; // destroyed / Destroy() called, done at the end of the frame

        public virtual string name { get; set; }

        public static void Destroy(Object obj) => EngineHost.destroy(obj);
        /// <summary>
        /// Only a GameObject can be copied here, because other objects fail the cast in Cloner. The
        /// copy also keeps the original's name, unlike Unity, which also copies a component and
        /// adds "(Clone)" to the name.
        /// </summary>
        public static Object Instantiate(Object original) => Cloner.instantiate(original);

        internal static bool alive(Object o) => !(o is null) && !o._destroyed;
        public static implicit operator bool(Object exists) => alive(exists);
        public static bool operator ==(Object a, Object b)
        {
            bool la = alive(a), lb = alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
    }
#pragma warning restore 660, 661

    public class Component : Object
    {
        internal GameObject _go;
        internal bool _awoken, _started;

        /// <summary>
        /// Reading gives the GameObject's name, but assigning goes to Object's own property and
        /// leaves the GameObject's name unchanged. In Unity, setting a component's name renames its
        /// GameObject.
        /// </summary>
        public override string name => _go.name;
        public GameObject gameObject => _go;
        public Transform transform => _go.transform;
        public AudioSource audio => _go.GetComponent<AudioSource>();
        public Collider collider => _go.GetComponent<Collider>();

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _active = true, _inWorld; // _inWorld false: a Resources template or a copy being built
        internal int _scene;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            _transform = new Transform { _go = this };
            _components.Add(_transform);
            if (inWorld) EngineHost.enter(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Only engine code can set the tag, for example Instantiate copying it. In Unity, scripts
        /// assign tags, and an undefined tag throws.
        /// </summary>
        public string tag { get; internal set; } = "Untagged";
        public bool activeSelf => _active;
        internal bool activeInHierarchy => _active && (_transform._parent == null || _transform._parent._go.activeInHierarchy);
        internal bool live => _inWorld && !_destroyed && activeInHierarchy; // part of the running world
        public Collider collider => GetComponent<Collider>();

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            // Deactivating sends nothing, and activating only awakes components that have never
            // awoken. Unity also sends OnEnable and OnDisable here.
            if (value) EngineHost.awakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._go = this;
            _components.Add(c);
            if (_inWorld) EngineHost.enterComponent(c);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in _components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in _components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public Component GetComponentInChildren(Type type) => activeInHierarchy ? findInChildren(type) : null;
        internal T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        Component findInChildren(Type type)
        {
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in _transform._children)
                if (ch._go._active && (c = ch._go.findInChildren(type)) != null) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            if (includeInactive || activeInHierarchy) collect(l, includeInactive);
            return l.ToArray();
        }
        void collect<T>(List<T> into, bool includeInactive)
        {
            foreach (var c in _components) if (c is T t) into.Add(t);
            foreach (var ch in _transform._children)
                if (includeInactive || ch._go._active) ch._go.collect(into, includeInactive);
        }

        // Unity's SendMessage: every MonoBehaviour of this object with a method of that name (any
        // access, parameterless or taking the value) gets the call.
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in _components.ToArray())
            {
                if (!(c is MonoBehaviour) || c._destroyed) continue;
                var m = EngineHost.findMethod(c.GetType(), methodName, value);
                // An object with no matching method is silently skipped. In Unity, this overload
                // requires a receiver and logs an error when none exists.
                if (m != null) EngineHost.invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (var g in EngineHost._objects) if (g.tag == tag && g.live) return g;
            return null;
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _pos, _scale = Vector3.one;
        Quaternion _rot = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => _pos; set => _pos = value; }
        public Quaternion localRotation { get => _rot; set => _rot = value; }
        public Vector3 localScale { get => _scale; set => _scale = value; }
        public Vector3 position
        {
            get => _parent == null ? _pos : _parent.TransformPoint(_pos);
            set => _pos = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _rot : _parent.rotation * _rot;
            set => _rot = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        // Product of the local scales up the chain (exact for the 2D rotations about Z used here
        // when scales are uniform in x/y, as Unity's own lossyScale is an approximation too).
        public Vector3 lossyScale => _parent == null ? _scale : Vector3.Scale(_parent.lossyScale, _scale);

        Vector3 TransformPoint(Vector3 p)
        {
            var v = _pos + Quaternion.rotate(_rot, Vector3.Scale(_scale, p));
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        Vector3 InverseTransformPoint(Vector3 p)
        {
            if (_parent != null) p = _parent.InverseTransformPoint(p);
            return divide(Quaternion.rotate(Quaternion.Inverse(_rot), p - _pos), _scale);
        }
        static Vector3 divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Setting the parent keeps the world position, rotation and scale (Unity 4 behaviour).
        public Transform parent
        {
            get => _parent;
            set
            {
                if (ReferenceEquals(value, _parent)) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                _parent?._children.Remove(this);
                _parent = null;
                if (value != null) attach(value);
                position = wp;
                rotation = wr;
                _scale = divide(ws, value == null ? Vector3.one : value.lossyScale);
                EngineHost.awakeTree(_go);
            }
        }
        internal void attach(Transform p) { _parent = p; p._children.Add(this); }

        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        // Legacy name of Transform.Find: a direct child by name (or a "a/b" path).
        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in t._children) if (c.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }
    }
}
