/*
 * Holds a remote control unit's package, main CPU and remote CPU versions and its name, on top of
 * a device status built from an alert status. Each setter compares and stores the value under a
 * lock on the instance. It then raises a property-change notification after releasing that lock,
 * and only when the stored value actually changed, so repeated identical updates stay silent.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// RemoteControlUnitのステータスを表現するクラス。
    /// </summary>
    internal class RemoteControlUnitStatus : DeviceStatus, IRemoteControlUnitStatus
    {
        /// <summary>
        /// These four fields are read and written only inside lock(this), so a reader never sees a
        /// value while a setter is partway through its update.
        /// </summary>
        private string packageVersion;
        private string mainCPUVersion;
        private string rmCPUVersion;
        private string rmuName;

        /// <summary>
        /// The alert status is passed straight to DeviceStatus; this class adds no alert handling
        /// of its own.
        /// </summary>
        public RemoteControlUnitStatus(IDeviceAlertStatus alertStatus) : base(alertStatus)
        {
        }

        public string PackageVersion
        {
            get
            {
                lock (this) { return this.packageVersion; }
            }

            set
            {
                bool changed = false;
                lock (this)
                {
                    // String != compares by value, so setting "1.00" when "1.00" is already stored
                    // raises nothing. Going from null to "" counts as a change, while null to null
                    // does not.
                    if (this.packageVersion != value)
                    {
                        this.packageVersion = value;
                        changed = true;
                    }
                }
                // The flag carries the result out of the lock, so subscribers run without this
                // object's lock held.
                if (changed)
                {
                    RaisePropertyChanged(nameof(this.PackageVersion));
                }
            }
        }

        public string MainCPUVersion
        {
            get
            {
                lock (this) { return this.mainCPUVersion; }
            }

            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.mainCPUVersion != value)
                    {
                        this.mainCPUVersion = value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged(nameof(this.MainCPUVersion));
                }
            }
        }

        public string RmCPUVersion
        {
            get
            {
                lock (this) { return this.rmCPUVersion; }
            }

            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.rmCPUVersion != value)
                    {
                        this.rmCPUVersion = value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged(nameof(this.RmCPUVersion));
                }
            }
        }

        /// <summary>
        /// Same compare, store, then notify pattern as the three version properties above.
        /// </summary>
        public string RMUName
        {
            get
            {
                lock (this) { return this.rmuName; }
            }

            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.rmuName != value)
                    {
                        this.rmuName = value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged(nameof(this.RMUName));
                }
            }
        }
    }
}
