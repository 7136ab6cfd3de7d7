using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceRegistrar
    {
        /// <summary>
        /// Gets the flag that indicates whether the specified device with the device blueprint is registerable.
        /// </summary>
        /// <param name="blueprint">The device blueprint to use for registration.</param>
        /// <param name="error">If the devices isn't registerable, the error information is stored here.</param>
        /// <returns>True if registerable. False otherwise.</returns>
        Boolean CanRegister(IDeviceBlueprint blueprint, out IError error);

        /// <summary>
        /// Gets the flag that indicates whether the specified device is unregisterable.
        /// </summary>
        /// <param name="device">Device to match with registration information.</param>
        /// <returns>Return true if unregisterable. False otherwise.</returns>
        Boolean CanUnregister(IDevice device);
        /// <summary>
        /// Reports through error why the blueprint cannot be applied to the device.
        /// </summary>
        Boolean CanUpdateDevice(IDevice device, IDeviceBlueprint blueprint, out IError error);

        /// <summary>
        /// Returns the registered device and reports through error why registration failed.
        /// </summary>
        IDevice Register(IDeviceBlueprint blueprint, out IError error);
        IDevice Register(IDeviceBlueprint blueprint);

        /// <summary>
        /// Unregisters the device.
        /// </summary>
        /// <param name="device">Device to unregister.</param>
        /// <returns>True if success, false otherwise.</returns>
        Boolean Unregister(IDevice device);

        /// <summary>
        /// Reports through error why the update failed.
        /// </summary>
        Boolean UpdateDevice(IDevice device, IDeviceBlueprint blueprint, out IError error);
        Boolean UpdateDevice(IDevice device, IDeviceBlueprint blueprint);
    }
}
