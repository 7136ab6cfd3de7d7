using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A task.
    /// </summary>
    /// <typeparam name="TTaskResult">The type of the task result.</typeparam>
    public interface ITask<TTaskResult> : ITask
    {
        /// <summary>
        /// The status of the task.
        /// </summary>
        ITaskStatus Status { get; }

        /// <summary>
        /// The result of the task. <see cref="Toolkit.ITask.Completed"/> returns true.
        /// </summary>
        TTaskResult Result { get; }
    }
}
