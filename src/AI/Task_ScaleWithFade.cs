/*
 * Changes the owner's scale between the world's PathScale.x and PathScale.y over time, optionally
 * from y back to x. It passes the same value to the world fade and finishes when the end is
 * reached.
 */
using UnityEngine;

namespace AI
{
    class Task_ScaleWithFade: ITask
    {
        Actor.Anim _anim;
        float _speed;
        float _k;
        bool _canStop;
        bool _reverse;

        public Task_ScaleWithFade(Actor.Anim anim, bool canStop = true, bool reverse = false)
        {
            _anim = anim;
            _canStop = canStop;
            _reverse = reverse;
        }

        public void start(TaskContext ctx)
        {
            ctx.owner.State = _anim;
            float speed = Mathf.Abs(ctx.owner.Velocity);
            // Rate is speed over the scale span; speed 1 with PathScale (0.5, 1.5) completes in 1
            // second.
            _speed = speed / Mathf.Abs(ctx.world.PathScale.y - ctx.world.PathScale.x);
            _k = 0.0f;
        }

        public void stop(TaskContext ctx)
        {
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            return false;
        }

        public bool process(TaskContext ctx, float dt)
        {
            float delta = _speed * dt;
            _k = Mathf.Min(_k + delta, 1.0f);

            float k = _reverse ? 1.0f - _k : _k;

            Vector2 scale = ctx.world.PathScale;
            ctx.owner.Scale = Mathf.Lerp(scale.x, scale.y, k);
            // The fade receives the possibly reversed value k, so a reverse run fades from 1 down
            // to 0.
            ctx.world.applyFade(k);

            return _k >= 1.0f;
        }

        public bool tryStop(TaskContext ctx)
        {
            return _canStop;
        }
    }
}
