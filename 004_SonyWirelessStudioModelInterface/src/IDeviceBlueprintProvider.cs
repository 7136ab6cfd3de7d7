using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Builds blueprints from a device type, from an already registered device, or from a core
    /// device handle.
    /// </summary>
    public interface IDeviceBlueprintProvider
    {
        /// <summary>
        /// Returns new device blueprint of the specified device type.
        /// </summary>
        /// <param name="deviceType">oType of the device blueprint.</param>
        /// <returns>Device blueprint.</returns>
        IDeviceBlueprint CreateDeviceBlueprint(DeviceType deviceType);

        /// <summary>
        /// Returns new device blueprint based on the specified device.
        /// </summary>
        /// <param name="device">Device to use the blueprint.</param>
        /// <returns>Device blueprint.</returns>
        IDeviceBlueprint CreateDeviceBlueprint(IDevice device);

        /// <summary>
        /// Returns new device blueprint based on the specified core device handle.
        /// </summary>
        /// <param name="coreDeviceHandle">Core device handle to use the blueprint.</param>
        /// <returns>Device blueprint.</returns>
        IDeviceBlueprint CreateDeviceBlueprint(UInt32 coreDeviceHandle);
    }
}
