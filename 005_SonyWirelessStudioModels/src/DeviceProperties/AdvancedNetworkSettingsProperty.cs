/*
 * Decides from the receiver's status whether the advanced network settings can be used. It is
 * enabled only while the receiver is online and alive, and it has no function while the device
 * model is unknown. A receiver status change passes the name filter below and then marks as dirty
 * only the flag that the changed property can affect.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;

    internal class AdvancedNetworkSettingsProperty : DevicePropertyBase<IReceiverStatus>
    {
        public AdvancedNetworkSettingsProperty(IConfiguration configuration, IReceiverStatus receiverStatus)
            : base(configuration, receiverStatus)
        {
        }

        /// <summary>
        /// Both conditions must hold, so an offline receiver stays disabled even while it is alive.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (this.DeviceStatus.RunningMode != RunningMode.Online)
            {
                return false;
            }

            if (this.DeviceStatus.Alive == false)
            {
                return false;
            }

            return true;
        }

        protected override bool CheckNoFunction()
        {
            return this.DeviceStatus.DeviceModel == DeviceModel.Unknown;
        }

        /// <summary>
        /// Only these three names affect CheckEnabled or CheckNoFunction, so every other status
        /// change is ignored.
        /// </summary>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive")
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                // RunningMode and Alive feed only CheckEnabled, and DeviceModel feeds only
                // CheckNoFunction, so each change dirties just the flag that depends on it.
                case "RunningMode":
                case "Alive":
                    this.MakeIsEnabledDirty();
                    break;

                case "DeviceModel":
                    this.MakeIsNoFunctionDirty();
                    break;
            }
        }
    }
}
