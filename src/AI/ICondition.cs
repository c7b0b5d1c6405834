namespace AI
{
    /// <summary>
    /// Guard of a TaskGroup: false before the first task ends the group, true at the end loops it.
    /// </summary>
    interface ICondition
    {
        bool check(TaskContext ctx, float dt);
    }
}
