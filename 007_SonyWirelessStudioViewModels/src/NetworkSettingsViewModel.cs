/*
 * Sorts every device in the repository, once and in the constructor, into two lists for data
 * grids. DWR receivers and PB units go to the receiver list, RMU and BC units go to the other
 * list, and devices of any other type are left out. DWR and BC entries carry the device's common
 * status, while RMU and PB entries are built from the device alone. The receiver-list title
 * depends on the location setting read from the shared model locator. Nothing in the class refills
 * the lists after construction, so devices added or removed later are not shown.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;
namespace Sony.WirelessStudio.ViewModels
{
   /// <summary>
   /// Network Settings ViewModel to view the connection statuses of the receiver and transmitter devices as a table.
   /// </summary>
    public class NetworkSettingsViewModel:ViewModelBase
    {
        List<NetworkSettingsItemsSource> receiverDevicesSource;
        List<NetworkSettingsItemsSource> otherDevicesSource;
        string receiversTitle = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkSettingsViewModel"/> class.
        /// </summary>
        /// <param name="deviceRepository">The Device repository.</param>
        /// <exception cref="System.ArgumentNullException">deviceRepository is null</exception>
        public NetworkSettingsViewModel(IDeviceRepository deviceRepository)
        {
            if (deviceRepository == null) throw new ArgumentNullException(nameof(deviceRepository));

            // The location is read only here, so a later change of location leaves the title as it
            // is unless ReceiversTitle is set.
            var location = Context.Instance.ModelLocator.GetInstance<ILocationSetting>().Location;

            if (location == Location.Japan)
            {
                receiversTitle = "Receivers and Base units";
            }
            else
            {
                receiversTitle = "Receivers";
            }

            receiverDevicesSource = new List<NetworkSettingsItemsSource>();
            otherDevicesSource = new List<NetworkSettingsItemsSource>();

            // The predicate accepts every device, so the whole repository is walked and the order
            // of each list follows the repository's order.
            foreach (IDevice item in deviceRepository.FindDevices(d => true))
            {
                // RMU is tested first and jumps to the next device with continue, so it never
                // reaches the type chain below.
                if (item.Type == DeviceType.RMU)
                {
                    NetworkSettingsItemsSource itemSource = new NetworkSettingsItemsSource(item); 
                    otherDevicesSource.Add(itemSource);
                    continue;
                }

                if (item.Type == DeviceType.DWR)
                {
                    // Relies on each DWR device implementing IReceiver, since its status comes
                    // through that interface.
                    var deviceStatus = (item as IReceiver).Status.CommonStatus;
                    NetworkSettingsItemsSource receivers = new NetworkSettingsItemsSource(item, deviceStatus);
                    receiverDevicesSource.Add(receivers);
                }
                else if (item.Type == DeviceType.PB)
                {
                    NetworkSettingsItemsSource itemSource = new NetworkSettingsItemsSource(item);
                    receiverDevicesSource.Add(itemSource);
                }
                else if (item.Type == DeviceType.BC)
                {
                    // Relies on each BC device implementing IBatteryCharger, since its status
                    // comes through that interface.
                    var deviceStatus = (item as IBatteryCharger).Status.CommonStatus;
                    NetworkSettingsItemsSource batteryCharger = new NetworkSettingsItemsSource(item, deviceStatus);
                    otherDevicesSource.Add(batteryCharger);
                }

            }

            RaisePropertyChanged(nameof(ReceiverDevicesSource));
            RaisePropertyChanged(nameof(OtherDevicesSource));
        }


        /// <summary>
        /// Gets the source for ReceiverDevicesSource DataGrid.
        /// </summary>
        public List<NetworkSettingsItemsSource> ReceiverDevicesSource
        {
            get
            {
                return receiverDevicesSource;
            }
        }

        /// <summary>
        /// Gets the source for OtherDevicesSource DataGrid.
        /// </summary>
        public List<NetworkSettingsItemsSource> OtherDevicesSource
        {
            get
            {
                return otherDevicesSource;
            }
        }

        /// <summary>
        /// Gets Receiver Title display at UI.
        /// </summary>
        public string ReceiversTitle
        {
            get
            {
                return receiversTitle;
            }

            set
            {
                // Notifies the view only on a real change; setting the same title again raises
                // nothing.
                if (receiversTitle != value)
                {
                    receiversTitle = value;
                    RaisePropertyChanged(nameof(ReceiversTitle));
                }
            }
        }
    }

}
