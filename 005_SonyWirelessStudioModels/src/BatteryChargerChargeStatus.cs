/*
 * Holds battery charger charge readings: the charge percentage, two battery voltages, a
 * temperature voltage and whether a battery is present. Every property follows one pattern: it is
 * read and written under lock(this). On a write, PropertyChanged is raised for that property only
 * when the stored value actually changes, after leaving the lock. All properties share that single
 * lock.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class BatteryChargerChargeStatus : ObservableObject, IBatteryChargerChargeStatus
    {
        #region IBatteryChargerChargeStatus members

        /// <summary>
        /// 充電量の割合
        /// </summary>
        public int Percent
        {
            get
            {
                lock (this)
                    return this.percent;
            }
            // Setting 80 when the value is already 80 stores nothing and raises no notification.
            // The comparison happens under the lock, so two writers storing the same value cannot
            // both see a change.
            set
            {
                bool changed;

                lock (this)
                {
                    changed = (this.percent != value);
                    if (changed)
                        this.percent = value;
                }

                // The notification is raised outside the lock, so handlers that read other
                // properties do not run while holding it.
                if (changed)
                    RaisePropertyChanged(nameof(this.Percent));
            }
        }

        /// <summary>
        /// バッテリー1電圧
        /// </summary>
        public float BatteryVoltage1
        {
            get
            {
                lock (this)
                    return this.batteryVoltage1;
            }
            set
            {
                bool changed;

                lock (this)
                {
                    // Floats are compared exactly, so any difference, however small, such as 3.70
                    // to 3.7001, counts as a change and notifies.
                    changed = (this.batteryVoltage1 != value);
                    if (changed)
                        this.batteryVoltage1 = value;
                }

                if (changed)
                    RaisePropertyChanged(nameof(this.BatteryVoltage1));
            }
        }

        /// <summary>
        /// 取得したバッテリー2電圧
        /// </summary>
        public float BatteryVoltage2
        {
            get
            {
                lock (this)
                    return this.batteryVoltage2;
            }
            set
            {
                bool changed;

                lock (this)
                {
                    changed = (this.batteryVoltage2 != value);
                    if (changed)
                        this.batteryVoltage2 = value;
                }

                if (changed)
                    RaisePropertyChanged(nameof(this.BatteryVoltage2));
            }
        }

        /// <summary>
        /// 温度電圧
        /// </summary>
        public float TempertureVoltage
        {
            get
            {
                lock (this)
                    return this.tempertureVoltage;
            }
            set
            {
                bool changed;

                lock (this)
                {
                    changed = (this.tempertureVoltage != value);
                    if (changed)
                        this.tempertureVoltage = value;
                }

                if (changed)
                    RaisePropertyChanged(nameof(this.TempertureVoltage));
            }
        }

        /// <summary>
        /// バッテリ有無
        /// </summary>
        public bool Battery
        {
            get
            {
                lock (this)
                    return this.battery;
            }
            set
            {
                bool changed;

                lock (this)
                {
                    changed = (this.battery != value);
                    if (changed)
                        this.battery = value;
                }

                if (changed)
                    RaisePropertyChanged(nameof(this.Battery));
            }
        }

        #endregion

        /// <summary>
        /// Backing fields start at 0 and false until the first write.
        /// </summary>
        int percent;
        float batteryVoltage1;
        float batteryVoltage2;
        float tempertureVoltage;
        bool battery;
    }
}
