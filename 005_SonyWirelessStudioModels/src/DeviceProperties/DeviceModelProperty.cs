/*
 * Base for a device model selection property whose values are device model info objects. It is
 * enabled only while offline, and it compares and matches values by their Type. When the running
 * mode changes it re-checks enablement, and when the device model changes it marks the value
 * dirty.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using System;
    using Sony.WirelessStudio.ModelInterfaces;

    internal abstract class DeviceModelProperty<TDeviceStatus>
        : SelectableDevicePropertyBase<IDeviceModelInfo, TDeviceStatus>
        , IDeviceProperty<DeviceModel>
        where TDeviceStatus : IDeviceStatus
    {
        // ********************************************************
        // Constructors / Destructor
        // ********************************************************

        public DeviceModelProperty(IConfiguration configuration, TDeviceStatus deviceStatus)
            : base(configuration, deviceStatus)
        {
        }

        /// <summary>
        /// The explicit interface property exposes only the selected info's Type as a DeviceModel.
        /// </summary>
        DeviceModel IDeviceProperty<DeviceModel>.Value
        {
            get
            {
                return this.Value.Type;
            }
        }

        // ********************************************************
        // Protected methods
        // ********************************************************

        protected override bool CheckEnabled()
        {
            // The model can be chosen only in Offline mode; any other running mode disables it.
            return this.DeviceStatus.RunningMode == RunningMode.Offline;
        }

        protected override bool ValueIsCurrentValue(IDeviceModelInfo value)
        {
            return value.Type == this.DeviceStatus.DeviceModel;
        }

        protected override IDeviceModelInfo InvalidValue()
        {
            // DeviceModelInfo.Void marks an invalid value.
            return DeviceModelInfo.Void;
        }

        protected override bool ValuesEqual(IDeviceModelInfo value1, IDeviceModelInfo value2)
        {
            // Two info objects count as equal when their Type matches, whatever else they hold.
            return value1.Type == value2.Type;
        }

        /// <summary>
        /// A linear scan of the available values; an empty list gives false.
        /// </summary>
        protected bool DeviceModelIsAvailable(DeviceModel deviceModel)
        {
            foreach (var item in this.AvailableValues)
            {
                if (item.Type == deviceModel)
                {
                    return true;
                }
            }
            return false;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    return false;

                case "RunningMode":
                case "DeviceModel":
                    return true;
            }
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                default:
                    break;

                // A running mode change affects only enablement, and a device model change affects
                // only the value.
                case "RunningMode":
                    this.MakeIsEnabledDirty();
                    break;
                case "DeviceModel":
                    this.MakeValueDirty();
                    break;
            }
        }
    }
}
