namespace AI
{
    // One step of a TaskGroup, run with game time.
    interface ITask
    {
        void start(TaskContext ctx);
        // Step left (finished, interrupted or mode changed): clean up.
        void stop(TaskContext ctx);
        // Before a mode change; false = cannot stop now.
        bool tryStop(TaskContext ctx);
        // An animation or the world's window open/close ended; true = step done.
        bool stateFinished(TaskContext ctx, Actor.Anim state);
        // Each frame; true = step done.
        bool process(TaskContext ctx, float dt);
    }
}
