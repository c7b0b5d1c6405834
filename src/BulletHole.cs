/*
 * Pooled bullet-hole object whose only behavior is toggling its MeshRenderer: onBeforeLock shows
 * it and onBeforeUnlock hides it.
 */
using UnityEngine;
using ttCore;

class BulletHole : MonoBehaviour, IPoolObject
{
	protected MeshRenderer			_renderer;


    // override base
    public virtual void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
	}

    public virtual void onBeforeLock()
    {
		if( _renderer != null )
			_renderer.enabled = true;
    }

    public virtual void onBeforeUnlock()
    {
		if( _renderer != null )
			_renderer.enabled = false;
    }
}
