/*
 * A message log item that also carries device and channel names.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IAlertLogItem : IMessageLogItem
    {
        string DeviceName { get; }
        string ChannelName { get; }
    }
}
