/*
 * Status of one device: model, address, liveness, system version, first-polling flag and running
 * mode are settable, while alert status, online mode and connect-task state are read-only.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceStatus
    {
        DeviceModel DeviceModel { get; set; }
        System.Net.IPAddress IPAddress { get; set; }
        Boolean Alive { get; set; }
        String SystemVersion { get; set; }
        IDeviceAlertStatus AlertStatus { get; }
        Boolean FirstPollingExecuted { get; set; }
        RunningMode RunningMode { get; set; }
        bool OnlineMode { get; }
        Boolean IsRunningConnectTask { get; }
    }
}
