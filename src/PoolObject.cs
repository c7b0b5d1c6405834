using UnityEngine;

/// Marks a copy owned by a ttCore.ObjectPool (set by the pool).
class PoolObject : MonoBehaviour {
    public ttCore.ObjectPool pool;
}
