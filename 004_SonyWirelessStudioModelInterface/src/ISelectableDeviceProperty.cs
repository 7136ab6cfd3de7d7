/*
 * A device property that also lists the values it can be set to.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ISelectableDeviceProperty<T> : IDeviceProperty<T>
    {
        IEnumerable<T> AvailableValues { get; }
    }
}
