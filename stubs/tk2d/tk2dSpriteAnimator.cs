// Stand-in for 2D Toolkit (tk2d): sprite animation clips and tk2dSpriteAnimator. Clips hold frames with event
// strings; the animator runs the current clip on the game clock and raises the frame events and the completion.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public float fps = 30;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];    // every prefab gives at least one
    public bool playAutomatically = true;
    public bool dontPause;              // run on the real clock, also while ttCore.GameTime is paused

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    private tk2dSpriteAnimationClip _clip;
    private bool _playing;
    private float _time;                // seconds into the current loop of the clip
    private int _frame = -1;            // frame shown
    private int _run;                   // changes at every start and stop, so a callback that replaced the run ends the old one

    public bool Playing => _playing;

    public tk2dSpriteAnimationClip DefaultClip => clips[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        foreach (tk2dSpriteAnimationClip c in clips)
            if (c.name == name)
                return c;
        return null;
    }

    void Start()
    {
        // A clip chosen before Start (by another component's Awake or Start) is kept.
        if (playAutomatically && _clip == null)
            Play(DefaultClip);
    }

    void LateUpdate()
    {
        if (!_playing)
            return;
        if (dontPause)
            advance(Time.deltaTime);
        else if (!ttCore.GameTime.gamePaused)
            advance(ttCore.GameTime.deltaTime);
    }

    public void Play() => Play(_clip ?? DefaultClip);

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = find(name);
        if (clip != null)
            Play(clip);
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (clip == null || clip != _clip || !_playing)
            PlayFrom(clip, 0);
    }

    public void PlayFrom(float clipStartTime) => PlayFrom(_clip ?? DefaultClip, clipStartTime);

    public void PlayFrom(string name, float clipStartTime)
    {
        tk2dSpriteAnimationClip clip = find(name);
        if (clip != null)
            PlayFrom(clip, clipStartTime);
    }

    public void PlayFrom(tk2dSpriteAnimationClip clip, float clipStartTime)
    {
        if (clip == null)
        {
            Debug.LogError("tk2dSpriteAnimator: no clip to play on " + name);
            return;
        }
        _clip = clip;
        _playing = true;
        _run++;
        _time = Mathf.Max(0, clipStartTime);
        _frame = Math.Max(-1, (int)(_time * clip.fps + 1e-4f) - 1);    // the start frame's event fires
        advance(0);
    }

    public void Stop()
    {
        _playing = false;
        _run++;
    }

    public void SetFrame(int currFrame) => SetFrame(currFrame, false);

    public void SetFrame(int currFrame, bool triggerEvent)
    {
        if (_clip == null)
            _clip = DefaultClip;
        int n = _clip.frames.Length;
        _frame = (currFrame % n + n) % n;
        _time = _frame / _clip.fps;
        if (triggerEvent)
            raiseEvent(_clip, _frame);
    }

    private tk2dSpriteAnimationClip find(string name)
    {
        tk2dSpriteAnimationClip clip = GetClipByName(name);
        if (clip == null)
            Debug.LogError("tk2dSpriteAnimator: unable to find clip '" + name + "' on " + this.name);
        return clip;
    }

    private void raiseEvent(tk2dSpriteAnimationClip clip, int frame)
    {
        if (!string.IsNullOrEmpty(clip.frames[frame].eventInfo) && AnimationEventTriggered != null)
            AnimationEventTriggered(this, clip, frame);
    }

    /// Moves the clip on by dt seconds: raises the events of the frames reached (each frame at most once per
    /// call), then, for a Once clip that ran out, stops and raises AnimationCompleted.
    private void advance(float dt)
    {
        tk2dSpriteAnimationClip clip = _clip;
        int run = _run;
        int n = clip.frames.Length;
        _time += dt;
        float at = _time * clip.fps + 1e-4f;    // frame position; the margin absorbs float sums of frame times
        bool done = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && at >= n;
        int target = done ? n - 1 : Math.Max(0, (int)at);
        for (int f = Math.Max(_frame + 1, target - n + 1); f <= target; f++)
        {
            _frame = f;
            raiseEvent(clip, f % n);
            if (run != _run)
                return;
        }
        if (done)
            _frame = n - 1;
        else if (_frame >= n)
        {
            // a looping clip wrapped: keep the numbers within one loop
            int loops = _frame / n;
            _frame -= loops * n;
            _time = Math.Max(0, _time - loops * n / clip.fps);
        }
        if (done)
        {
            _playing = false;
            _run++;
            if (AnimationCompleted != null)
                AnimationCompleted(this, clip);
        }
    }
}
