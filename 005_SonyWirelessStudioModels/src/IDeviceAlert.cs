/*
 * An alert: its type and the DateTime it carries.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IDeviceAlert
    {
        DateTime DateTime { get; }
        DeviceAlertType Type { get; }
    }
}
