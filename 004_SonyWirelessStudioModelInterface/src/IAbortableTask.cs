namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A task that can be aborted while it runs.
    /// </summary>
    /// <typeparam name="TTaskResult">The type of the task result.</typeparam>
    public interface IAbortableTask<TTaskResult> : ITask<TTaskResult>, Toolkit.IAbortableTask
    {
    }
}
