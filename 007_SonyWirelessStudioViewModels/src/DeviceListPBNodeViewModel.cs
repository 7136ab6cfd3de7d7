/*
 * Represents a portable base unit in the device list. Its icon reflects connection state, and it
 * has one child receiver node for each occupied receiver slot, rebuilt from scratch each time
 * UpdateChildren runs.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels
{
    public class DeviceListPBNodeViewModel : DeviceListDeviceNodeViewModel
    {
        public DeviceListPBNodeViewModel(
            IPortableBaseUnit portableBaseUnit, IChannelSelection channelSelection, IConfiguration configuration)
            : base(portableBaseUnit, channelSelection, configuration)
        {
        }

        private IPortableBaseUnit PortableBaseUnit
        {
            get
            {
                // Recovers the unit type from the base's Device, which the constructor supplies as
                // an IPortableBaseUnit.
                return this.Device as IPortableBaseUnit;
            }
        }

        protected override string IconImageName
        {
            get
            {
                return this.IsConnected ? "DeviceListPB.png" : "DeviceListPBUnconnected.png";
            }
        }

        /// <summary>
        /// Existing children are cleared first, so repeated calls do not pile up duplicates. Empty
        /// slots are skipped, so a four-slot unit with one empty slot gets three children, and each
        /// child builds its own channel nodes in Initialize.
        /// </summary>
        protected override void UpdateChildren()
        {
            this.ClearChildren();

            int numberOfChannels = this.PortableBaseUnit.NumberOfChannels;
            for (int i = 0; i < numberOfChannels; i++)
            {
                IReceiver childReceiver = this.PortableBaseUnit.ReceiverAt(i);
                if (childReceiver != null)
                {
                    DeviceListDWRNodeViewModel childViewModel =
                            new DeviceListDWRNodeViewModel(childReceiver, this.ChannelSelection, this.Configuration);
                    childViewModel.Initialize();
                    childViewModel.Parent = this;
                    this.AddChild(childViewModel);
                }
            }
        }
    }
}
