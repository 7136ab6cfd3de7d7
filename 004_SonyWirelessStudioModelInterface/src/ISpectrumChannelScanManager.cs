namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface provides spectrum channel scan related functions.
    /// </summary>
    public interface ISpectrumChannelScanManager
    {
        /// <summary>
        /// Running task.
        /// </summary>
        ITask<ITaskResult> RunningTask { get; }

        /// <summary>
        /// If spectrum scan is executing, this value returns true.
        /// </summary>
        bool IsExecuting { get; }

        /// <summary>
        /// Executes spectrum channel scan.
        /// </summary>
        /// <param name="scanParameter">Parameters of scanning.</param>
        /// <param name="shouldSleepTransmitterWhileScanning">If value is true, TX set to sleep when start scanning.</param>
        /// <returns>Task of scanning.</returns>
        IAbortableTask<ITaskResult> Execute(ISpectrumScanParameter scanParameter, bool shouldSleepTransmitterWhileScanning);

        /// <summary>
        /// Abort scanning task.
        /// </summary>
        void Abort();
    }
}
