/*
 * Wraps one device alert catalog entry as a log item for display. The source name, message and
 * time are read live from the catalog entry on every access. The item also listens to the device
 * name property, so a rename raises change notifications for DeviceName and SourceName. Cleanup
 * must be called when the item is discarded, to detach that listener.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal class AlertLogItem : ObservableObject, IAlertLogItem, ICleanup
    {
        /// <summary>
        /// Both the catalog entry and its device name property must be non-null. The name property
        /// is captured once here, so a later replacement on the catalog entry is not seen by this
        /// item.
        /// </summary>
        public AlertLogItem(IDeviceAlertCatalogItem deviceAlertCatalogItem)
        {
            if (deviceAlertCatalogItem == null)
                throw new ArgumentNullException("deviceAlertCatalogItem");
            var deviceNameProperty = deviceAlertCatalogItem.DeviceNameProperty;
            if (deviceNameProperty == null)
                throw new ArgumentException("IDeviceNameProperty from IDeviceAlertCatalogItem is null");

            this.DeviceAlertCatalogItem = deviceAlertCatalogItem;
            this.DeviceNameProperty = deviceNameProperty;

            PropertyChangedEventHelper.Observe(this.DeviceNameProperty, this.DeviceNameProperty_PropertyChanged);
        }

        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.DeviceNameProperty, this.DeviceNameProperty_PropertyChanged);
        }

        #region Properties

        private IDeviceAlertCatalogItem DeviceAlertCatalogItem { get; }

        private IDeviceNameProperty DeviceNameProperty { get; }

        #endregion

        #region IAlertLogItem and IMessageLogItem Properties

        private IDeviceAlert DeviceAlert => this.DeviceAlertCatalogItem.DeviceAlert;

        public DateTime DateTime => this.DeviceAlertCatalogItem.DeviceAlert.DateTime;

        /// <summary>
        /// The channel is appended in brackets only when there is one: device "RX1" with channel
        /// "A" gives "RX1[A]", and with a null or empty channel just "RX1".
        /// </summary>
        public string SourceName
        {
            get
            {
                string channelName = ChannelName;
                if (string.IsNullOrEmpty(channelName))
                    return DeviceName;
                else
                    return string.Format("{0}[{1}]", DeviceName, channelName);
            }
        }

        public string Message => this.DeviceAlert.Type.ToDisplayName();

        /// <summary>
        /// A new empty list is returned on each read, because alert items carry no sub-messages.
        /// </summary>
        public IEnumerable<string> SubMessages => new List<string>();

        #endregion

        #region Another Public Properties
        public string DeviceName
        {
            get { return this.DeviceNameProperty.DisplayName; }
        }

        public string ChannelName
        {
            get { return this.DeviceAlertCatalogItem.ChannelDescription; }
        }

        #endregion

        private void DeviceNameProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDeviceNameProperty.DisplayName))
            {
                RaisePropertyChanged(nameof(DeviceName));
                RaisePropertyChanged(nameof(SourceName));
            }
        }
    }
}
