using UnityEngine;
using ttCore;

/// <summary>
/// Pooled one-shot effect (SfxManager): plays its sprite's default clip and goes back to the pool
/// when the clip ends or after lifeTime; with fly it is a part thrown off (Particles.PartFlight).
/// </summary>
class FxParticles : BaseParticles
{
    public bool fly = false;
    /// <summary>
    /// Seconds to live when above 0; else until the clip ends (at once without an animator).
    /// </summary>
    public float lifeTime = -1;

    /// <summary>
    /// Speed of the effect's own time, set at each spawn.
    /// </summary>
    [System.NonSerialized]
    public float timeScale = 1;

    tk2dSpriteAnimator _animator;
    tk2dBaseSprite _sprite;
    Particles.PartFlight _flight;
    float _time;

    public override void Awake()
    {
        base.Awake();
        _animator = GetComponent<tk2dSpriteAnimator>();
        _sprite = GetComponent<tk2dBaseSprite>();
        if (_animator != null)
            _animator.AnimationCompleted += (a, c) => {
                if (IsSpawned && !fly && lifeTime <= 0)
                    kill();
            };
    }

    protected override void _onSpawn()
    {
        _time = 0;
        if (_sprite != null)
            _sprite.color = _sprite.color.setA(1);
        if (_animator != null)
        {
            _animator.dontPause = updateWhilePaused;
            _animator.PlayFrom(_animator.DefaultClip, 0);
        }
        if (fly)
            _flight.start(0);
    }

    protected override void _onUpdate(float dt)
    {
        dt *= timeScale;
        _time += dt;
        if (fly)
        {
            float alpha = _flight.update(transform, dt);
            if (_sprite != null)
                _sprite.color = _sprite.color.setA(alpha);
            if (alpha <= 0)
                kill();
        }
        else if (lifeTime > 0 ? _time >= lifeTime : _animator == null)
            kill();
    }

    public override void onBeforeUnlock()
    {
        base.onBeforeUnlock();
        if (_animator != null)
            _animator.Stop();
    }
}
