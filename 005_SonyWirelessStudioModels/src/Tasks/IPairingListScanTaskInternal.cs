using Sony.WirelessStudio.Models.Internal;
using MI = Sony.WirelessStudio.ModelInterfaces;
using UL = Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Internal interface for PairingListScanTask.
    /// </summary>
    internal interface IPairingListScanTaskInternal : ModelInterfaces.IPairingListScanTask
    {
        /// <summary>
        /// Start this task.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop this task.
        /// </summary>
        void Stop();
    }
}
