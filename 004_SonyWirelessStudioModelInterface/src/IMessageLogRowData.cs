/*
 * One display row of the message log as three settable strings.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IMessageLogRowData
    {
        String DateTimeString { get; set; }
        String DeviceString { get; set; }
        String EventString { get; set; }
    }
}
