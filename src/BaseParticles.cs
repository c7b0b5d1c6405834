/*
 * Base for effects that may be pooled or stand alone. spawnInstant records the pool from a
 * PoolObject component, shows the renderer, marks the effect as spawned and calls the subclass
 * _onSpawn. From then on, Update passes a frame time to _onUpdate until onBeforeLock or kill
 * clears the spawned flag. kill hands the object back to that pool, or destroys it when no pool
 * was found.
 */
using UnityEngine;
using ttCore;

// paricle which need spawn, update, and automaticly die when time come
abstract class BaseParticles : MonoBehaviour, IPoolObject {
   
    ObjectPool _parentPool = null;

    protected MeshRenderer _renderer = null;

    bool _isInstant = false;
    bool _isSpawned = false;
    bool _updateWhilePaused = false;


    public virtual void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
    }

    /// <summary>
    /// The pool is read again on every spawn, so kill uses the pool recorded at the latest spawn.
    /// </summary>
    public void spawnInstant( bool updateWhilePaused )
    {
        PoolObject po = GetComponent<PoolObject>();
        _parentPool = po != null ? po.pool : null;

        _isInstant = true;
        _isSpawned = true;
        _updateWhilePaused = updateWhilePaused;
        if (_renderer != null) _renderer.enabled = true;
        _onSpawn();
    }

    void Update()
    {
        if (!_isSpawned) return;

        // With updateWhilePaused set, the effect runs on the engine's Time.deltaTime instead of
        // GameTime.deltaTime.
        float dt = _updateWhilePaused ? Time.deltaTime : GameTime.deltaTime;
        _onUpdate(dt);
    }

    protected abstract void _onSpawn();
    protected virtual void _onUpdate(float dt) { }

    public virtual void onBeforeLock()
    {
        _isSpawned = false;
    }

    public virtual void onBeforeUnlock()
    {
        if (_renderer != null) _renderer.enabled = false;
    }

    // checkers
    public bool IsInstant { get { return _isInstant; } }
    public bool IsSpawned { get { return _isSpawned; } }
    public bool updateWhilePaused { get { return _updateWhilePaused; } }

    public void kill()
    {
        if (_parentPool != null) {
            _parentPool.unlockObj(this.gameObject);
            _parentPool = null;
        }
        else
            Destroy(gameObject);

        _isSpawned = false;
    }
}
