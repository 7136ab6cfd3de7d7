/*
 * A receiver's Dante state: IDeviceDanteStatus exposes the state and its change event, and
 * IDeviceDanteSetting adds an async toggle of the monitored channel. The provider returns the
 * setting for an IReceiver.
 */
using System;
using System.Threading.Tasks;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IDeviceDanteStatus
    {
        DeviceDanteState State { get; }

        event EventHandler<GenericEventArgs<DeviceDanteState>> StateChanged;
    }

    internal interface IDeviceDanteSetting : IDeviceDanteStatus
    {
        Task<ITaskResult> ToggleMonitoredChannelAsync(int channelIndex);
    }

    internal interface IDeviceDanteSettingProvider
    {
        IDeviceDanteSetting Request(IReceiver receiver);
    }
}
