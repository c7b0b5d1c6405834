using System.Collections.Generic;
using UnityEngine;

namespace ttCore {
    /// Pool of copies of several prefabs, one free list per prefab; copies live under root, free
    /// ones inactive.
    class MultiObjectPool {
        readonly GameObject _root;
        readonly int _initialCount;
        readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        readonly Dictionary<GameObject, GameObject> _used = new Dictionary<GameObject, GameObject>();   // copy -> prefab

        /// initialCount: free copies made when a prefab is first asked for.
        public MultiObjectPool(GameObject root, int initialCount) {
            _root = root;
            _initialCount = initialCount;
        }

        /// Makes free copies until prefab has at least count of them.
        public void reserve(GameObject prefab, int count) {
            var free = _freeList(prefab);
            while (free.Count < count) free.Push(_create(prefab));
        }

        /// A free copy of prefab (made if none), active, after its IPoolObject.onBeforeLock hooks.
        public GameObject lockObj(GameObject prefab) {
            if (!_free.ContainsKey(prefab)) reserve(prefab, _initialCount);
            var free = _free[prefab];
            var go = free.Count > 0 ? free.Pop() : _create(prefab);
            _used[go] = prefab;
            go.SetActive(true);
            ObjectPool.callHooks(go, true);
            return go;
        }

        /// IPoolObject.onBeforeUnlock hooks, then inactive under root in its prefab's free list.
        public void unlockObj(GameObject obj) {
            var prefab = _used[obj];
            _used.Remove(obj);
            ObjectPool.callHooks(obj, false);
            obj.SetActive(false);
            obj.transform.parent = _root.transform;
            _freeList(prefab).Push(obj);
        }

        /// Copies of prefab in use.
        public int getObjectCount(GameObject prefab) {
            int n = 0;
            foreach (var p in _used.Values) if (p == prefab) n++;
            return n;
        }

        Stack<GameObject> _freeList(GameObject prefab) {
            Stack<GameObject> s;
            if (!_free.TryGetValue(prefab, out s)) _free[prefab] = s = new Stack<GameObject>();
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
