using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Entry point for registering, unregistering, updating and searching devices.
    /// </summary>
    public interface IDeviceManager
    {
        /// <summary>
        /// Gets whether this supports PB or not.
        /// </summary>
        Boolean SupportsPB { get; }

        /// <summary>
        /// Gets the flag that indicates whether the specified device with the device blueprint is registerable.
        /// </summary>
        /// <param name="deviceBlueprint">The device blueprint to use for registration.</param>
        /// <param name="error">If the devices isn't registerable, the error information is stored here.</param>
        /// <returns>True if registerable. False otherwise.</returns>
        Boolean CanRegisterDevice(IDeviceBlueprint deviceBlueprint, out IError error);

        /// <summary>
        /// Returns the awaitable task that executes the device registration.
        /// Once this returns true, call this again to get the device register task. 
        /// </summary>
        /// <param name="deviceBlueprint">The device blueprint to use for registration.</param>
        /// <returns>The awaitable task.</returns>
        ITask<ITaskResult> RegisterDevice(IDeviceBlueprint deviceBlueprint);

        /// <summary>
        /// Gets the flag that indicates whether the specified device is unregisterable.
        /// </summary>
        /// <param name="device">Device to match with registration information.</param>
        /// <returns>Return true if unregisterable. False otherwise.</returns>
        Boolean CanUnregister(IDevice device);

        /// <summary>
        /// Unregisters the device.
        /// </summary>
        /// <param name="device">Device to unregister.</param>
        ITaskResult UnregisterDevice(IDevice device);

        /// <summary>
        /// Gets the flag that indicates whether the device is updatable with the specified device blueprint. 
        /// </summary>
        /// <param name="device">Device to update.</param>
        /// <param name="deviceBlueprint">Device blueprint to use for update.</param>
        /// <param name="error">If the device isn't updatable, the error information is stored here.</param>
        /// <returns>True if updatable. False otherwise.</returns>
        Boolean CanUpdateDevice(IDevice device, IDeviceBlueprint deviceBlueprint, out IError error);

        /// <summary>
        /// Updates the device with the specified device blueprint. 
        /// </summary>
        /// <param name="device">Device to update.</param>
        /// <param name="deviceBlueprint">Device blueprint to use for update.</param>
        /// <returns>True if updated. False otherwise.</returns>
        Boolean UpdateDevice(IDevice device, IDeviceBlueprint deviceBlueprint);

        /// <summary>
        /// Gets the flag that indicates whether device seach is availiable or not. 
        /// </summary>
        /// <returns>True if this can serch devices. False otherwise.</returns>
        Boolean CanSearchDevices();

        /// <summary>
        /// Performs device search.
        /// </summary>
        /// <returns>TaskResult has serarch success time.</returns>
        ITask<ITaskResult> SearchDevices();
    }
}
