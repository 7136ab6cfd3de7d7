/*
 * Holds link and remote status values for one device channel as properties guarded by this
 * object's monitor. Each setter compares under the lock, stores the new value only if it differs,
 * and raises PropertyChanged for that one name after releasing the lock, so subscriber code never
 * runs while the object is locked. No property here feeds another, so a write notifies at most one
 * name. IsLink logs its transitions with DeviceChannelID as context, and DeviceChannelID itself
 * notifies nothing.
 */
using GalaSoft.MvvmLight;
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using log4net;
using System.Reflection;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <seealso cref="GalaSoft.MvvmLight.ObservableObject" />
    /// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IReceiverChannelRmStatus" />
    internal class ReceiverChannelRmStatus : ObservableObject, IReceiverChannelRmStatus
    {


        /// <summary>
        /// Setting and deviceChannelID are the only fields given starting values, and the rest
        /// start at their type defaults. A first report of such a default, say LQI 0 or IsLink
        /// false, therefore matches the field and raises nothing.
        /// </summary>
        private RMSetting setting = RMSetting.Unknown;
        private DeviceChannelIdentifier deviceChannelID = DeviceChannelIdentifier.Empty;


        /// <summary>
        /// Shared by all instances and used only by the IsLink setter.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private LinkQuality linkQuality;
        public LinkQuality LinkQuality
        {
            get
            {
                // Every property shares this one monitor, so a setter on any property briefly
                // blocks readers of all the others on the same instance.
                lock (this)
                {
                    return this.linkQuality;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // Assigning the value already held changes nothing and sends no notification.
                    // Every setter in this class follows this compare, store, then notify order.
                    if (this.linkQuality != value)
                    {
                        this.linkQuality = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("LinkQuality");
            }
        }


        private RMLinkMode linkMode;
        public RMLinkMode LinkMode
        {
            get
            {
                lock (this)
                {
                    return this.linkMode;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.linkMode != value)
                    {
                        this.linkMode = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("LinkMode");
            }
        }


        private bool isLink;
        public bool IsLink
        {
            get
            {
                lock (this)
                {
                    return this.isLink;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.isLink != value)
                    {
                        // The log runs before the store, so the first placeholder is the old
                        // state: a link coming up logs [False] -> [True] with the channel
                        // identifier. Reading DeviceChannelID re-enters the monitor already held,
                        // which Monitor allows.
                        Log.InfoFormat("[{0}] -> [{1}] : {2}", this.isLink, value, this.DeviceChannelID);
                        this.isLink = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("IsLink");
            }
        }


        private byte _LQI;
        public byte LQI
        {
            get
            {
                lock (this)
                {
                    return this._LQI;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // Any byte from 0 to 255 is accepted with no range check, and each distinct
                    // value notifies. A value of 0 right after construction does not, since the
                    // field already starts there.
                    if (this._LQI != value)
                    {
                        this._LQI = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("LQI");
            }
        }


        /// <summary>
        /// Starts at RMSetting.Unknown, so a first report of any other member notifies.
        /// </summary>
        public RMSetting Setting
        {
            get
            {
                lock (this)
                {
                    return this.setting;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.setting != value)
                    {
                        this.setting = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("Setting");
            }
        }


        private byte version;
        public byte Version
        {
            get
            {
                lock (this)
                {
                    return this.version;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.version != value)
                    {
                        this.version = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("Version");
            }
        }


        private bool isSleepDispEnabled;
        public bool IsSleepDispEnabled
        {
            get
            {
                lock (this)
                {
                    return this.isSleepDispEnabled;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.isSleepDispEnabled != value)
                    {
                        this.isSleepDispEnabled = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("IsSleepDispEnabled");
            }
        }


        private string txName;
        public string TXName
        {
            get
            {
                lock (this)
                {
                    return this.txName;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // String != compares text, so the same name in a new string instance raises
                    // nothing, while null and an empty string count as different and do notify.
                    if (this.txName != value)
                    {
                        this.txName = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("TXName");
            }
        }


        private bool batteryAlerm;
        /// <summary>
        /// バッテリ残量アラーム
        /// </summary>
        public bool BatteryAlerm
        {
            get
            {
                lock (this)
                {
                    return this.batteryAlerm;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.batteryAlerm != value)
                    {
                        this.batteryAlerm = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("BatteryAlerm");
            }
        }


        /// <summary>
        /// No starting value is applied here, so the field begins at 0 and a first BatteryStatus
        /// report of 0 raises no notification.
        /// </summary>
        private byte batteryStatus;
        public byte BatteryStatus
        {
            get
            {
                lock (this)
                {
                    return this.batteryStatus;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.batteryStatus != value)
                    {
                        this.batteryStatus = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("BatteryStatus");
            }
        }


        private string batteryVoltage;
        public string BatteryVoltage
        {
            get
            {
                lock (this)
                {
                    return this.batteryVoltage;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.batteryVoltage != value)
                    {
                        this.batteryVoltage = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("BatteryVoltage");
            }
        }


        /// <summary>
        /// Each version byte is stored and notified on its own. The two are not compared with each
        /// other or with Version.
        /// </summary>
        private byte pairingTXVersion;
        public byte PairingTXVersion
        {
            get
            {
                lock (this)
                {
                    return this.pairingTXVersion;
                }
            }
            set
            {
                bool changed = false;
                lock(this)
                {
                    if (this.pairingTXVersion != value)
                    {
                        this.pairingTXVersion = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("PairingTXVersion");
            }
        }


        private byte linkRmuVersion;
        public byte LinkRmuVersion
        {
            get
            {
                lock (this)
                {
                    return this.linkRmuVersion;
                }
            }
            set
            {
                bool changed = false;
                lock(this)
                {
                    if (this.linkRmuVersion != value)
                    {
                        this.linkRmuVersion = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("LinkRmuVersion");
            }
        }

        /// <summary>
        /// Assignments here raise no PropertyChanged, so bindings never see a new identifier. In
        /// this class it serves only as context for the IsLink log line.
        /// </summary>
        internal DeviceChannelIdentifier DeviceChannelID
        {

            get
            {
                lock (this)
                {
                    return this.deviceChannelID;
                }
            }

            set
            {
                lock (this)
                {
                    // The equality test only decides whether to store, since there is no
                    // notification to skip.
                    if (this.deviceChannelID != value)
                    {
                        this.deviceChannelID = value;
                    }
                }
            }
        }
    }
}
