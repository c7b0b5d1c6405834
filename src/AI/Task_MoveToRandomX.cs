/*
 * Moves the owner horizontally at its Velocity until it passes a random target x within the
 * level's screen width, optionally mirrored while moving. start draws the target either across the
 * whole width or within a band around the center. process moves the actor and fades a playing
 * AudioSource as the actor nears the edge it is heading toward.
 */
using UnityEngine;

namespace AI
{
    class Task_MoveToRandomX: ITask
    {
        Actor.Anim _anim;
        float _pathLen;
        bool _inverse;
        bool _prevMirror;
        float _randomX;

        /// <summary>
        /// Negative means no center band; the third constructor sets the band as a fraction of half
        /// the screen width.
        /// </summary>
        float _fromCenterPercent = -1;

        public Task_MoveToRandomX(Actor.Anim anim)
        {
            _anim = anim;
        }

        public Task_MoveToRandomX(Actor.Anim anim, bool inverse)
        {
            _anim = anim;
            _inverse = inverse;
        }

        public Task_MoveToRandomX(Actor.Anim anim, float fromCenterPercent)
        {
            _anim = anim;
            _fromCenterPercent = fromCenterPercent;
        }

        public void start(TaskContext ctx)
        {
            ctx.owner.State = _anim;
            _prevMirror = ctx.owner.MirrorX;
            if (_inverse)
            {
                ctx.owner.MirrorX = !_prevMirror;
            }

            float vel = ctx.owner.Velocity;
            float x = ctx.owner.Transform.localPosition.x;
            // Distance from the start x to the edge ahead: to 0 for negative velocity, otherwise
            // to the screen width.
            _pathLen = vel < 0.0f ? Mathf.Abs(x) : Mathf.Abs(Level.S.ScreenRect.width - x);

            if (_fromCenterPercent >= 0)
            {
                float xc = Level.S.ScreenRect.width * 0.5f;
                // Example: width 800 and fraction 0.3 give xc 400 and ax 120, so the target lies
                // in 280..520.
                float ax = Level.S.ScreenRect.width * 0.5f * _fromCenterPercent;
                _randomX = UnityEngine.Random.Range(xc - ax, xc + ax);
            }
            else
            {
                _randomX = UnityEngine.Random.Range(0, Level.S.ScreenRect.width);
            }
        }

        public void stop(TaskContext ctx)
        {
            if (_inverse)
            {
                ctx.owner.MirrorX = _prevMirror;
            }
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return false;
        }

        public bool process(TaskContext ctx, float dt)
        {
            float x = ctx.owner.Transform.localPosition.x;
            float vel = ctx.owner.Velocity;

            x += vel * dt;
            ctx.owner.Transform.setX(x);

            AudioSource snd = ctx.owner.Transform.GetComponent<AudioSource>();
            if (snd != null && snd.isPlaying && _pathLen > 0 && Core.GlobalSettings.S.soundEnabled)
            {
                float pathDst = vel < 0.0f ? Mathf.Abs(x) : Mathf.Abs(Level.S.ScreenRect.width - x);
                // Volume is remaining distance to that edge over the initial distance, falling
                // from about 1 toward 0 as the actor approaches it.
                snd.volume = pathDst / _pathLen;
            }

            // Finishes once x reaches or passes the target in the travel direction; with zero
            // velocity neither test can succeed.
            return (vel < 0.0f && x <= _randomX) || (vel > 0.0f && x >= _randomX);
        }

        public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }
}
