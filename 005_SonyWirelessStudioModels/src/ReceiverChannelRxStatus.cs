/*
 * Holds the latest receive-side status of one receiver channel as a set of thread-safe properties
 * that report their changes. Each property pairs a private field with a getter that reads it under
 * a lock on the instance and a setter that compares and stores under the same lock. The setter
 * then raises PropertyChanged only when the stored value actually changed. The notification is
 * raised after the lock is released, so listeners run without holding it. No setter reads or
 * updates another property, so callers may write them in any order. Fields start at defaults such
 * as zero, NoFunction or Unknown until the first write.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Internal to this assembly, so outside code reaches it through IReceiverChannelRxStatus.
    /// ObservableObject supplies RaisePropertyChanged, which every setter calls with a literal
    /// name; that name has to match the property exactly, or a binding will not pick up the change.
    /// Every accessor locks on the instance itself, so any other code that locks this same object
    /// waits on the same monitor as these getters and setters.
    /// </summary>
    internal class ReceiverChannelRxStatus : ObservableObject, IReceiverChannelRxStatus
    {
        /// <summary>
        /// No initializer, so RFAlert starts at its enum's default (zero) value. Most enum fields
        /// here start at NoFunction instead. Writing that zero value first therefore raises no
        /// notification.
        /// </summary>
        private RFAlert rfAlert;
        private bool qlLow;
        /// <summary>
        /// Starts from the shared default in Fundamental.Constants.Defaults rather than false. A
        /// first write equal to that default leaves the field unchanged and raises nothing.
        /// </summary>
        private bool afPeakAlert = Fundamental.Constants.Defaults.AFPeakAlert;
        /// <summary>
        /// These byte status codes start at 0. A device update that reports 0 therefore raises no
        /// PropertyChanged, because the setter sees no change.
        /// </summary>
        private byte rxAlert = 0;
        private byte rxError = 0;
        /// <summary>
        /// The enum-typed fields start at their NoFunction member, so the user interface can tell "not
        /// yet reported" apart from a real device value until the first update overwrites them.
        /// </summary>
        private ScanMode scanMode = ScanMode.NoFunction;
        private DiversitySel diversitySel = DiversitySel.NoFunction;
        /// <summary>
        /// The selector and the four per-branch readings A to D all start at 0. They accept any
        /// byte from 0 to 255 exactly as given; nothing here scales, clamps or checks them against
        /// each other.
        /// </summary>
        private byte rssiSel = 0;
        private byte rssiA = 0;
        private byte rssiB = 0;
        private byte rssiC = 0;
        private byte rssiD = 0;
        /// <summary>
        /// _QL, _GP and _CH have no initializer and start at 0, so a first report of 0 for any of
        /// them is silent.
        /// </summary>
        private ushort _QL;
        /// <summary>
        /// Starts at InvalidRawValue, the byte the device sends for an invalid level; the display
        /// side's InvalidValue is that value negated, so code that reads AFLevel has to flip the sign
        /// to compare it with InvalidValue.
        /// </summary>
        private byte afLevel = AFLevelConstants.InvalidRawValue;
        private byte _GP;
        private ushort _CH;
        private EncryptionMode encryptionMode = EncryptionMode.NoFunction;
        /// <summary>
        /// password starts null, while _channelLabel starts empty. The string setters compare by
        /// value, so null and empty count as different, and moving from one to the other raises a
        /// notification.
        /// </summary>
        private string password;
        private AnalogOutputLevel analogOutputLevel = AnalogOutputLevel.NoFunction;
        /// <summary>
        /// afPeakLevel and the ten hold fields below start at 0. Each has its own property, and
        /// none is computed from the live RSSI fields in this class.
        /// </summary>
        private byte afPeakLevel = 0;
        private byte rssiDiverMaxHold = 0;
        private byte rssiDiverMinHold = 0;
        private byte rssiAMaxHold = 0;
        private byte rssiAMinHold = 0;
        private byte rssiBMaxHold = 0;
        private byte rssiBMinHold = 0;
        private byte rssiCMaxHold = 0;
        private byte rssiCMinHold = 0;
        private byte rssiDMaxHold = 0;
        private byte rssiDMinHold = 0;
        /// <summary>
        /// Starts null and is stored exactly as assigned, with no parsing or format check.
        /// </summary>
        private string rmuIPAddress;
        private UnbalOutAtt unbalOutAtt = UnbalOutAtt.NoFunction;
        private GroundLift groundLift = GroundLift.NoFunction;
        /// <summary>
        /// Kept apart from rxAlert. No code here derives either value from the other, so the two
        /// can hold any combination that callers write.
        /// </summary>
        private byte maskedRXAlert = 0;
        private CodecMode codecMode = CodecMode.NoFunction;
        /// <summary>
        /// Starts at Unknown rather than NoFunction, so code checking for "not yet reported" has to
        /// test the member this particular field uses.
        /// </summary>
        private BandCode bandCode = BandCode.Unknown;
        private byte afOutputSetting = 0;
        /// <summary>
        /// Unknown until the device reports its AF output.
        /// </summary>
        private AFOutput afOutput = AFOutput.Unknown;
        /// <summary>
        /// output1Level and autoFreqChangeStatus have no initializer and start at their enum's zero
        /// value.
        /// </summary>
        private Output1Level output1Level;
        private AutoFreqChangeStatus autoFreqChangeStatus;
        /// <summary>
        /// Both mismatch flags start false and change only through their own setters.
        /// </summary>
        private bool encryptionUnmatch = false;
        private bool codecModeUnmatch = false;
        private string _channelLabel = string.Empty;


        /// <summary>
        /// The getter and setter share the instance lock, so a read never interleaves with the
        /// setter's compare-and-store from another thread.
        /// </summary>
        public RFAlert RFAlert
        {
            get
            {
                lock (this)
                {
                    return this.rfAlert;
                }
            }
            set
            {
                // The flag is set inside the lock but read after it. This lets the event be raised
                // without holding the lock, so a handler that blocks on another thread needing
                // this object cannot stall it.
                var propertyChanged = false;

                lock (this)
                {
                    // An equal value skips both the store and the event. For example, setting the
                    // same alert twice in a row raises PropertyChanged once.
                    if (this.rfAlert != value)
                    {
                        this.rfAlert = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    // The event carries only the property name. A handler that reads RFAlert gets
                    // whatever is stored now, which another thread may already have replaced
                    // between the unlock and this call.
                    this.RaisePropertyChanged("RFAlert");
                }
            }
        }

        /// <summary>
        /// A boolean flag stored separately from QL; this setter never reads or writes _QL.
        /// </summary>
        public bool QLLow
        {
            get
            {
                lock (this)
                {
                    return this.qlLow;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.qlLow != value)
                    {
                        this.qlLow = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("QLLow");
                }
            }
        }

        /// <summary>
        /// Holds the flag exactly as written. It is not derived from AFPeakLevel, and changing one
        /// raises no event for the other.
        /// </summary>
        public bool AFPeakAlert
        {
            get
            {
                lock (this)
                {
                    return this.afPeakAlert;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.afPeakAlert != value)
                    {
                        this.afPeakAlert = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AFPeakAlert");
                }
            }
        }

        /// <summary>
        /// A plain flag set by callers. Nothing in this class compares EncryptionMode with anything
        /// to compute it.
        /// </summary>
        public bool EncryptionUnmatch
        {
            get
            {
                lock (this)
                {
                    return this.encryptionUnmatch;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.encryptionUnmatch != value)
                    {
                        this.encryptionUnmatch = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("EncryptionUnmatch");
                }
            }
        }

        /// <summary>
        /// Likewise a flag set by callers; it is not computed from CodecMode here.
        /// </summary>
        public bool CodecModeUnmatch
        {
            get
            {
                lock (this)
                {
                    return this.codecModeUnmatch;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.codecModeUnmatch != value)
                    {
                        this.codecModeUnmatch = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("CodecModeUnmatch");
                }
            }
        }

        /// <summary>
        /// A raw byte from 0 to 255. For example, setting 3 after 0 stores 3 and raises "RXAlert",
        /// and setting 3 again does nothing.
        /// </summary>
        public byte RXAlert
        {
            get
            {
                lock (this)
                {
                    return this.rxAlert;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rxAlert != value)
                    {
                        this.rxAlert = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RXAlert");
                }
            }
        }

        /// <summary>
        /// An error byte kept independently of RXAlert. Writing one never notifies for the other.
        /// </summary>
        public byte RXError
        {
            get
            {
                lock (this)
                {
                    return this.rxError;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rxError != value)
                    {
                        this.rxError = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RXError");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number, so only a different member gets stored
        /// and raises "ScanMode".
        /// </summary>
        public ScanMode ScanMode
        {
            get
            {
                lock (this)
                {
                    return this.scanMode;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.scanMode != value)
                    {
                        this.scanMode = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("ScanMode");
                }
            }
        }

        /// <summary>
        /// Starts at NoFunction. Writing NoFunction back later is treated as no change, so the
        /// event fires only when a real selection differs from the stored one.
        /// </summary>
        public DiversitySel DiversitySel
        {
            get
            {
                lock (this)
                {
                    return this.diversitySel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.diversitySel != value)
                    {
                        this.diversitySel = value;
                        propertyChanged = true;

                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("DiversitySel");
                }
            }
        }

        /// <summary>
        /// Stored as a raw byte. Nothing here checks it against the four branch readings or against
        /// DiversitySel.
        /// </summary>
        public byte RssiSel
        {
            get
            {
                lock (this)
                {
                    return this.rssiSel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiSel != value)
                    {
                        this.rssiSel = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiSel");
                }
            }
        }

        /// <summary>
        /// Each branch reading from A to D has its own field and notification. Updating all four
        /// can raise up to four separate events, one for each value that changed, each after its
        /// own lock is released.
        /// </summary>
        public byte RssiA
        {
            get
            {
                lock (this)
                {
                    return this.rssiA;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiA != value)
                    {
                        this.rssiA = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiA");
                }
            }
        }

        /// <summary>
        /// Same compare-then-notify steps as RssiA; a change raises only "RssiB".
        /// </summary>
        public byte RssiB
        {
            get
            {
                lock (this)
                {
                    return this.rssiB;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiB != value)
                    {
                        this.rssiB = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiB");
                }
            }
        }

        /// <summary>
        /// Same steps for branch C; a change raises only "RssiC".
        /// </summary>
        public byte RssiC
        {
            get
            {
                lock (this)
                {
                    return this.rssiC;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiC != value)
                    {
                        this.rssiC = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiC");
                }
            }
        }

        /// <summary>
        /// Same steps for branch D; a change raises only "RssiD".
        /// </summary>
        public byte RssiD
        {
            get
            {
                lock (this)
                {
                    return this.rssiD;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiD != value)
                    {
                        this.rssiD = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiD");
                }
            }
        }

        /// <summary>
        /// A ushort, so values up to 65535 fit. The value is compared and stored unchanged, and it
        /// never updates QLLow.
        /// </summary>
        public ushort QL
        {
            get
            {
                lock (this)
                {
                    return this._QL;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this._QL != value)
                    {
                        this._QL = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("QL");
                }
            }
        }

        /// <summary>
        /// Stored and returned raw. The setter treats InvalidRawValue like any other byte, so
        /// writing it after a real level stores it and raises "AFLevel" as an ordinary change.
        /// </summary>
        public byte AFLevel
        {
            get
            {
                lock (this)
                {
                    return this.afLevel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.afLevel != value)
                    {
                        this.afLevel = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AFLevel");
                }
            }
        }

        /// <summary>
        /// A byte from 0 to 255, while CH below is a ushort. A caller updating both gets two
        /// events, and in between only one of the two has changed.
        /// </summary>
        public byte GP
        {
            get
            {
                lock (this)
                {
                    return this._GP;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this._GP != value)
                    {
                        this._GP = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("GP");
                }
            }
        }

        /// <summary>
        /// Compared as a ushort. For example, writing 300 after 299 stores 300 and raises "CH".
        /// </summary>
        public ushort CH
        {
            get
            {
                lock (this)
                {
                    return this._CH;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this._CH != value)
                    {
                        this._CH = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("CH");
                }
            }
        }


        /// <summary>
        /// Starts at NoFunction, so the first mode reported by a device raises the event unless
        /// that mode is NoFunction itself.
        /// </summary>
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
                var propertyChanged = false;

                lock (this)
                {
                    if (this.encryptionMode != value)
                    {
                        this.encryptionMode = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("EncryptionMode");
                }
            }
        }

        /// <summary>
        /// The string is kept exactly as assigned. Comparison is by string content, so assigning a
        /// different string object with the same text raises nothing.
        /// </summary>
        public string Password
        {
            get
            {
                lock (this)
                {
                    return this.password;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.password != value)
                    {
                        this.password = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Starts at NoFunction and follows the same compare, store and notify steps as the other
        /// enum properties.
        /// </summary>
        public AnalogOutputLevel AnalogOutputLevel
        {
            get
            {
                lock (this)
                {
                    return this.analogOutputLevel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.analogOutputLevel != value)
                    {
                        this.analogOutputLevel = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AnalogOutputLevel");
                }
            }
        }

        /// <summary>
        /// A raw byte level kept independent of AFLevel and AFPeakAlert.
        /// </summary>
        public byte AFPeakLevel
        {
            get
            {
                lock (this)
                {
                    return this.afPeakLevel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.afPeakLevel != value)
                    {
                        this.afPeakLevel = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AFPeakLevel");
                }
            }
        }

        /// <summary>
        /// The hold values are plain stored bytes. The setters never compare a max against its min
        /// or against the live readings, so a min above its max is accepted as written.
        /// </summary>
        public byte RssiDiverMaxHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiDiverMaxHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiDiverMaxHold != value)
                    {
                        this.rssiDiverMaxHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiDiverMaxHold");
                }
            }
        }

        /// <summary>
        /// The diversity minimum hold; it notifies only "RssiDiverMinHold".
        /// </summary>
        public byte RssiDiverMinHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiDiverMinHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiDiverMinHold != value)
                    {
                        this.rssiDiverMinHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiDiverMinHold");
                }
            }
        }

        /// <summary>
        /// The eight per-branch hold properties follow the same rule. Each setter notifies only its
        /// own name, so resetting all holds raises one event per value that actually changed.
        /// </summary>
        public byte RssiAMaxHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiAMaxHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiAMaxHold != value)
                    {
                        this.rssiAMaxHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiAMaxHold");
                }
            }
        }

        /// <summary>
        /// The minimum hold for branch A; it is independent of RssiAMaxHold.
        /// </summary>
        public byte RssiAMinHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiAMinHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiAMinHold != value)
                    {
                        this.rssiAMinHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiAMinHold");
                }
            }
        }

        /// <summary>
        /// The maximum hold for branch B.
        /// </summary>
        public byte RssiBMaxHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiBMaxHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiBMaxHold != value)
                    {
                        this.rssiBMaxHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiBMaxHold");
                }
            }
        }

        /// <summary>
        /// The minimum hold for branch B.
        /// </summary>
        public byte RssiBMinHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiBMinHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiBMinHold != value)
                    {
                        this.rssiBMinHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiBMinHold");
                }
            }
        }

        /// <summary>
        /// The maximum hold for branch C.
        /// </summary>
        public byte RssiCMaxHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiCMaxHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiCMaxHold != value)
                    {
                        this.rssiCMaxHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiCMaxHold");
                }
            }
        }

        /// <summary>
        /// The minimum hold for branch C.
        /// </summary>
        public byte RssiCMinHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiCMinHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiCMinHold != value)
                    {
                        this.rssiCMinHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiCMinHold");
                }
            }
        }

        /// <summary>
        /// The maximum hold for branch D.
        /// </summary>
        public byte RssiDMaxHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiDMaxHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiDMaxHold != value)
                    {
                        this.rssiDMaxHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiDMaxHold");
                }
            }
        }

        /// <summary>
        /// The minimum hold for branch D, the last of the hold pairs; its notification name is
        /// "RssiDMinHold".
        /// </summary>
        public byte RssiDMinHold
        {
            get
            {
                lock (this)
                {
                    return this.rssiDMinHold;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rssiDMinHold != value)
                    {
                        this.rssiDMinHold = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RssiDMinHold");
                }
            }
        }

        /// <summary>
        /// Compared by string content. Going from the initial null to any string, including an
        /// empty one, counts as a change and raises "RmuIPAddress".
        /// </summary>
        public string RmuIPAddress
        {
            get
            {
                lock (this)
                {
                    return this.rmuIPAddress;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.rmuIPAddress != value)
                    {
                        this.rmuIPAddress = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("RmuIPAddress");
                }
            }
        }

        /// <summary>
        /// An enum here, while the settings model wraps UnbalOutAtt as an int. This property only
        /// stores what callers pass to it.
        /// </summary>
        public UnbalOutAtt UnbalOutAtt
        {
            get
            {
                lock (this)
                {
                    return this.unbalOutAtt;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.unbalOutAtt != value)
                    {
                        this.unbalOutAtt = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("UnbalOutAtt");
                }
            }
        }

        /// <summary>
        /// Starts at NoFunction; only a different member triggers a store and "GroundLift".
        /// </summary>
        public GroundLift GroundLift
        {
            get
            {
                lock (this)
                {
                    return this.groundLift;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.groundLift != value)
                    {
                        this.groundLift = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("GroundLift");
                }
            }
        }

        /// <summary>
        /// Holds whatever byte callers write. It is not computed by applying any mask to RXAlert
        /// inside this class.
        /// </summary>
        public byte MaskedRXAlert
        {
            get
            {
                lock (this)
                {
                    return this.maskedRXAlert;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.maskedRXAlert != value)
                    {
                        this.maskedRXAlert = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("MaskedRXAlert");
                }
            }
        }

        /// <summary>
        /// Its value is never compared with other fields here; CodecModeUnmatch stays whatever
        /// callers last set.
        /// </summary>
        public CodecMode CodecMode
        {
            get
            {
                lock (this)
                {
                    return this.codecMode;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.codecMode != value)
                    {
                        this.codecMode = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("CodecMode");
                }
            }
        }

        /// <summary>
        /// Starts at Unknown, so the first reported band raises "BandCode" unless that band is
        /// Unknown.
        /// </summary>
        public BandCode BandCode
        {
            get
            {
                lock (this)
                {
                    return this.bandCode;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.bandCode != value)
                    {
                        this.bandCode = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("BandCode");
                }
            }
        }

        /// <summary>
        /// A raw byte kept apart from the AFOutput enum below. Neither setter touches the other.
        /// </summary>
        public byte AFOutputSetting
        {
            get
            {
                lock (this)
                {
                    return this.afOutputSetting;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.afOutputSetting != value)
                    {
                        this.afOutputSetting = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AFOutputSetting");
                }
            }
        }

        /// <summary>
        /// Starts at Unknown and follows the same compare-then-notify steps.
        /// </summary>
        public AFOutput AFOutput
        {
            get
            {
                lock (this)
                {
                    return this.afOutput;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.afOutput != value)
                    {
                        this.afOutput = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AFOutput");
                }
            }
        }

        /// <summary>
        /// Starts at the enum's zero value, so a first write of that value raises nothing.
        /// </summary>
        public Output1Level Output1Level
        {
            get
            {
                lock (this)
                {
                    return this.output1Level;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.output1Level != value)
                    {
                        this.output1Level = value;
                        propertyChanged = true;
                    }
                }
                if (propertyChanged)
                {
                    this.RaisePropertyChanged("Output1Level");
                }
            }
        }

        /// <summary>
        /// Also starts at its enum's zero value; only a different status raises
        /// "AutoFreqChangeStatus".
        /// </summary>
        public AutoFreqChangeStatus AutoFreqChangeStatus
        {
            get
            {
                lock (this)
                {
                    return this.autoFreqChangeStatus;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    if (this.autoFreqChangeStatus != value)
                    {
                        this.autoFreqChangeStatus = value;
                        propertyChanged = true;
                    }
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("AutoFreqChangeStatus");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string ChannelLabel
        {
            get
            {
                lock (this)
                {
                    return this._channelLabel;
                }
            }
            set
            {
                var propertyChanged = false;

                lock (this)
                {
                    // Unlike the other setters, the store happens unconditionally and only the
                    // event depends on the comparison. Writing an equal string swaps the reference
                    // but raises nothing, so the visible result matches the other properties.
                    propertyChanged = this._channelLabel != value;
                    this._channelLabel = value;
                }

                if (propertyChanged)
                {
                    this.RaisePropertyChanged("ChannelLabel");
                }
            }
        }
    }
}
