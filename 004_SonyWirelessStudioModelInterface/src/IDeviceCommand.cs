using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A command that is sent to a registered device (IDevice).
    /// </summary>
    public interface IDeviceCommand
    {
        /// <summary>
        /// Executes a status request. This sends a status request command to a registered device.
        /// </summary>
        /// <returns>True if success, false otherwise.</returns>
        Boolean ExecuteStatusRequest();
    }
}
