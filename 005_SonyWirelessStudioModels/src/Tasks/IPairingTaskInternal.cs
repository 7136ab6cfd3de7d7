namespace Sony.WirelessStudio.Models.Tasks
{
    using Sony.WirelessStudio.Models.Internal;
    using MI = Sony.WirelessStudio.ModelInterfaces;
    using UL = Sony.WirelessStudio.Models.Utilities;

    /// <summary>
    /// Internal interface for PairingTask.
    /// </summary>
    internal interface IPairingTaskInternal : ModelInterfaces.IPairingTask
    {
        /// <summary>
        /// Start this task.
        /// </summary>
        void Start();
    }
}
