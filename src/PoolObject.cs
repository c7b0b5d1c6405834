using UnityEngine;

/// <summary>
/// Marks a copy owned by a ttCore.ObjectPool (set by the pool).
/// </summary>
class PoolObject : MonoBehaviour {
    public ttCore.ObjectPool pool;
}
