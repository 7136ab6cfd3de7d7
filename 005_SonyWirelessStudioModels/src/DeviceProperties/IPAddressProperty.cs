/*
 * Publishes the device status's IP address as the property Value and forwards its changes.
 * InternalInitialize subscribes to the status's PropertyChanged, the handler turns an IPAddress
 * change into a Value change notification, and Cleanup removes that subscription, so the two must
 * be paired or the status keeps a reference to this object.
 */
using System;
using System.ComponentModel;
using System.Net;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Ex;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    [DeviceProperty]
    internal class IPAddressProperty : DevicePropertyBase, IDeviceProperty<IPAddress>
    {
        public IPAddressProperty(IDeviceStatus deviceStatus)
            : base(DevicePropertyIDs.IPAddress)
        {
            if (deviceStatus == null) {
                throw new ArgumentNullException("deviceStatus");
            }
            DeviceStatus = deviceStatus;
        }

        private IDeviceStatus DeviceStatus
        {
            get;
        }

        protected override void InternalInitialize()
        {
            base.InternalInitialize();
            PropertyChangedEventHelper.Observe(DeviceStatus, DeviceStatus_PropertyChanged);
        }

        public override void Cleanup()
        {
            // Unsubscribes before the base cleanup, the reverse of the order in
            // InternalInitialize.
            PropertyChangedEventHelper.Unobserve(DeviceStatus, DeviceStatus_PropertyChanged);
            base.Cleanup();
        }

        public IPAddress Value
        {
            get
            {
                return DeviceStatus.IPAddress;
            }
        }

        private void DeviceStatus_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other status property are ignored.
            if (e.PropertyName == "IPAddress") {
                RaisePropertyChanged("Value");
            }
        }
    }
}
