using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Holds the registered root devices and raises events whenever the set or its order changes.
    /// </summary>
    public interface IDeviceRepository
    {
        /// <summary>
        /// Gets all registered devices under this entity.
        /// </summary>
        IEnumerable<IDevice> RootDevices { get; }

        /// <summary>
        /// Raised only for root devices; removal and replacement have their own events.
        /// </summary>
        event EventHandler<DeviceRelatedEventArgs> RootDeviceAdded;        
        event EventHandler<DeviceRelatedEventArgs> DeviceRemoved;
        event EventHandler<DeviceReplacedEventArgs> DeviceReplaced;
        event EventHandler RootDevicesReordered;

        /// <summary>
        /// Finds registered devices with the specified device type.
        /// </summary>
        /// <param name="deviceType">Type of device to find.</param>
        /// <returns>Registered devices.</returns>
        IEnumerable<IDevice> FindRootDevices(DeviceType deviceType);

        /// <summary>
        /// Finds registered devices which match the specified predicate. 
        /// </summary>
        /// <param name="predicate">Predicate to match the device.</param>
        /// <returns>Registered devices.</returns>
        IEnumerable<IDevice> FindRootDevices(Func<IDevice, Boolean> predicate);

        /// <summary>
        /// Unlike FindRootDevices, this searches beyond the root devices.
        /// </summary>
        IEnumerable<IDevice> FindDevices(Func<IDevice, bool> predicate);

        /// <summary>
        /// Finds the first matching registered device which matches the specified predicate. 
        /// </summary>
        /// <param name="predicate">Predicate to match the device.</param>
        /// <returns>Matching registered device. Or null.</returns>
        IDevice FindFirstDevice(Func<IDevice, Boolean> predicate);

        /// <summary>
        /// Adds the root device.
        /// </summary>
        /// <param name="device">Root Device to add.</param>
        void AddRootDevice(IDevice device);

        /// <summary>
        /// Replaces device.
        /// </summary>
        /// <param name="index">Device index to replace.</param>
        /// <param name="deviceToReplace">New device to register.</param>
        /// <param name="containerDevice">Container device. Tx device, IP converter, PB are the containers of RX device.</param>
        void ReplaceDevice(Int32 index, IDevice deviceToReplace, IDevice containerDevice);

        /// <summary>
        /// Removes the specified device.
        /// </summary>
        /// <param name="device">Device to remove.</param>
        /// <returns>True if success. False otherwise.</returns>
        Boolean RemoveDevice(IDevice device);

        /// <summary>
        /// Removes the specified device.
        /// </summary>
        /// <param name="device">Device to remove.</param>
        /// <param name="cleanup">True to add special IRepositoryObjectCleaner to cleanup the state of Core Device completely.</param>
        /// <returns>True if success. False otherwise.</returns>
        Boolean RemoveDevice(IDevice device, Boolean cleanup);

        /// <summary>
        /// Removes all registered devices.
        /// </summary>
        /// <returns>True if success. False otherwise.</returns>
        Boolean RemoveAllRootDevices();

        /// <summary>
        /// Sorts the root devices.
        /// </summary>
        void SortRootDevices();
    }
}
