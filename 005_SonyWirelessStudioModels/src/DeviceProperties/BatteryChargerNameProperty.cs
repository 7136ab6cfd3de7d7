/*
 * Exposes a battery charger's name as a read-only device name property. It reads BCName from the
 * charger's common status and combines it with the device IP address into a display string. The
 * base class supplies the status and command objects. The two Should/On override pairs pick out
 * the status property names that matter and raise change notifications for Value and DisplayName
 * when the name or the IP address changes.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Tasks;
    using Sony.WirelessStudio.Models.Utilities;

    internal class BatteryChargerNameProperty : BatteryChargerPropertyBase, IDeviceNameProperty
    {
        #region Constructors
        public BatteryChargerNameProperty(IConfiguration configuration, IBatteryChargerStatus batteryChargerStatus, IBatteryChargerCommand batteryChargerCommand)
            : base(configuration, batteryChargerStatus, batteryChargerCommand)
        {
        }
        #endregion

        #region IDeviceProperty<string> Members
        public string Value
        {
            // A missing name is returned as an empty string, so callers of Value never get null.
            get { return this.BatteryChargerStatus.CommonStatus.BCName ?? string.Empty; }
        }
        #endregion

        #region IDeviceNameProperty Members
        public string DisplayName
        {
            // The raw BCName, which may be null, is passed here rather than Value, together with
            // the IP address.
            get { return DeviceUtility.GetDisplayName(this.BatteryChargerStatus.CommonStatus.BCName, this.DeviceStatus.IPAddress); }
        }
        #endregion

        #region Protected Methods
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "IPAddress")
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // Both notifications are raised so bindings to either property stay in step with the
            // display name, which includes the IP address.
            if(propertyName == "IPAddress")
            {
                this.RaisePropertyChanged("Value");
                this.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Returns true only for BCName; every other common status name is ignored.
        /// </summary>
        protected override bool ShouldHandleBatteryChargerCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "BCName")
            {
                return true;
            }

            return false;
        }

        protected override void OnBatteryChargerCommonStatusPropertyChanged(string propertyName)
        {
            if(propertyName == "BCName")
            {
                // A name change alters both Value and DisplayName, so both are announced.
                this.RaisePropertyChanged("Value");
                this.RaisePropertyChanged("DisplayName");
            }
        }
        #endregion
    }
}
