/*
 * Moves the owner along the world's spline from progress 0 to 1 at a rate derived from its
 * Velocity, lerping its scale between PathScale.x and PathScale.y and driving the world fade.
 * start picks the direction, either fixed by reverse or alternating per run through the owner's
 * AiFlag. It also mirrors the sprite for reverse runs and sets the start progress. process
 * advances progress and finishes at 1, and stop restores the mirror and stops the looped sound.
 */
using UnityEngine;

namespace AI
{
    class Task_MoveByPath: ITask
    {
        Actor.Anim _anim;
        float _speed;
        float _k;
        bool _canStop;
        bool _reverse;
        bool _bindStartPos;    // start position of path bind to current actor position, position of spline projection to actor position
        bool _forceVisible;
        bool _pingPongDir;     // reverse path after current task stop
        bool _prevMirror;      // mirror mode before task start, need for back mode when task will be stopped
        bool _currentInverse;  // _reverse or _pingPongDir task parameter, current direction of move
        AudioClip _clip;

        public Task_MoveByPath(Actor.Anim anim, bool canStop, bool reverse = false, bool bindStartPos = false)
        {
            _anim = anim;
            _canStop = canStop;
            _reverse = reverse;
            _bindStartPos = bindStartPos;
        }

        public Task_MoveByPath forceVisible()
        {
            _forceVisible = true;
            return this;
        }

        public Task_MoveByPath pingPongDir()
        {
            _pingPongDir = true;
            return this;
        }

        public Task_MoveByPath sound(AudioClip clip)
        {
            _clip = clip;
            return this;
        }

        public void start(TaskContext ctx)
        {
            ctx.owner.State = _anim;
            if (_clip != null)
            {
                ctx.owner.Transform.playLoopedSound2D(_clip);
            }
            if (_forceVisible)
            {
                ctx.owner.ActorVisible = true;
            }

            Spline spline = ctx.world != null ? ctx.world.Path : null;
            if (spline == null)
            {
                Debug.LogError("Task_MoveByPath: Spline not found: " + ctx.owner.Transform.name);
                return;
            }

            if (_pingPongDir)
            {
                // AiFlag supplies this run's direction and is then flipped, so consecutive runs on
                // the same actor alternate between forward and reverse.
                _currentInverse = ctx.owner.AiFlag;
                ctx.owner.AiFlag = !ctx.owner.AiFlag;
            }
            else
            {
                _currentInverse = _reverse;
            }

            _prevMirror = ctx.owner.MirrorX;
            if (_currentInverse)
            {
                ctx.owner.MirrorX = !_prevMirror;
            }

            float splineLen = spline.Length;
            float speed = Mathf.Abs(ctx.owner.Velocity);
            // Converts world speed into progress per second: speed 2 on a 10-unit spline gives
            // 0.2, so a full run takes 5 s. A zero length is replaced by 0.001 to avoid dividing
            // by zero.
            _speed = speed / (splineLen > 0.0f ? splineLen : 0.001f);

            // The closest spline parameter is flipped for reverse runs because _k always counts
            // progress from the travel start.
            _k = _bindStartPos ? spline.GetClosestPoint(ctx.owner.Transform.position) : 0.0f;
            if (_bindStartPos && _currentInverse)
            {
                _k = 1.0f - _k;
            }

            ctx.world.applyFade(_k);
        }

        public void stop(TaskContext ctx)
        {
            if (_clip != null)
            {
                ctx.owner.Transform.stopLoopedSound2D();
            }
            if (_currentInverse)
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
            Spline spline = ctx.world != null ? ctx.world.Path : null;
            if (spline == null)
            {
                // Without a path the task never reports finished.
                return false;
            }

            float delta = _speed * dt;
            // Clamped so the last step lands exactly on the path end and the finish test below
            // holds.
            _k = Mathf.Min(_k + delta, 1.0f);

            // _k is progress; k is the actual spline parameter, flipped for reverse runs, and it
            // also drives the scale.
            float k = _currentInverse ? 1.0f - _k : _k;
            ctx.owner.Transform.position = spline.GetPositionOnSpline(k);

            Vector2 scale = ctx.world.PathScale;
            ctx.owner.Scale = Mathf.Lerp(scale.x, scale.y, k);
            // The fade receives progress _k, not the spline position k.
            ctx.world.applyFade(_k);

            return _k >= 1.0f;
        }

        public bool tryStop(TaskContext ctx)
        {
            // Whether the move may be interrupted is fixed at construction.
            return _canStop;
        }
    }
}
