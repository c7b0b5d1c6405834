/*
 * Keeps a stack of UI windows, each loaded from a prefab under Resources on first use and cached
 * by its enum value. Pushing shows a window and puts it on top. Popping removes it from the stack
 * at once, but its object is destroyed only when the window invokes the callback passed to its
 * onHide. The opened and closed events let outside code react to each change. A window name may
 * appear on the stack at most once.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace Core
{
    class WindowManager
    {
        public WindowManager()
        {
            // One slot per enum value; NONE is -1 and is not a valid index.
            _windows = new WindowData[(int)Window.__COUNT];
        }

        public enum Window
        {
            SystemDialog,
            ProgressDialog,
            MainMenu,
            SelectLevel,
            Highscores,
            Loading,
            Game,
            Pause,
            EndGame,
            UnlockWeapon,
            Credits,
            Story,
            /// <summary>
            /// Marks the slot count and is not a real window.
            /// </summary>
            __COUNT,
            NONE = -1,
        }

        public class WindowData
        {
            public Window name;
            public GameObject root;
            public IWindow window;
        }

        public System.Action<WindowData> onWindowOpened = null;
        public System.Action<WindowData> onWindowClosed = null;

        WindowData[] _windows;
        List<WindowData> _stack = new List<WindowData>(8);

        public Window TopWindowId
        {
            get
            {
                return _stack.Count > 0 ? _stack[_stack.Count - 1].name : Window.NONE;
            }
        }

        public IWindow GetTopWindow()
        {
            return _stack.Count > 0 ? _stack[_stack.Count - 1].window : null;
        }

        public T GetTopWindowAs<T>() where T : class
        {
            return _stack.Count > 0 ? _stack[_stack.Count - 1].window as T : null;
        }

        public bool HasWindows
        {
            get { return _stack.Count > 0; }
        }

        public T pushWindowAs<T>(Window name, params object[] args) where T : IWindow
        {
            return (T)pushWindow(name, args);
        }

        public IWindow pushWindow(Window name, params object[] args)
        {
            // Pushing a window that is already on the stack throws instead of stacking a
            // duplicate.
            if (_stack.Any((w) => w.name == name))
                throw new Exception("Window " + name + " already in stack!");

            WindowData data = _windows[(int)name];
            if (data == null)
                data = _create(name);

            // onShow runs before the window is added, so during onShow the previous window is
            // still reported as the top.
            data.window.onShow(args);
            _stack.Add(data);

            if (this.onWindowOpened != null)
                this.onWindowOpened(data);

            return data.window;
        }

        /// <summary>
        /// When an instance is given, it must be the top window or an exception is thrown; null
        /// pops whatever is on top.
        /// </summary>
        public void popWindow(IWindow instance = null, System.Action executeOnHide = null)
        {
            if (_stack.Count == 0)
                throw new Exception("Window stack is empty while popping '" + (instance != null ? instance.GetType().Name : "null") + "'");

            WindowData data = _stack[_stack.Count - 1];

            if (instance != null && data.window != instance)
                throw new Exception("Window stack top is '" + data.name + "' while popping '" + instance.GetType().Name + "'");

            _stack.RemoveAt(_stack.Count - 1);

            // Cleanup runs only when the window invokes this callback; until then the root object
            // and its cache slot remain.
            Action a = () =>
            {
                if (this.onWindowClosed != null)
                    this.onWindowClosed(data);

                UnityEngine.Object.Destroy(data.root);
                _windows[(int)data.name] = null;
            };

            if (executeOnHide != null)
                a += executeOnHide;

            data.window.onHide(a);
        }

        public void popWindow(Window name)
        {
            if (_stack.Count == 0)
                throw new Exception("Window stack is empty while popping '" + name + "'");

            WindowData data = _stack[_stack.Count - 1];

            if (data.name != name)
                throw new Exception("Window stack top is '" + data.name + "' while popping '" + name + "'");

            popWindow(data.window);
        }

        public void popAllWindows()
        {
            while (_stack.Count > 0)
            {
                WindowData data = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);

                // Windows are hidden one at a time. The loop body returns after the first hide,
                // and its callback pops the next window, so each hide waits for the previous one
                // to finish. If a window never invokes the callback, the remaining windows stay on
                // the stack.
                data.window.onHide(() =>
                {
                    if (this.onWindowClosed != null)
                        this.onWindowClosed(data);
                    
                    UnityEngine.Object.Destroy(data.root);
                    _windows[(int)data.name] = null;
                    popAllWindows();
                });
                return;
            }
        }

        private WindowData _create(Window name)
        {
            // For example, Window.MainMenu loads "ui/Window_MainMenu".
            GameObject window = Resources.Load("ui/Window_" + name) as GameObject;

            if (window == null)
                throw new Exception("Cannot load window: " + name);

            GameObject root = UnityEngine.Object.Instantiate(window) as GameObject;

            GameObject uiRoot = GameObject.FindGameObjectWithTag("UiRoot");
            // Without a UiRoot-tagged object, the window stays at the scene root.
            if (uiRoot != null)
                uiRoot.addChildResetPRS(root);

            IWindow w = root.GetComponentInChildren(typeof(IWindow)) as IWindow;
            WindowData data = new WindowData() { name = name, root = root, window = w };
            _windows[(int)name] = data;

            // The window receives the manager before onCreate runs.
            data.window.setManager(this);
            data.window.onCreate();

            return data;
        }
    }
}
