namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The interface of the searching transmitter function.
    /// </summary>
    public interface ISearchTXOperation : IDeviceFeature
    {
        /// <summary>
        /// Starts a transmitter search; GetExucutedTask returns the task that was already started.
        /// </summary>
        ITask<ITaskResult> Execute();
        ITask<ITaskResult> GetExucutedTask();
    }
}
