namespace AI
{
    // Guard of a TaskGroup: false before the first task ends the group, true at the end loops it.
    interface ICondition
    {
        bool check(TaskContext ctx, float dt);
    }
}
