/*
 * Dust particle that, once spawned, waits hidden for a random delay, fades its sprite alpha in,
 * drifts and spins in a random direction, and fades out after doHide. A State field drives each
 * step in _onUpdate. OnFadeFinished reports each finished fade: true for a fade-in, false for a
 * fade-out or for a hide during the delay. Both pool hooks stop the animation and mark the
 * particle finished.
 */
using UnityEngine;
using System;
using ttCore;

class DustFx : BaseParticles {

    tk2dSpriteAnimator mAnimator = null;
    tk2dBaseSprite mSprite = null;

    public float rotateSpeed = 10.0f;
    public float rotateSpeedDelta = 5.0f;
    public float delayTimeMin = 1.0f;
    public float delayTimeMax = 4.0f;
    public float fadeTimeMin = 1.0f;
    public float fadeTimeMax = 2.0f;
    public float scaleMin = 0.5f;
    public float scaleMax = 1.5f;
    public float moveSpeed = 10.0f;

    public Action<DustFx, bool> OnFadeFinished = null;

    EnvelopeF _fadeK = new EnvelopeF();

    /// <summary>
    /// Starts as finished, so nothing moves or fades until _onSpawn sets the delay state.
    /// </summary>
    State _state = State.finished;

    enum State {
        delay,
        fadeIn,
        normal,
        fadeOut,
        finished
    }

    float _delayTimer = -1.0f;

    Vector2 _moveDir = Vector2.zero;
    float _rotateDir = 0.0f;


    public override void Awake()
    {
        base.Awake();

        mAnimator = GetComponent<tk2dSpriteAnimator>();
        mSprite = GetComponent<tk2dBaseSprite>();
    }

    protected override void _onSpawn()
    {
        mAnimator.Play();

        _moveDir = UnityEngine.Random.insideUnitCircle.normalized;
        // Integer Range(0, 2) yields 0 or 1, giving an even chance of either spin direction; the
        // sign flips the rotation axis in _onUpdate.
        _rotateDir = UnityEngine.Random.Range(0, 2) > 0 ? 1 : -1;

        transform.localRotation = Quaternion.AngleAxis( UnityEngine.Random.Range(0, 360), Vector3.forward);

        float scale = UnityEngine.Random.Range(scaleMin, scaleMax);
        mSprite.scale = new Vector3(scale, scale, scale);
        this.setVisible(false);
       
        _state = State.delay;
        _delayTimer = UnityEngine.Random.Range(delayTimeMin, delayTimeMax);
    }

    protected override void _onUpdate(float dt)
    {
        if (_state == State.finished) return;

        // The particle neither moves nor spins while it is still waiting to appear.
        if (_state != State.delay)
        {
            transform.localRotation *= Quaternion.AngleAxis(rotateSpeed * dt, _rotateDir * Vector3.forward);
            transform.localPosition += new Vector3(_moveDir.x * moveSpeed * dt, _moveDir.y * moveSpeed * dt, 0);
        }

        switch ( _state )
        {
            case State.delay:
                _delayTimer -= dt;
                if ( _delayTimer <= 0.0f)
                {
                    _delayTimer = -1.0f;
                    // _fadeK is set to 0 and then given 1.0 with a random time between fadeTimeMin
                    // and fadeTimeMax. Alpha also starts at 0, so the sprite turns visible fully
                    // transparent.
                    _fadeK.Set(0);
                    _fadeK.SetWithTime(1.0f, UnityEngine.Random.Range(fadeTimeMin, fadeTimeMax));
                    mSprite.color = new Color(1, 1, 1, 0);
                    this.setVisible(true);
                    _state = State.fadeIn;
                } 
                break;

            case State.fadeIn:
                _fadeK.TimePass( dt );
                mSprite.color = new Color(1, 1, 1, _fadeK.Get());
                
                // normal has no switch case, so the sprite keeps its alpha and only drifts and
                // spins until doHide.
                if (_fadeK.JustFinished())
                {
                    _state = State.normal;

                    if (OnFadeFinished != null)
                        OnFadeFinished(this, true);
                }
                break;

            case State.fadeOut:
                _fadeK.TimePass( dt );
                mSprite.color = new Color(1, 1, 1, _fadeK.Get());
                
                if (_fadeK.JustFinished())
                {
                    this.setVisible(false);
                    _state = State.finished;

                    if (OnFadeFinished != null)
                        OnFadeFinished(this, false);
                }
                break;
        }
    }


    public void doHide()
    {
        // Unlike the delay branch, this does not reset the envelope first, so the fade-out begins
        // from whatever value _fadeK holds.
        if (_state == State.normal || _state == State.fadeIn)
        {
            _fadeK.SetWithTime(0.0f, UnityEngine.Random.Range(fadeTimeMin, fadeTimeMax));
            _state = State.fadeOut;
        }
        else if ( _state == State.delay )
        {
            // The particle is still hidden, so it finishes at once and reports a fade-out without
            // fading; in fadeOut or finished, doHide does nothing.
            _state = State.finished;

            if (OnFadeFinished != null)
                OnFadeFinished(this, false);
        }
    }

    public override void onBeforeLock()
    {
        base.onBeforeLock();

        // Both pool hooks stop the animation and force the finished state, so a recycled particle
        // stays idle until its next spawn.
        mAnimator.Stop();
        this.setVisible(false);
        _state = State.finished;
    }

    public override void onBeforeUnlock()
    {
        base.onBeforeUnlock();

        mAnimator.Stop();
        this.setVisible(false);
        _state = State.finished;
    }

}
