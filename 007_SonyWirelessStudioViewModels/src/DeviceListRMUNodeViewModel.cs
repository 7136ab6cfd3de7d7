/*
 * Represents a remote control unit in the device list, adding only an icon that switches between
 * connected and unconnected images according to IsConnected.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    public class DeviceListRMUNodeViewModel : DeviceListDeviceNodeViewModel
    {
        public DeviceListRMUNodeViewModel(
            IRemoteControlUnit remoteControlUnit, IChannelSelection channelSelection,
            IConfiguration configuration)
            : base(remoteControlUnit, channelSelection, configuration)
        {
        }

        protected override string IconImageName
        {
            get
            {
                return this.IsConnected ? "DeviceListRMU.png" : "DeviceListRMUUnconnected.png";
            }
        }
    }
}
