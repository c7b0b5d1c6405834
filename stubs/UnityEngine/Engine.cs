// Stand-in for the Unity engine (UnityEngine 4.x API): the player loop that Unity runs (EngineHost,
// driven by the host program and the tests), plus Time, Input and Screen that it feeds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineHost
    {
        internal static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static Action<string> sceneBuilder;   // builds the named scene (the host's stand-in scenes)
        internal static bool quitRequested;

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static string _pendingLevel;
        static AsyncOperation _pendingOp;
        static int _scene, _sceneCount; // 0 = the start scene, whose objects survive loads

        const int AWAKE = 0, START = 1, UPDATE = 2, LATE_UPDATE = 3, ON_DESTROY = 4;
        /// <summary>
        /// Only these five messages are ever sent. Unity also sends OnEnable, OnDisable,
        /// FixedUpdate and other messages, and scripts never receive those here.
        /// </summary>
        static readonly string[] _messageNames = { "Awake", "Start", "Update", "LateUpdate", "OnDestroy" };
        static readonly Dictionary<Type, MethodInfo[]> _messages = new Dictionary<Type, MethodInfo[]>();

        // One frame of the Unity player loop.
        internal static void step(float dt)
        {
            Time.deltaTime = dt;
            if (_pendingOp != null) runLoad();
            var snapshot = _behaviours.ToArray();
            foreach (var b in snapshot)
                if (!b._started && runnable(b)) { b._started = true; send(b, START); }
            foreach (var b in snapshot) if (b._started && runnable(b)) send(b, UPDATE);
            foreach (var b in snapshot) if (b._started && runnable(b)) send(b, LATE_UPDATE);
            flushDestroys();
            Input.endFrame();
        }

        internal static void setPointer(Vector3 screenPos, bool pressed) => Input.setPointer(screenPos, pressed);
        internal static void pressKey(KeyCode key) => Input.pressKey(key);
        internal static IEnumerable<GameObject> liveObjects() => _objects.FindAll(g => !g._destroyed);

        internal static void reset()
        {
            foreach (var g in _objects.ToArray()) if (!g._destroyed && g.transform._parent == null) destroyNow(g);
            flushDestroys();
            _objects.Clear();
            _behaviours.Clear();
            _pendingOp = null;
            _scene = _sceneCount = 0;
            quitRequested = false;
            Time.deltaTime = 0;
            AudioListener.pause = false;
            Input.reset();
            Resources.clearCache();
            PlayerPrefs.forget();
        }

        static bool runnable(MonoBehaviour b)
        {
            if (b._destroyed || b._doomed || !b._awoken || !b.enabled || !b._go.live) return false;
            for (var t = b._go.transform; t != null; t = t._parent) if (t._go._doomed) return false;
            return true;
        }

        // ---------------------------------------------------------------- messages
        internal static MethodInfo findMethod(Type t, string name, object arg, bool withArg = true)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) return m;
                    if (withArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                        return m;
                }
            return null;
        }

        internal static void invoke(MethodInfo m, object target, object[] args) =>
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        // Unity logs an exception thrown by a script message and carries on with the frame.
        static void send(Component c, int message)
        {
            if (!(c is MonoBehaviour)) return;
            var t = c.GetType();
            if (!_messages.TryGetValue(t, out var ms))
            {
                ms = new MethodInfo[_messageNames.Length];
                for (int i = 0; i < ms.Length; i++) ms[i] = findMethod(t, _messageNames[i], null, false);
                _messages[t] = ms;
            }
            if (ms[message] == null) return;
            try { invoke(ms[message], c, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- world membership, Awake
        internal static void enter(GameObject g)
        {
            g._inWorld = true;
            g._scene = _scene;
            _objects.Add(g);
        }

        internal static void enterComponent(Component c)
        {
            if (c is MonoBehaviour b) _behaviours.Add(b);
            if (c._go.activeInHierarchy && !c._awoken) { c._awoken = true; send(c, AWAKE); }
        }

        // A finished copy (Instantiate) joins the world: every node, then Awake where active.
        internal static void enterTree(GameObject root)
        {
            enter(root);
            foreach (var c in root._components) if (c is MonoBehaviour b) _behaviours.Add(b);
            foreach (var ch in root.transform._children) enterTree(ch._go);
        }

        internal static void awakeTree(GameObject g)
        {
            if (!g._inWorld || g._destroyed || !g.activeInHierarchy) return;
            foreach (var c in g._components.ToArray())
                if (!c._awoken && !c._destroyed && g.activeInHierarchy) { c._awoken = true; send(c, AWAKE); }
            foreach (var ch in g.transform._children.ToArray()) awakeTree(ch._go);
        }

        // ---------------------------------------------------------------- Destroy
        internal static void destroy(Object o)
        {
            if (!Object.alive(o) || o._doomed) return;
            o._doomed = true;
            _destroyQueue.Add(o);
        }

        static void flushDestroys()
        {
            while (_destroyQueue.Count > 0)
            {
                var batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var o in batch) destroyNow(o);
            }
            _objects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        // OnDestroy runs on the whole subtree (parents first) while it is still intact; then
        // every object and component of it is marked destroyed (== null from then on).
        static void destroyNow(Object o)
        {
            if (o._destroyed) return;
            if (o is GameObject g)
            {
                var tree = new List<GameObject>();
                gather(g, tree);
                foreach (var x in tree)
                    foreach (var c in x._components.ToArray()) if (c._awoken && !c._destroyed) send(c, ON_DESTROY);
                g.transform._parent?._children.Remove(g.transform);
                g.transform._parent = null;
                foreach (var x in tree)
                {
                    x._destroyed = true;
                    foreach (var c in x._components) c._destroyed = true;
                }
            }
            else
            {
                var c = (Component)o;
                if (c._awoken) send(c, ON_DESTROY);
                c._destroyed = true;
                c._go._components.Remove(c);
            }
        }

        static void gather(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var ch in g.transform._children) gather(ch._go, into);
        }

        // ---------------------------------------------------------------- scene loads
        internal static AsyncOperation loadLevel(string name)
        {
            _pendingLevel = name;
            return _pendingOp ??= new AsyncOperation();
        }

        // The previous loaded scene's root objects go; start-scene objects (and whatever was
        // parented under them) stay; then the host builds the new scene.
        static void runLoad()
        {
            var op = _pendingOp;
            _pendingOp = null;
            foreach (var g in _objects.ToArray())
                if (g._scene != 0 && g.transform._parent == null && !g._destroyed) destroyNow(g);
            _objects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
            _scene = ++_sceneCount;
            sceneBuilder?.Invoke(_pendingLevel);
            op.isDone = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The value is the dt the host passes to step, not a measured frame time. It stays 0 until
        /// the first step and after reset.
        /// </summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1024 by 768, unlike Unity, which reports the actual screen or
        /// window size.
        /// </summary>
        public static int width => 1024;
        public static int height => 768;
    }

    // Only the primary button (0) exists: the host feeds one pointer (mouse or finger).
    public static class Input
    {
        static bool _button, _down, _up;
        static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && _down;
        public static bool GetMouseButton(int button) => button == 0 && _button;
        public static bool GetMouseButtonUp(int button) => button == 0 && _up;
        /// <summary>
        /// A key counts as released only in the frame the host calls pressKey. There is no held or
        /// pressed-down state, unlike Unity, which tracks real key transitions.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        internal static void setPointer(Vector3 p, bool pressed)
        {
            mousePosition = p;
            if (pressed && !_button) _down = true;
            if (!pressed && _button) _up = true;
            _button = pressed;
        }
        internal static void pressKey(KeyCode key) => _keysUp.Add(key);
        internal static void endFrame()
        {
            _down = _up = false;
            _keysUp.Clear();
        }
        internal static void reset()
        {
            endFrame();
            _button = false;
            mousePosition = Vector3.zero;
        }
    }
}
