/*
 * Fades a tk2d sprite in, holds it, then fades it out, using a four-step state cycle and one
 * envelope that Update advances with game time. play resets alpha to 0, gives the envelope 0 and
 * then 1 over fadeTime, and enters the show state. Each time the envelope reports it has finished,
 * Update steps to the next state and gives the envelope its next target and duration. With
 * fadeInOnly the cycle ends after the fade-in, and the sprite stays shown at full alpha.
 */
using UnityEngine;
using Core;

class PlayOnceFade : MonoBehaviour 
{
    private enum State 
    { 
        invisible, 
        show, 
        visible, 
        hide, 

        __COUNT,
    };
    
    private tk2dSprite _sprite;
    
    [SerializeField]
    public float fadeTime = 1.0f;
    [SerializeField]
    public float visibleTime = 2.0f;

    [SerializeField]
    public bool playOnce = false;
    private bool _isPlayed = false;
    
    [SerializeField]
    public bool fadeInOnly = false;
    [SerializeField]
    public bool autostart = false;

    private ttCore.EnvelopeF _alphaK = new ttCore.EnvelopeF();
    private State _state = State.invisible;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        _sprite = GetComponent<tk2dSprite>();

        _sprite.setVisible(false);
        _state = State.invisible;

        if (autostart)
            play();
    }
       
    public bool IsPlaying
    { 
        get { return _state != State.invisible; }
    }
    public bool WasPlayed
    {
        get { return _isPlayed; }
    }

    public void play(bool restart = false)
    { 
        if (_isPlayed && playOnce)
            return;

        if (IsPlaying && !restart)
            return;

        _isPlayed = true;

        _sprite.setVisible( true );
        _sprite.color = _sprite.color.setA(0.0f);
        _state = State.show;
        _alphaK.SetWithTime(0.0f, 0.0f);
        _alphaK.SetWithTime(1.0f, fadeTime);
    }

    private void Update()
    {
        if (!IsPlaying)
            return;

        float dt = ttCore.GameTime.deltaTime;

        _alphaK.TimePass(dt);

        // During the visible hold the envelope only times visibleTime, so alpha is not written.
        if( _state != State.visible )
            _sprite.color = _sprite.color.setA( _alphaK.Get() );

        if (_alphaK.JustFinished())
        {
            // Wraps modulo __COUNT: after hide, (3 + 1) % 4 is 0, which is invisible and ends the
            // cycle.
            _state = (State)(((int)_state + 1) % (int)State.__COUNT);

            if (_state == State.visible && fadeInOnly)
            {
                // Reports not playing while the sprite stays visible at alpha 1.
                _state = State.invisible;
                _sprite.color = _sprite.color.setA(1.0f);
                return;
            }

            if (_state == State.visible)
                _alphaK.SetWithTime(1.0f, visibleTime);
            else if (_state == State.hide)
                _alphaK.SetWithTime(0.0f, fadeTime);
            else
                _sprite.setVisible(false);
        }
    }
}
