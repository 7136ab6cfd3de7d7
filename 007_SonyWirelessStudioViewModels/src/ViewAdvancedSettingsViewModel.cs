/*
 * Holds the network settings shown in a receiver's advanced settings view. The constructor creates
 * one source per setting, each tied to the receiver and a property ID. These cover network mode,
 * the receiver's IP mode, and IP mode, address and subnet mask for both the Dante and the
 * redundant interfaces. The receiver's own IP address is copied to a string once, at construction.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels
{
    public class ViewAdvancedSettingsViewModel : ViewModelBase
    {
        public ViewAdvancedSettingsViewModel(IReceiver receiver)
        {
            Receiver = receiver;
            NetworkModeSource = new NetworkModeSource(receiver);
            RXIPModeSource = new IPModeSource(receiver, DevicePropertyIDs.RXIPMode);

            // Without a device status the address string stays null. The property has no setter,
            // so it is not refreshed if the status changes later.
            if (receiver.DeviceStatus != null)
            {
                RXIPAddressString = receiver.DeviceStatus.IPAddress.ToString();
                this.RaisePropertyChanged(nameof(RXIPAddressString));
            }

            DanteIPModeSource = new IPModeSource(receiver, DevicePropertyIDs.DanteIPMode);
            DanteIPAddressSource = new IPAddressSource(receiver, DevicePropertyIDs.DanteIPAddress);
            DanteSubnetMaskSource = new IPAddressSource(receiver, DevicePropertyIDs.DanteSubnetMask);
            RedundantIPModeSource = new IPModeSource(receiver, DevicePropertyIDs.RedundantIPMode);
            RedundantIPAddressSource = new IPAddressSource(receiver, DevicePropertyIDs.RedundantIPAddress);
            RedundantSubnetMaskSource = new IPAddressSource(receiver, DevicePropertyIDs.RedundantSubnetMask);
        }

        private IReceiver Receiver { get; }

        public NetworkModeSource NetworkModeSource { get; }

        public IPModeSource RXIPModeSource { get; }

        public string RXIPAddressString { get; }

        public IPModeSource DanteIPModeSource { get; }

        public IPAddressSource DanteIPAddressSource { get; }

        public IPAddressSource DanteSubnetMaskSource { get; }

        public IPModeSource RedundantIPModeSource { get; }

        public IPAddressSource RedundantIPAddressSource { get; }

        public IPAddressSource RedundantSubnetMaskSource { get; }
    }
}
