/*
 * Connects devices: GetTargetDevices filters a requested set, CanExecute checks one device or a
 * set beforehand, and both Execute overloads start the connection as an ITask of the same type
 * RunningTask exposes.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceConnector
    {    
        ITask<ITaskResult> RunningTask { get; }
        IEnumerable<IDevice> GetTargetDevices(IEnumerable<IDevice> requestedDevices);    
        Boolean CanExecute(IDevice targetDevice);
        Boolean CanExecute(IEnumerable<IDevice> targetDevices);
        ITask<ITaskResult> Execute(IDevice targetDevice, ConnectDeviceOption? option = null);
        ITask<ITaskResult> Execute(IEnumerable<IDevice> targetDevices);
    }
}
