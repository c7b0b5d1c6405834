using System.Collections.Generic;
using UnityEngine;

namespace ttCore {
    /// <summary>
    /// Pool of copies of several prefabs, one free list per prefab; copies live under root, free
    /// ones inactive.
    /// </summary>
    class MultiObjectPool {
        GameObject _root;
        int _initialCount;
        Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>
        /// copy -> prefab.
        /// </summary>
        Dictionary<GameObject, GameObject> _used = new Dictionary<GameObject, GameObject>();

        /// <summary>
        /// initialCount: free copies made when a prefab is first asked for.
        /// </summary>
        public MultiObjectPool(GameObject root, int initialCount) {
            _root = root;
            _initialCount = initialCount;
        }

        /// <summary>
        /// Makes free copies until prefab has at least count of them.
        /// </summary>
        public void reserve(GameObject prefab, int count) {
            var free = _freeList(prefab);
            while (free.Count < count)
                free.Push(_create(prefab));
        }

        /// <summary>
        /// A free copy of prefab (made if none), active, after its IPoolObject.onBeforeLock hooks.
        /// </summary>
        public GameObject lockObj(GameObject prefab) {
            if (!_free.ContainsKey(prefab))
                reserve(prefab, _initialCount);
            var free = _free[prefab];
            var go = free.Count > 0 ? free.Pop() : _create(prefab);
            _used[go] = prefab;
            go.SetActive(true);
            ObjectPool.callHooks(go, true);
            return go;
        }

        /// <summary>
        /// IPoolObject.onBeforeUnlock hooks, then inactive under root in its prefab's free list.
        /// </summary>
        public void unlockObj(GameObject obj) {
            var prefab = _used[obj];
            _used.Remove(obj);
            ObjectPool.callHooks(obj, false);
            obj.SetActive(false);
            obj.transform.parent = _root.transform;
            _freeList(prefab).Push(obj);
        }

        /// <summary>
        /// Copies of prefab in use.
        /// </summary>
        public int getObjectCount(GameObject prefab) {
            int n = 0;
            foreach (var p in _used.Values)
                if (p == prefab)
                    n++;
            return n;
        }

        Stack<GameObject> _freeList(GameObject prefab) {
            Stack<GameObject> s;
            if (!_free.TryGetValue(prefab, out s))
                _free[prefab] = s = new Stack<GameObject>();
            return s;
        }

        GameObject _create(GameObject prefab) {
            var go = (GameObject)Object.Instantiate(prefab);
            go.transform.parent = _root.transform;
            go.SetActive(false);
            return go;
        }
    }
}
