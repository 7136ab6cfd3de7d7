/*
 * Pairs a DeviceModel with a name; IDeviceBlueprint.AvailableDeviceModels returns arrays of these.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceModelInfo
    {
        DeviceModel Type { get; }
        String Name { get; }
    }
}
