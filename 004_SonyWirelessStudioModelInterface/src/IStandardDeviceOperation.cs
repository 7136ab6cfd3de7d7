namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Standard device operation interface.
    /// This interface is an extended interface for <see cref="ISearchTXOperation"/>.
    /// </summary>
    public interface IStandardDeviceOperation : IDeviceOperation, IDeviceFeature
    {
        /// <summary>
        /// Running task of this standard device operation.
        /// </summary>
        ITask<ITaskResult> RunningTask { get; }

        /// <summary>
        /// Executes this standard device operation with specified argument.
        /// </summary>
        /// <param name="arg">specified argument to execute this standard device operation.</param>
        /// <returns>running task. null if this standard device operation is not executed.(e.g. this device operation is not supported.)</returns>
        ITask<ITaskResult> Execute(object arg);
    }
}
