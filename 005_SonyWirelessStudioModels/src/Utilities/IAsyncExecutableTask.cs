namespace Sony.WirelessStudio.Models.Utilities
{
    using Sony.WirelessStudio.Toolkit;

    /// <summary>
    /// A task whose execution is started without waiting for completion.
    /// </summary>
    internal interface IAsyncExecutableTask : ITask
    {
        void ExecuteAsync();
    }

    /// <summary>
    /// A task with a typed result whose execution is started without waiting for completion.
    /// </summary>
    internal interface IAsyncExecutableTask<TTaskResult> : ModelInterfaces.ITask<TTaskResult>, IAsyncExecutableTask
    {
    }
}
