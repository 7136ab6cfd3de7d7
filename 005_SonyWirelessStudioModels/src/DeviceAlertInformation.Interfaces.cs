/*
 * Alerts for one device. The source exposes the current alerts, the device name property and the
 * channel text, with add and remove events. The information interface adds editing by alert type,
 * and the provider hands it out.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IDeviceAlertSource
    {
        IEnumerable<IDeviceAlert> DeviceAlerts { get; }
        IDeviceNameProperty DeviceNameProperty { get; }
        string ChannelDescription { get; }

        event EventHandler<GenericEventArgs<IDeviceAlert>> DeviceAlertAdded;
        event EventHandler<GenericEventArgs<IDeviceAlert>> DeviceAlertRemoved;
    }

    internal interface IDeviceAlertInformation : IDeviceAlertSource
    {
        /// <summary>
        /// These work by alert type, not by IDeviceAlert instance.
        /// </summary>
        void TurnOn(DeviceAlertType alertType);
        void TurnOff(DeviceAlertType alertType);
        void Remove(DeviceAlertType alertType);
    }

    internal interface IDeviceAlertInformationProvider
    {
        IDeviceAlertInformation AlertInformation { get; }
    }
}
