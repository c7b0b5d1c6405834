/*
 * Sends its named event to the world when started and finishes on the first process call; it can
 * always be stopped and has nothing to undo.
 */
using UnityEngine;

namespace AI
{
    class Task_SendEvent: ITask
    {
        string _event;

        public Task_SendEvent(string e)
        {
            _event = e;
        }

        public void start(TaskContext ctx)
        {
            ctx.world.sendEvent(_event);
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
            return true;
        }

        public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }
}
