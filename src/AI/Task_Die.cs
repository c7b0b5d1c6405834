/*
 * Ends a task list by putting the controller into dead mode on the first process call; it ignores
 * animation ends and can always be stopped.
 */
using UnityEngine;

namespace AI
{
    class Task_Die: ITask
    {
        public Task_Die()
        {
        }

        public void start(TaskContext ctx)
        {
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
            ctx.controller.Mode = AIController.AIMode.dead;
            return true;
        }

        public bool tryStop(TaskContext ctx)
        {
            return true;
        }
    }
}
