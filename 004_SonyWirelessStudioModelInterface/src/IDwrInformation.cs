/*
 * Read-only description of a model: the Locations it applies to, its DeviceModel, type name and
 * SubFlag.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDwrInformation
    {
        IEnumerable<Location> Locations { get; }
        DeviceModel DeviceModel { get; }
        String TypeName { get; }
        Boolean SubFlag { get; }
    }
}
