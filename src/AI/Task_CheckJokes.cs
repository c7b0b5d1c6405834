/*
 * Wraps an inner task so that the level's laugh and cheer states can interrupt it. Each process
 * call runs the inner task first and then reads Level.S.LevelState. In laugh it asks the
 * controller to switch to laugh mode. In cheer it stops the inner task, idles the actor and enters
 * a waiting phase. While waiting, stop, stateFinished and tryStop no longer reach the inner task,
 * and process finishes once the world signal is ready.
 */
using UnityEngine;

namespace AI
{
    class Task_CheckJokes: ITask, ITaskFolder
    {
        ITask _task;
        /// <summary>
        /// True once a cheer state has stopped the inner task; start clears it so each run begins
        /// by delegating again.
        /// </summary>
        bool _waitCheerEnd;

        public Task_CheckJokes(ITask innerTask)
        {
            _task = innerTask;
        }

        public ITask Task { get { return _task; } }

        public override string ToString()
        {
            return "[Task_CheckJokes task=" + _task.ToString() + "]";
        }

        public void start(TaskContext ctx)
        {
            _waitCheerEnd = false;
            _task.start(ctx);
        }

        public void stop(TaskContext ctx)
        {
            // After a cheer the inner task was already stopped inside process, so it is not
            // stopped a second time.
            if (!_waitCheerEnd)
            {
                _task.stop(ctx);
            }
        }

        public bool stateFinished(TaskContext ctx, Actor.Anim state)
        {
            if (_waitCheerEnd)
            {
                return false;
            }
            return _task.stateFinished(ctx, state);
        }

        public bool process(TaskContext ctx, float dt)
        {
            if (_waitCheerEnd)
            {
                // While waiting, a switch to cheer mode is retried each frame the owner requires
                // it.
                if (ctx.owner.IsCheerRequired)
                {
                    if (ctx.controller.trySetMode(AIController.AIMode.cheer))
                    {
                        return true;
                    }
                }

                // Without a world there is no signal to wait for, so the task ends at once.
                return ctx.world != null ? ctx.world.isSignalReady() : true;
            }

            // The inner task is processed before the level state is read, so it still advances on
            // the frame the interruption happens.
            bool finished = _task.process(ctx, dt);
            switch (Level.S.LevelState)
            {
                case Level.State.laugh:
                    if (ctx.controller.trySetMode(AIController.AIMode.laugh))
                    {
                        return true;
                    }
                    // If the controller refuses laugh mode, the inner task's own result is
                    // returned as usual.
                    break;

                case Level.State.cheer:

                    _waitCheerEnd = true;

                    _task.stop(ctx);
                    ctx.owner.State = Actor.Anim.idle;

                    return false;
            }

            return finished;
        }

        public bool tryStop(TaskContext ctx)
        {
            if (_waitCheerEnd)
            {
                return true;
            }
            return _task.tryStop(ctx);
        }
    }
}
