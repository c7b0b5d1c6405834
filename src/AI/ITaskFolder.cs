namespace AI
{
    /// <summary>
    /// A task wrapping another one (TaskGroup looks through it for its jump target).
    /// </summary>
    interface ITaskFolder
    {
        ITask Task { get; }
    }
}
