/*
 * Battery-charger node in the device list: it hands its models to the base device node, ignores
 * repeated selection values and picks its icon from the connection state.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    public class DeviceListBCNodeViewModel
        : DeviceListDeviceNodeViewModel
    {
        public DeviceListBCNodeViewModel( IBatteryCharger batteryCharger, IChannelSelection channelSelection, IConfiguration configuration )
            : base( batteryCharger, channelSelection, configuration )
        {
        }


        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                // Returning early means the base setter runs only when the selection actually
                // changes.
                if ( base.IsSelected == value )
                {
                    return;
                }
                base.IsSelected = value;
            }
        }


        /// <summary>
        /// A connected charger shows DeviceListBC.png; otherwise the unconnected image is used.
        /// </summary>
        protected override string IconImageName => IsConnected ? "DeviceListBC.png" : "DeviceListBCUnconnected.png";
    }
}
