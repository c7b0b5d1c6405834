/*
 * Plays random animations from an inclusive Actor.Anim range, picking a new one every time an
 * animation ends, and never finishes by itself. Each pick swaps the task's own seed into
 * UnityEngine.Random and stores the advanced state back. This keeps a separate repeatable sequence
 * and leaves the global generator as it was.
 */
using UnityEngine;

namespace AI
{
    class Task_RandomIdle: ITask
    {
        Actor.Anim _animFrom;
        Actor.Anim _animTo;
        int _seed;

        public Task_RandomIdle(Actor.Anim from, Actor.Anim to, int seed)
        {
            _animFrom = from;
            _animTo = to;
            _seed = seed;
        }

        void _playAnim(TaskContext ctx)
        {
            int oldSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = _seed;

            // The integer Range excludes its upper bound, so +1 makes _animTo selectable.
            ctx.owner.play((Actor.Anim)(UnityEngine.Random.Range((int)_animFrom, (int)_animTo + 1)), true);

            _seed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = oldSeed;
        }

        public virtual void start(TaskContext ctx)
        {
            _playAnim(ctx);
        }

        public virtual void stop(TaskContext ctx)
        {
        }

        public virtual bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            // Any finished animation triggers the next random pick, and returning false keeps the
            // task running.
            _playAnim(ctx);
            return false;
        }

        public virtual bool process(TaskContext ctx, float dt)
        {
            return false;
        }

        public virtual bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }
}
