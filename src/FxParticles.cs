using UnityEngine;

/// <summary>
/// Pooled one-shot effect (SfxManager): plays its sprite's default clip and goes back to the pool
/// when the clip ends; with fly it is a part thrown off (Particles.PartFlight).
/// </summary>
class FxParticles : BaseParticles
{
    public bool fly = false;

    tk2dSpriteAnimator _animator;
    tk2dBaseSprite _sprite;
    Particles.PartFlight _flight;

    public override void Awake()
    {
        base.Awake();
        _animator = GetComponent<tk2dSpriteAnimator>();
        _sprite = GetComponent<tk2dBaseSprite>();
        _animator.AnimationCompleted += (a, c) => {
            if (IsSpawned && !fly)
                kill();
        };
    }

    protected override void _onSpawn()
    {
        _sprite.color = _sprite.color.setA(1);
        _animator.dontPause = updateWhilePaused;
        _animator.PlayFrom(_animator.DefaultClip, 0);
        if (fly)
            _flight.start(0);
    }

    protected override void _onUpdate(float dt)
    {
        if (!fly)
            return;
        float alpha = _flight.update(transform, dt);
        _sprite.color = _sprite.color.setA(alpha);
        if (alpha <= 0)
            kill();
    }

    public override void onBeforeUnlock()
    {
        base.onBeforeUnlock();
        _animator.Stop();
    }
}
