/*
 * Holds one transmitter's settings as a set of device properties plus its DWT information, filled
 * either from a live receiver channel by TransmitterSettingsMaker or from a saved file by
 * TransmitterSettingsReader. Every property follows one pattern: a private field that starts null,
 * a getter and a setter that each lock on the instance, and a setter that stores the new value
 * only when it differs from the current one. Until one of those fillers runs, every getter returns
 * null.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    public class TransmitterSettings : ITransmitterSettings
    {
        /// <summary>
        /// DwtInformation is the only setting kept as a plain value rather than an IDeviceProperty;
        /// the Maker builds it from the channel's transmitter information and current band code,
        /// the Reader from the file's DWT_INFORMATION.
        /// </summary>
        private DwtInformation                          dwtInformation  = null;
        private IDeviceProperty<TransmitterTypeInfo>    transmitterType = null;
        private IDeviceProperty<string>                 transmitterName = null;
        private IDeviceProperty<PowerSave>              powerSave       = null;
        private IDeviceProperty<RFPowerInfo>            rFPower         = null;
        private IDeviceProperty<InputLevelStatus>       inputLevel      = null;
        private IDeviceProperty<int>                    attStatus       = null;
        private IDeviceProperty<ushort>                 lcf             = null;
        private IDeviceProperty<PhantomStatus>          phantomStatus   = null;
        private IDeviceProperty<UptimeInfo>             time            = null;
        private IDeviceProperty<InternalSG>             internalSG      = null;
        private IDeviceProperty<TXLock>                 valueLock       = null;
        private IDeviceProperty<PowerSWState>           powerSWState    = null;
        private IDeviceProperty<BatteryDisplayMode>     batteryDisplay  = null;

        public DwtInformation DwtInformation
        {
            get
            {
                lock(this)
                {
                    return this.dwtInformation;
                }
            }

            // The lock covers one read or write only; code that reads several properties in a row
            // can see some from before and some from after another thread's updates.
            set
            {
                lock(this)
                {
                    if(this.dwtInformation != value)
                    {
                        this.dwtInformation = value;
                    }
                }
            }
        }

        /// <summary>
        /// Set to a ReadOnlyDeviceProperty wrapping the channel's property in the Maker, or built
        /// from the file's transmitter type plus a name from the online type name provider in the
        /// Reader.
        /// </summary>
        public IDeviceProperty<TransmitterTypeInfo> TransmitterType
        {
            get
            {
                lock(this)
                {
                    return this.transmitterType;
                }
            }

            set
            {
                lock(this)
                {
                    // For IDeviceProperty values this != compares references, so setting a new
                    // wrapper object always replaces the old one even if it holds the same value.
                    if(this.transmitterType != value)
                    {
                        this.transmitterType = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, this holds a ReadOnlyDeviceNameProperty that is editable only when the
        /// stored name is empty.
        /// </summary>
        public IDeviceProperty<string> TransmitterName
        {
            get
            {
                lock(this)
                {
                    return this.transmitterName;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.transmitterName != value)
                    {
                        this.transmitterName = value;
                    }
                }
            }
        }

        public IDeviceProperty<PowerSave> PowerSave
        {
            get
            {
                lock(this)
                {
                    return this.powerSave;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.powerSave != value)
                    {
                        this.powerSave = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, combines the stored RF power mode and value into one RFPowerInfo.
        /// </summary>
        public IDeviceProperty<RFPowerInfo> RFPower
        {
            get
            {
                lock(this)
                {
                    return this.rFPower;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.rFPower != value)
                    {
                        this.rFPower = value;
                    }
                }
            }
        }

        public IDeviceProperty<InputLevelStatus> InputLevel
        {
            get
            {
                lock(this)
                {
                    return this.inputLevel;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.inputLevel != value)
                    {
                        this.inputLevel = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, this holds a ReadOnlyAttStatusProperty whose editability depends on the
        /// input level status; from a channel it is set through SetAttStatus rather than a plain
        /// wrapper.
        /// </summary>
        public IDeviceProperty<int> AttStatus
        {
            get
            {
                lock(this)
                {
                    return this.attStatus;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.attStatus != value)
                    {
                        this.attStatus = value;
                    }
                }
            }
        }

        #region ITransmitterSettings Members

        /// <summary>
        /// From a file, the value is the stored LCF passed through LcfCoder.Decode.
        /// </summary>
        public IDeviceProperty<ushort> Lcf
        {
            get
            {
                lock (this)
                {
                    return this.lcf;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.lcf != value)
                    {
                        this.lcf = value;
                    }
                }
            }
        }

        #endregion

        public IDeviceProperty<PhantomStatus> PhantomStatus
        {
            get
            {
                lock(this)
                {
                    return this.phantomStatus;
                }
            }

            set
            {
                lock(this)
                {
                    if(this.phantomStatus != value)
                    {
                        this.phantomStatus = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, built from the stored hour and minute values as an UptimeInfo.
        /// </summary>
        public IDeviceProperty<UptimeInfo> Time
        {
            get
            {
                lock (this)
                {
                    return this.time;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.time != value)
                    {
                        this.time = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, a true Internal_SG flag becomes 1kHz and false becomes Off.
        /// </summary>
        public IDeviceProperty<InternalSG> InternalSG
        {
            get
            {
                lock (this)
                {
                    return this.internalSG;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.internalSG != value)
                    {
                        this.internalSG = value;
                    }
                }
            }
        }

        /// <summary>
        /// The backing field is named valueLock because lock is a C# keyword and can't serve as a
        /// plain identifier.
        /// </summary>
        public IDeviceProperty<TXLock> Lock
        {
            get
            {
                lock (this)
                {
                    return this.valueLock;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.valueLock != value)
                    {
                        this.valueLock = value;
                    }
                }
            }
        }

        /// <summary>
        /// From a file, the stored Power_SW_State flag maps true to On and false to Off.
        /// </summary>
        public IDeviceProperty<PowerSWState> PowerSWState
        {
            get
            {
                lock (this)
                {
                    return this.powerSWState;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.powerSWState != value)
                    {
                        this.powerSWState = value;
                    }
                }
            }
        }

        public IDeviceProperty<BatteryDisplayMode> BatteryDisplay
        {
            get
            {
                lock (this)
                {
                    return this.batteryDisplay;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.batteryDisplay != value)
                    {
                        this.batteryDisplay = value;
                    }
                }
            }
        }
    }
}
