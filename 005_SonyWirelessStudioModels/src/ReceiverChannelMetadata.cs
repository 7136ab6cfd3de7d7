/*
 * Holds the latest status values for one device channel as properties guarded by this object's
 * monitor that tell bindings when they change. Each setter locks, compares the new value with the
 * stored one, stores it only if it differs, and raises PropertyChanged after the lock is released.
 * OtherRemoteSetting is a composite whose parts are also exposed as OtherRemoteSettingFlgVersion,
 * InternalSG, PowerSWLock and PowerSWState, and a write through either side notifies both names.
 * RFPowerInfo fans out the same way into RFPowerMode and RFPowerValue. TransmitterType and
 * MetaSync log their transitions with DeviceChannelID as context, and DeviceChannelID itself
 * notifies nothing.
 */
using GalaSoft.MvvmLight;
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using log4net;
using System.Reflection;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.Fundamental;

namespace Sony.WirelessStudio.Models
{
    /// <seealso cref="GalaSoft.MvvmLight.ObservableObject" />
    /// <seealso cref="Sony.WirelessStudio.ModelInterfaces.IReceiverChannelMetadata" />
    internal class ReceiverChannelMetadata : ObservableObject, IReceiverChannelMetadata
    {
        /// <summary>
        /// 255 lies outside what the device normally reports, so the first real value always
        /// differs from it and raises a change. The same holds for the other enum fields set to
        /// their 255 member (Unknown, None or NoFunction) below.
        /// </summary>
        private InputLevelStatus inputLevelStatus = InputLevelStatus.Unknown;

        /// <summary>
        /// Starts at Defaults.BatteryStatus rather than the byte default that the other byte fields
        /// use. BatteryStatus therefore notifies on the first report only if that report differs
        /// from this starting value.
        /// </summary>
        private byte batteryStatus = Defaults.BatteryStatus;

        private PowerSWState powerSWState = PowerSWState.None;
        private PhantomStatus phantomStatus = PhantomStatus.Unknown;
        private EncryptionMode encryptionMode = EncryptionMode.NoFunction;
        private BatteryDisplayMode batteryDisplayMode = BatteryDisplayMode.None;
        private RXSearch rxSearch = RXSearch.None;
        private SettingLock settingLock = SettingLock.None;
        private RFPower rfPowerMode = RFPower.Unknown;
        private RFPowerInfo rfPowerInfo = RFPowerInfo.Void;
        private PowerSave powerSave = PowerSave.Unknown;
        /// <summary>
        /// Starts as DeviceChannelIdentifier.Empty, so any transition that TransmitterType or
        /// MetaSync logs before DeviceChannelID is assigned carries that empty identifier.
        /// </summary>
        private DeviceChannelIdentifier deviceChannelID = DeviceChannelIdentifier.Empty;


        /// <summary>
        /// One logger serves all instances and is named from the declaring type that reflection
        /// reports while the static field is initialized.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// <c>InputLevelStatus</c> の値を取得または設定します。
        /// </summary>
        /// <value>
        /// <c>InputLevelStatus</c> の値 (<see cref="InputLevelStatus"/>)。
        /// </value>
        public InputLevelStatus InputLevelStatus
        {
            get
            {
                // Getters take the same monitor as every setter, so a read waits for a setter that
                // is mid-update. This matters most where one setter changes several fields
                // together, as OtherRemoteSetting and RFPowerInfo do.
                lock (this)
                {
                    return this.inputLevelStatus;
                }
            }

            set
            {
                // The flag carries the outcome out of the lock, so RaisePropertyChanged runs only
                // after the monitor is released and subscriber code never executes while this
                // object is locked. Every other setter here keeps this same compare, store, then
                // notify order.
                var changed = false;
                lock (this)
                {
                    // Assigning the value already held does nothing: nothing is stored and no
                    // notification goes out, so a device that keeps reporting the same status does
                    // not keep waking bindings.
                    if (this.inputLevelStatus != value)
                    {
                        this.inputLevelStatus = value;
                        changed = true;
                    }
                }

                if (changed)
                {
                    this.RaisePropertyChanged("InputLevelStatus");
                }
            }
        }


