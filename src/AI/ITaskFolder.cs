namespace AI
{
    // A task wrapping another one (TaskGroup looks through it for its jump target).
    interface ITaskFolder
    {
        ITask Task { get; }
    }
}
