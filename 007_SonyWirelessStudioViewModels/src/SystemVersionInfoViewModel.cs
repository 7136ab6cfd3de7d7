/*
 * Builds the system version table from every device in the repository, split into a main list and
 * an other list. The constructor does all the work once. It picks the main list's title from the
 * location setting, then files each device by its type. Receivers and PB units go to the main
 * list. Each receiver also adds one row per displayable channel describing the transmitter on it.
 * RMU and BC devices go to the other list, and devices of any other type appear in neither.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels
{
    public class SystemVersionInfoViewModel : ViewModelBase
    {
        private string mainDeviceInfoTitle = "";
        private List<VersionInfoItemsSource> mainDeviceInfoSource;
        private List<VersionInfoItemsSource> otherDeviceInfoSource;

        public SystemVersionInfoViewModel(IDeviceRepository deviceRepository)
        {
            // The repository is the only input, so a null one is rejected before any lookup.
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }

            // The location comes from the model locator, not from a constructor argument. Only
            // Japan gets the title that also names base units.
            if (Context.Instance.ModelLocator.GetInstance<ILocationSetting>().Location == Location.Japan)
            {
                mainDeviceInfoTitle = "Receivers, Transmitters and Base units";
            }
            else
            {
                mainDeviceInfoTitle = "Receivers and Transmitters";
            }
            mainDeviceInfoSource = new List<VersionInfoItemsSource>();
            otherDeviceInfoSource = new List<VersionInfoItemsSource>();
            // The predicate accepts every device, so the repository's full set is walked.
            foreach (IDevice device in deviceRepository.FindDevices(d => true))
            {
                var info = new VersionInfoItemsSource(device.Type, device.Model, device.IPAddress, device.Name, device.SystemVersion);
                switch (device.Type)
                {
                    case DeviceType.RMU:
                        {
                            double pbVersion;
                            // A version that parses as a number below 1.04 is shown as "Old". For
                            // example "1.03" becomes "Old", while "1.04" or an unparsable string
                            // is kept as is.
                            if (info.VersionString != null && info.VersionString.TryParseDouble(out pbVersion) && pbVersion < 1.04d)
                            {
                                info.VersionString = "Old";
                            }

                            otherDeviceInfoSource.Add(info);
                            break;
                        }

                    case DeviceType.DWR:
                        {
                            mainDeviceInfoSource.Add(info);
                            // Channel rows follow their receiver's row in the main list, in
                            // channel order.
                            var receiver = device as IReceiver;
                            for (int channel = 0; channel < receiver.NumberOfChannels; channel++)
                            {
                                var rxChannel = receiver.ChannelAt(channel);
                                if (rxChannel.IsDisplayable)
                                {
                                    // Firmware, power save and sync values come from the channel's
                                    // status metadata, while name and type come from the channel's
                                    // transmitter properties.
                                    IReceiverChannelMetadata metadata = receiver.Status.ChannelStatusAt(channel).Metadata;
                                    var transmitterType = rxChannel.GetProperty(TXPropertyIDs.TransmitterType) as IDeviceProperty<TransmitterTypeInfo>;
                                    var transmitterName = rxChannel.GetProperty(TXPropertyIDs.TransmitterName) as ITransmitterNameProperty;
                                    // Shown channel numbers are one-based: index 0 is cast to
                                    // channel value 1.
                                    var txInfo = new VersionInfoItemsSource(transmitterName.DisplayValue, metadata.FirmwareVersion, (ChannelInfo)(byte)(channel + 1), transmitterType.Value, metadata.PowerSave, metadata.MetaSync);
                                    mainDeviceInfoSource.Add(txInfo);
                                }
                            }
                            break;
                        }

                    case DeviceType.PB:
                        {
                            mainDeviceInfoSource.Add(info);
                            break;
                        }

                    case DeviceType.BC:
                        {
                            otherDeviceInfoSource.Add(info);
                            break;
                        }
                }
            }

            this.RaisePropertyChanged("MainDeviceInfoSource");
            this.RaisePropertyChanged("OtherDeviceInfoSource");
        }

        public List<VersionInfoItemsSource> MainDeviceInfoSource => mainDeviceInfoSource;

        public List<VersionInfoItemsSource> OtherDeviceInfoSource => otherDeviceInfoSource;

        public string MainDeviceInfoTitle => mainDeviceInfoTitle;
    }
}
