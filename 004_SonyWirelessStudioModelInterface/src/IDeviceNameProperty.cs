/*
 * A String device property that adds a separate DisplayName beside its Value.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceNameProperty : IDeviceProperty<String>
    {
        String DisplayName { get; }
    }
}
