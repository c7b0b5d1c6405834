using System.Collections.Generic;
using UnityEngine;

namespace ttCore {
    /// <summary>
    /// Pool of copies of one prefab. Each copy carries a PoolObject pointing here; free copies are
    /// inactive under the pool's parent.
    /// </summary>
    class ObjectPool {
        GameObject _prefab;
        Transform _parent;
        Stack<GameObject> _free = new Stack<GameObject>();

        public ObjectPool(GameObject prefab, Transform parent, int count) {
            _prefab = prefab;
            _parent = parent;
            for (int i = 0; i < count; i++)
                _free.Push(_create());
        }

        /// <summary>
        /// A free copy (made if none), active, after its IPoolObject.onBeforeLock hooks.
        /// </summary>
        public GameObject lockObj() {
            var go = _free.Count > 0 ? _free.Pop() : _create();
            go.SetActive(true);
            callHooks(go, true);
            return go;
        }

        /// <summary>
        /// Back to the free list: IPoolObject.onBeforeUnlock hooks, deactivated, under the pool's parent.
        /// </summary>
        public void unlockObj(GameObject obj) {
            callHooks(obj, false);
            obj.SetActive(false);
            obj.transform.parent = _parent;
            _free.Push(obj);
        }

        GameObject _create() {
            var go = (GameObject)Object.Instantiate(_prefab);
            go.transform.parent = _parent;
            go.AddComponent<PoolObject>().pool = this;
            go.SetActive(false);
            return go;
        }

        internal static void callHooks(GameObject go, bool isLock) {
            foreach (var h in go.GetComponentsI<IPoolObject>()) {
                if (isLock)
                    h.onBeforeLock();
                else
                    h.onBeforeUnlock();
            }
        }
    }
}
