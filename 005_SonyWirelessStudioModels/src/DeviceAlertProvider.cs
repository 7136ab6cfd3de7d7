/*
 * A catalog of alerts in which each item pairs an alert with its device name property and channel
 * text. The catalog adds Add, Remove returning success as a bool, and the ItemsChanged event.
 */
using System.Collections.Specialized;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal interface IDeviceAlertCatalogItem
    {
        IDeviceAlert DeviceAlert { get; }
        IDeviceNameProperty DeviceNameProperty { get; }
        string ChannelDescription { get; }
    }

    internal interface IDeviceAlertCatalog : Toolkit.IItemsSource<IDeviceAlertCatalogItem>
    {
        void Add(IDeviceAlertCatalogItem item);
        bool Remove(IDeviceAlertCatalogItem item);

        event NotifyCollectionChangedEventHandler ItemsChanged;
    }
}