        /// <summary>
        /// Starts at 0 like the other numeric fields without an initializer. A first AudioPeak
        /// report of 0 therefore matches the field and raises nothing, and a binding that reads the
        /// property still gets 0.
        /// </summary>
        private byte audioPeak;
        /// <summary>
        /// ピーク音量
        /// </summary>
        public byte AudioPeak
        {
            get
            {
                lock(this)
                {
                    return this.audioPeak;
                }
            }
            set
            {
                bool changed = false;
                lock(this)
                {
                    if (audioPeak != value)
                    {
                        this.audioPeak = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("AudioPeak");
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
                lock(this)
                {
                    return this.batteryAlerm;
                }
            }
            set
            {
                bool changed = false;
                lock(this)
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


        private bool isPowerSourceExternal;
        public bool IsPowerSourceExternal
        {
            get
            {
                lock (this)
                {
                    return this.isPowerSourceExternal;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.isPowerSourceExternal != value)
                    {
                        this.isPowerSourceExternal = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("IsPowerSourceExternal");
            }
        }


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
                    // String != compares text, not references. An equal value arriving as a new
                    // string instance raises nothing, while null and an empty string count as
                    // different and do notify.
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
        /// Held as ushort, so any value from 0 to 65535 is stored as given with no range check.
        /// </summary>
        private ushort lcf;

        public ushort Lcf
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
                bool changed = false;
                lock (this)
                {
                    if (this.lcf != value)
                    {
                        this.lcf = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("Lcf");
            }
        }


        private byte timeHour;

        /// <summary>
        /// Hour and minutes are separate properties with separate notifications, so between the two
        /// assignments a subscriber can see the new hour beside the old minutes. For example, 9:59
        /// moving to 10:00 can briefly read 10:59 if the hour is set first.
        /// </summary>
        public byte TimeHour
        {
            get
            {
                lock (this)
                {
                    return this.timeHour;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.timeHour != value)
                    {
                        this.timeHour = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("TimeHour");
            }
        }


        private byte timeMinutes;

        public byte TimeMinutes
        {
            get
            {
                lock (this)
                {
                    return this.timeMinutes;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.timeMinutes != value)
                    {
                        this.timeMinutes = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("TimeMinutes");
            }
        }


        private int attStatus;
        /// <summary>
        /// Stored as int, so unlike the byte fields it accepts negative values, and these count as
        /// changes like any other value.
        /// </summary>
        public int AttStatus
        {
            get
            {
                lock (this)
                {
                    return this.attStatus;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.attStatus != value)
                    {
                        this.attStatus = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("AttStatus");
            }
        }


        /// <summary>
        /// Composite setting. OtherRemoteSettingFlgVersion, InternalSG and PowerSWLock read and
        /// write inside this field instead of keeping copies. PowerSWState instead keeps its own
        /// field, which is kept in step with this one in both directions.
        /// </summary>
        private OtherRemoteSetting otherRemoteSetting;
        public OtherRemoteSetting OtherRemoteSetting
        {
            get
            {
                lock (this)
                {
                    return this.otherRemoteSetting;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // The != that OtherRemoteSetting supplies decides whether a new composite
                    // counts as changed. When it reports no change, powerSWState is left alone and
                    // nothing is raised.
                    if (this.otherRemoteSetting != value)
                    {
                        this.otherRemoteSetting = value;
                        // Mirrors the composite's switch flag into powerSWState, which is all the
                        // PowerSWState getter reads: true maps to On and anything else to Off.
                        // Doing this inside the same lock keeps any reader from seeing the new
                        // composite beside the old switch state.
                        this.powerSWState = value.PowerSWState == true ? PowerSWState.On : PowerSWState.Off;
                        changed = true;
                    }
                }
                if (changed)
                {
                    // All five names are raised whenever the composite differs, even if a given
                    // part such as InternalSG kept its old value, because each of those properties
                    // is read from or derived from this one field.
                    RaisePropertyChanged("OtherRemoteSetting");
                    RaisePropertyChanged("OtherRemoteSettingFlgVersion");
                    RaisePropertyChanged("InternalSG");
                    RaisePropertyChanged("PowerSWLock");
                    RaisePropertyChanged("PowerSWState");
                }
            }
        }


        public byte OtherRemoteSettingFlgVersion
        {
            get
            {
                lock (this)
                {
                    // The flag version is exposed and compared as a raw byte, so callers of this
                    // property never handle FlgVersionType directly.
                    return (byte)otherRemoteSetting.FlgVersion;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if ((byte)this.otherRemoteSetting.FlgVersion != value)
                    {
                        // The byte is cast to FlgVersionType with no range check. C# permits any
                        // value for an enum, so every byte from 0 to 255 is stored as given,
                        // whether or not it matches a named member.
                        this.otherRemoteSetting.FlgVersion = (OtherRemoteSetting.FlgVersionType)value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    // OtherRemoteSetting is raised too because the composite's content changed,
                    // even though the field was updated in place rather than replaced.
                    RaisePropertyChanged("OtherRemoteSettingFlgVersion");
                    RaisePropertyChanged("OtherRemoteSetting");
                }
            }
        }


        public InternalSG InternalSG
        {
            get
            {
                lock (this)
                {
                    return this.otherRemoteSetting.InternalSG;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.otherRemoteSetting.InternalSG != value)
                    {
                        // Writes into the composite, so the OtherRemoteSetting notification below
                        // goes out together with InternalSG.
                        this.otherRemoteSetting.InternalSG = value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged("InternalSG");
                    RaisePropertyChanged("OtherRemoteSetting");
                }
            }
        }


        public bool PowerSWLock
        {
            get
            {
                lock (this)
                {
                    return this.otherRemoteSetting.PowerSWLock;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // Like InternalSG, this writes into the composite and then raises both
                    // PowerSWLock and OtherRemoteSetting, but it leaves powerSWState alone.
                    if (this.otherRemoteSetting.PowerSWLock != value)
                    {
                        this.otherRemoteSetting.PowerSWLock = value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged("PowerSWLock");
                    RaisePropertyChanged("OtherRemoteSetting");
                }
            }
        }


        public PowerSWState PowerSWState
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
                bool changed = false;
                lock (this)
                {
                    if (this.powerSWState != value)
                    {
                        this.powerSWState = value;
                        // Writes the switch back into the composite so both views agree. Only On
                        // becomes true, so None and Off both become false, and the composite
                        // setter later maps that false to Off. A state other than On or Off
                        // therefore does not survive a round trip through OtherRemoteSetting.
                        this.otherRemoteSetting.PowerSWState = value == PowerSWState.On ? true : false;
                        changed = true;
                    }
                }
                if (changed)
                {
                    RaisePropertyChanged("PowerSWState");
                    RaisePropertyChanged("OtherRemoteSetting");
                }
            }
        }


        /// <summary>
        /// Starts at the type's default value, so a first report equal to that default neither logs
        /// nor notifies.
        /// </summary>
        private TransmitterType transmitterType;
        public TransmitterType TransmitterType
        {
            get
            {
                lock (this)
                {
                    return this.transmitterType;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.transmitterType != value)
                    {
                        // The log runs before the assignment, so the first placeholder shows the
                        // old type. Reading DeviceChannelID re-enters this object's monitor, which
                        // Monitor allows on the thread that already holds it.
                        Log.InfoFormat("[{0}] -> [{1}] : {2}", this.transmitterType, value, this.DeviceChannelID);
                        this.transmitterType = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("TransmitterType");
            }
        }


        private byte batteryAlarmTime;
        public byte BatteryAlarmTime
        {
            get
            {
                lock (this)
                {
                    return this.batteryAlarmTime;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.batteryAlarmTime != value)
                    {
                        this.batteryAlarmTime = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("BatteryAlarmTime");
            }
        }


        public PhantomStatus PhantomStatus
        {
            get
            {
                lock (this)
                {
                    return this.phantomStatus;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.phantomStatus != value)
                    {
                        this.phantomStatus = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("PhantomStatus");
            }
        }


        public EncryptionMode EncryptionMode
        {
            get
            {
                lock (this)
                {
                    return this.encryptionMode;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.encryptionMode != value)
                    {
                        this.encryptionMode = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("EncryptionMode");
            }
        }


        private SamplingFrequency samplingFrequency;
        /// <summary>
        /// Like transmitterType, this starts at the type's default, and a first report of that
        /// default is treated as no change.
        /// </summary>
        public SamplingFrequency SamplingFrequency
        {
            get
            {
                lock (this)
                {
                    return this.samplingFrequency;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.samplingFrequency != value)
                    {
                        this.samplingFrequency = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("SamplingFrequency");
            }
        }


        private float delaySamples;
        public float DelaySamples
        {
            get
            {
                lock (this)
                {
                    return this.delaySamples;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    // Float != follows IEEE rules. Assigning NaN counts as a change every time
                    // because NaN never equals itself, so each NaN report raises DelaySamples
                    // again, while 0.0 and -0.0 compare equal and raise nothing.
                    if (this.delaySamples != value)
                    {
                        this.delaySamples = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("DelaySamples");
            }
        }


        public BatteryDisplayMode BatteryDisplayMode
        {
            get
            {
                lock (this)
                {
                    return this.batteryDisplayMode;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.batteryDisplayMode != value)
                    {
                        this.batteryDisplayMode = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("BatteryDisplayMode");
            }
        }


        public RXSearch RXSearch
        {
            get
            {
                lock (this)
                {
                    return this.rxSearch;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.rxSearch != value)
                    {
                        this.rxSearch = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("RXSearch");
            }
        }


        public SettingLock SettingLock
        {
            get
            {
                lock (this)
                {
                    return this.settingLock;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.settingLock != value)
                    {
                        this.settingLock = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("SettingLock");
            }
        }


        private uint symbolRate;
        public uint SymbolRate
        {
            get
            {
                lock (this)
                {
                    return this.symbolRate;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.symbolRate != value)
                    {
                        this.symbolRate = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("SymbolRate");
            }
        }


        private string transmitterName;
        public string TransmitterName
        {
            get
            {
                lock (this)
                {
                    return this.transmitterName;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.transmitterName != value)
                    {
                        this.transmitterName = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("TransmitterName");
            }
        }


        private string firmwareVersion;
        public string FirmwareVersion
        {
            get
            {
                lock (this)
                {
                    return this.firmwareVersion;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.firmwareVersion != value)
                    {
                        this.firmwareVersion = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("FirmwareVersion");
            }
        }


        private string codecVersion;
        public string CodecVersion
        {
            get
            {
                lock (this)
                {
                    return this.codecVersion;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.codecVersion != value)
                    {
                        this.codecVersion = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("CodecVersion");
            }
        }


        /// <summary>
        /// Also written by the RFPowerInfo setter, which raises RFPowerMode itself. A direct write
        /// here notifies only RFPowerMode and not RFPowerInfo.
        /// </summary>
        public RFPower RFPowerMode
        {
            get
            {
                lock (this)
                {
                    return this.rfPowerMode;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.rfPowerMode != value)
                    {
                        this.rfPowerMode = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("RFPowerMode");
            }
        }


        private ushort rfPowerValue;
        public ushort RFPowerValue
        {
            get
            {
                lock (this)
                {
                    return this.rfPowerValue;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.rfPowerValue != value)
                    {
                        this.rfPowerValue = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("RFPowerValue");
            }
        }


        /// <summary>
        /// The info feeds RFPowerMode and RFPowerValue only at the moment it is set. Assigning
        /// either of those directly leaves rfPowerInfo untouched, so RFPowerInfo can then report a
        /// mode or value that the other two no longer show.
        /// </summary>
        public RFPowerInfo RFPowerInfo
        {
            get
            {
                lock (this)
                {
                    return this.rfPowerInfo;
                }
            }
            set
            {
                var changed = false;
                lock (this)
                {
                    if (this.rfPowerInfo != value)
                    {
                        this.rfPowerInfo = value;
                        // Copies mode and value from the just-stored info inside the same lock, so
                        // the three fields change as one step. For example, an info whose Value is
                        // 40 leaves RFPowerValue at 40, whatever it held before.
                        this.rfPowerMode = rfPowerInfo.Mode;
                        this.rfPowerValue = rfPowerInfo.Value;
                        changed = true;
                    }
                }
                // RFPowerMode and RFPowerValue are announced as well, so their bindings follow
                // this path too.
                if (changed)
                {
                    // All three names are raised whenever the info differs, even if only its mode
                    // or only its value actually changed.
                    this.RaisePropertyChanged("RFPowerInfo");
                    this.RaisePropertyChanged("RFPowerMode");
                    this.RaisePropertyChanged("RFPowerValue");
                }
            }
        }


        public PowerSave PowerSave
        {
            get
            {
                lock (this)
                {
                    return this.powerSave;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.powerSave != value)
                    {
                        this.powerSave = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("PowerSave");
            }
        }


        /// <summary>
        /// Starts false, so a first true report logs and notifies, while a first false report does
        /// neither.
        /// </summary>
        private bool metaSync;

        public bool MetaSync
        {
            get
            {
                lock (this)
                {
                    return this.metaSync;
                }
            }
            set
            {
                bool changed = false;
                lock (this)
                {
                    if (this.metaSync != value)
                    {
                        // As with TransmitterType, the log runs before the store, so it shows the
                        // old and new flag with the channel identifier, for example [False] ->
                        // [True].
                        Log.InfoFormat("[{0}] -> [{1}] : {2}", this.metaSync, value, this.DeviceChannelID);
                        this.metaSync = value;
                        changed = true;
                    }
                }
                if (changed) RaisePropertyChanged("MetaSync");
            }
        }


        /// <summary>
        /// Assignments here raise no PropertyChanged, so bindings never learn of a new identifier.
        /// Within this class the value only labels the log lines of TransmitterType and MetaSync.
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
                // Uses the same monitor as every other property, but unlike them it has nothing to
                // notify, so the change test only decides whether to store.
                lock (this)
                {
                    if (this.deviceChannelID != value)
                    {
                        this.deviceChannelID = value;
                    }
                }
            }
        }
    }
}
