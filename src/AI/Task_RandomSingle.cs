/*
 * Plays one animation picked at random from an inclusive Actor.Anim range and finishes as soon as
 * any animation end is reported. The pick swaps a private seed into UnityEngine.Random and
 * restores the global state afterwards.
 */
using UnityEngine;

namespace AI
{
    class Task_RandomSingle: ITask
    {
        Actor.Anim _animFrom;
        Actor.Anim _animTo;
        int _seed;

        public Task_RandomSingle(Actor.Anim from, Actor.Anim to, int seed)
        {
            _animFrom = from;
            _animTo = to;
            _seed = seed;
        }

        void _playAnim(TaskContext ctx)
        {
            int oldSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = _seed;

            ctx.owner.play((Actor.Anim)(UnityEngine.Random.Range((int)_animFrom, (int)_animTo + 1)), true);

            // Storing the advanced state means the next start continues the sequence instead of
            // repeating the first pick.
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
            return true;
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
