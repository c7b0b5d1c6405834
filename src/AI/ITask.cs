namespace AI
{
    /// <summary>
    /// One step of a TaskGroup, run with game time.
    /// </summary>
    interface ITask
    {
        void start(TaskContext ctx);
        /// <summary>
        /// Step left (finished, interrupted or mode changed): clean up.
        /// </summary>
        void stop(TaskContext ctx);
        /// <summary>
        /// Before a mode change; false = cannot stop now.
        /// </summary>
        bool tryStop(TaskContext ctx);
        /// <summary>
        /// An animation or the world's window open/close ended; true = step done.
        /// </summary>
        bool stateFinished(TaskContext ctx, Actor.Anim state);
        /// <summary>
        /// Each frame; true = step done.
        /// </summary>
        bool process(TaskContext ctx, float dt);
    }
}
