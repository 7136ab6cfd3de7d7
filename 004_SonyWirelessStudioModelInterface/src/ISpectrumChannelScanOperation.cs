namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface defines the function of spectrum channer scan.
    /// </summary>
    public interface ISpectrumChannelScanOperation : IDeviceOperation, IDeviceFeature
    {
        /// <summary>
        /// Execute scanning.
        /// </summary>
        /// <param name="repeatCount">Repeat count of channel scan.</param>
        /// <param name="band">Target band.</param>
        /// <param name="group">Target group.</param>
        /// <param name="startChannel">Scan start channel.</param>
        /// <param name="endChannel">Scan end channel.</param>
        /// <returns>Running task.</returns>
        IAbortableTask<ITaskResult> Execute(int repeatCount, BandCode band, byte group, ushort startChannel, ushort endChannel);

        /// <summary>
        /// Running task.
        /// </summary>
        Toolkit.ITask RunningTask { get; }
    }
}
