/*
 * Plays a tk2d sprite animation on request, optionally after a delay, optionally only once, and
 * with an optional one-shot or looped sound. Start caches the sprite and animator and hooks the
 * animator's completion and frame-event callbacks, so play cannot run before Start. A positive
 * delay parks the clip on frame 0 and lets Update count down with game time before starting. On
 * completion the sprite takes its final visibility, a looped sound stops and OnAnimFinished is
 * raised.
 */
using UnityEngine;
using System;
using Core;

class PlayOnce : MonoBehaviour
{
    private tk2dSprite _sprite;
    private tk2dSpriteAnimator _animator;

    [SerializeField]
    public bool initialVisible = false;
    [SerializeField]
    public bool finalVisible = false;
    [SerializeField]
    public bool playOnce = false;
    private bool _isPlayed = false;

    public Action OnAnimFinished;
    public Action<string> OnAnimEvent;

    void Start()
    {
        if (!Application.isPlaying)
            return;

        _sprite = GetComponent<tk2dSprite>();
        _animator = GetComponent<tk2dSpriteAnimator>();

        _sprite.setVisible( initialVisible );

        _animator.AnimationCompleted += (tk2dSpriteAnimator a, tk2dSpriteAnimationClip c) =>
        {
            _sprite.setVisible(finalVisible);

            if (soundLooped)
                this.stopLoopedSound2D();

            if (OnAnimFinished != null)
                OnAnimFinished();
        };
        _animator.AnimationEventTriggered += (a, c, frame) =>
        {
            if (OnAnimEvent != null)
            {
                // Passes the event string stored on the frame that fired.
                string eventId = c.frames[frame].eventInfo;
                OnAnimEvent(eventId);
            }
        }
        ;
    }

    public bool IsPlaying
    {
        // Also true while a delayed start is pending, so a second play without restart is ignored
        // during the wait.
        get { return _animator.Playing || _playDelay >= 0; }
    }
    public bool WasPlayed
    {
        get { return _isPlayed; }
    }

    public AudioClip sAction;
    public bool soundLooped;
    
    private float _playDelay = -1.0f;

    public void play( bool restart = false, float delay = -1 )
    { 
        if (_isPlayed && playOnce)
            return;

        if (IsPlaying && !restart)
            return;

        // Set before the delay branch, so with playOnce a later call is rejected even if the
        // delayed start has not fired yet.
        _isPlayed = true;

        _playDelay = delay;
        if( _playDelay > 0f )
        {
            _animator.GotoAndStop( _animator.DefaultClip, 0 );
            return;
        }
     
        // A delay of zero or less starts at once: play(false, 0) stores 0, fails the > 0 test and
        // is reset here to the -1 idle marker.
        _playDelay = -1f;
        _play();
    }
    private void _play()
    { 
        _sprite.setVisible( true );
        _animator.PlayFrom( 0 );
        
        if (soundLooped)
        {
            if (sAction != null)
                this.playLoopedSound2D(sAction, true);
        }
        else
        {
            if (sAction != null)
               GameManager.S.prefabs.playOneShot( sAction, false );
        }
    }

    private void Update()
    {
        if (_playDelay > 0f)
        {
            _playDelay -= ttCore.GameTime.deltaTime;
            if (_playDelay <= 0f)
            {
                _playDelay = -1f;
                _play();
            }
        }
    }
}
