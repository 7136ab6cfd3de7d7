/*
 * Loads one settings file into four in-memory section objects and serves them through several
 * narrow interfaces, writing them back only when asked. The constructor checks the path, fills
 * General through IniFileHelper.ParseFromIni, and validates its Location before it fills Network,
 * WindowStatus and PropertyListLayout the same way, so any instance that exists has passed that
 * check. Each interface accessor reads or writes one property of a section object while holding
 * the monitor on this instance. Save hands all four section objects to IniFileHelper.ExportToIni
 * under the same monitor. Setters change memory only; nothing reaches the file until Save runs.
 */
using System;
using System.IO;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Most members are explicit interface implementations, so they can be reached only through a
    /// cast to one of the five interfaces. The four section getters of IDwlNc return this object
    /// typed as the matching narrower interface. Explicit implementation also lets two members with
    /// the same name and different types live side by side: IDwlNcGeneral.Lock is an int and
    /// IDwlNcPropertyListLayout.Lock is a string.
    /// </summary>
    public class DwlNc : IDwlNc, IDwlNcGeneral, IDwlNcNetwork, IDwlNcWindowStatus, IDwlNcPropertyListLayout
    {
        /// <summary>
        /// Static and readonly, so every instance shares this one name and it cannot be reassigned
        /// at run time; the constructor takes a full path of its own and does not read this field.
        /// </summary>
        public static readonly string DefaultFileName = "DWL_NC.ini";

        /// <summary>
        /// Fails fast on a bad path or an invalid General section. A caller either gets an instance
        /// with all four sections filled or an exception, never a half-built object.
        /// </summary>
        public DwlNc(string filePath)
        {
            // Null is checked before File.Exists because File.Exists returns false for null rather
            // than throwing. Without this check, a null path would surface as the less specific
            // ArgumentException below.
            if (filePath == null)
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // File.Exists also returns false for a path that names a directory or that the process
            // cannot access, so those cases raise this ArgumentException too.
            if (!File.Exists(filePath))
            {
                throw new ArgumentException("The file does not exist.", nameof(filePath));
            }

            // The same path is kept for Save, so changes are always written back to the file they
            // were loaded from.
            FilePath = filePath;

            // General is created and filled first because ValidateGeneral needs its values before
            // the other sections are loaded.
            General = new Sections.General();
            IniFileHelper.ParseFromIni(General, Sections.General.Id, FilePath);

            // ValidateGeneral assigns the message only when it fails, so message stays null on
            // success and is read only on the failure path.
            string message = null;
            // Throwing here stops the constructor before Network, WindowStatus and
            // PropertyListLayout are filled, and no instance is handed back to the caller.
            if (!ValidateGeneral(General, ref message))
            {
                // The first argument is a fixed label for this kind of file; the second carries
                // the reason text set by ValidateGeneral, for example "Invalid location".
                throw new InvalidFileException("DwlNc", message);
            }

            // The remaining three sections are not validated. Whatever values ParseFromIni leaves
            // in them are kept as they are, and their accessors return those values without
            // checks.
            Network = new Sections.Network();
            IniFileHelper.ParseFromIni(Network, Sections.Network.Id, FilePath);

            WindowStatus = new Sections.WindowStatus();
            IniFileHelper.ParseFromIni(WindowStatus, Sections.WindowStatus.Id, FilePath);

            PropertyListLayout = new Sections.PropertyListLayout();
            IniFileHelper.ParseFromIni(PropertyListLayout, Sections.PropertyListLayout.Id, FilePath);
        }

        /// <summary>
        /// Get-only auto-property, assigned once in the constructor; Save depends on it to find the
        /// file again.
        /// </summary>
        private string FilePath { get; }

        /// <summary>
        /// The section properties are get-only, so each object is created once and never replaced.
        /// Every accessor and Save work on the same objects for the life of the instance, which is
        /// why a set followed by Save carries the new value into the export.
        /// </summary>
        private Sections.General General { get; }

        private Sections.Network Network { get; }

        private Sections.WindowStatus WindowStatus { get; }

        private Sections.PropertyListLayout PropertyListLayout { get; }

        /// <summary>
        /// Returning this rather than a separate object means a cast such as ((IDwlNc)x).General
        /// gives the same instance, and the members behind it share the state and the monitor of
        /// this object.
        /// </summary>
        IDwlNcGeneral IDwlNc.General => this;

        IDwlNcNetwork IDwlNc.Network => this;

        IDwlNcWindowStatus IDwlNc.WindowStatus => this;

        IDwlNcPropertyListLayout IDwlNc.PropertyListLayout => this;

        /// <summary>
        /// Writes all four sections back through IniFileHelper.ExportToIni using the path captured
        /// at construction.
        /// </summary>
        void IDwlNc.Save()
        {
            // Holding the monitor for all four exports keeps any accessor from changing a value
            // partway through a save. The monitor is reentrant, so code that already holds it on
            // this thread can call Save without blocking itself.
            lock (this)
            {
                // The export order is General, WindowStatus, Network, PropertyListLayout, which is
                // not the order the constructor loads them in. Network has no setters here, so its
                // values are written back unchanged from what was loaded.
                IniFileHelper.ExportToIni(General, Sections.General.Id, FilePath);
                IniFileHelper.ExportToIni(WindowStatus, Sections.WindowStatus.Id, FilePath);
                IniFileHelper.ExportToIni(Network, Sections.Network.Id, FilePath);
                IniFileHelper.ExportToIni(PropertyListLayout, Sections.PropertyListLayout.Id, FilePath);
            }
        }

        /// <summary>
        /// Stored as an int in General and surfaced as the Location enum. The constructor has
        /// already checked that the low byte names a defined Location.
        /// </summary>
        Location IDwlNcGeneral.Location
        {
            get
            {
                lock (this)
                {
                    // The value is narrowed to a byte before the enum cast, so only its low 8 bits
                    // count. A stored 257, for example, becomes byte 1 and is returned as Location
                    // 1, the same way ValidateGeneral tested it.
                    return (Location)(byte)General.Location;
                }
            }
            set
            {
                lock (this)
                {
                    // The enum is widened back to int so it can be compared with and stored in the
                    // int section property.
                    var location = (int)value;
                    // The assignment happens only when the value differs; setting the current
                    // value leaves General untouched.
                    if (General.Location != location)
                    {
                        General.Location = location;
                    }
                }
            }
        }

        /// <summary>
        /// Same int-to-byte-to-enum path as Location. Main_display is not validated at load, and C#
        /// allows casting any byte to an enum, so the getter can return a MainDisplay value that
        /// names no member.
        /// </summary>
        MainDisplay IDwlNcGeneral.MainDisplay
        {
            get
            {
                lock (this)
                {
                    // A stored 300 keeps only its low byte here: 300 minus 256 gives 44, which is
                    // the value cast to MainDisplay.
                    return (MainDisplay)(byte)General.Main_display;
                }
            }
            set
            {
                lock (this)
                {
                    // Widening the enum to int matches the type of Main_display before comparing.
                    var mainDisplay = (int)value;
                    if (General.Main_display != mainDisplay)
                    {
                        General.Main_display = mainDisplay;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only through the interface. The stored text is parsed by the ParseFloat extension
        /// from the Toolkit namespace on every read; no parsed value is cached, so each call parses
        /// again.
        /// </summary>
        float IDwlNcGeneral.Version
        {
            get
            {
                lock (this)
                {
                    return General.Version.ParseFloat();
                }
            }
        }

        /// <summary>
        /// ChpDB1 through ChpDB4 are public and read-only. Unlike most members here they are not
        /// explicit implementations, so they are also visible on a DwlNc reference without a cast.
        /// </summary>
        public string ChpDB1
        {
            get
            {
                lock (this)
                {
                    // Returns the string reference held in General; strings are immutable, so the
                    // caller's copy cannot change when a later load or set replaces nothing here.
                    return General.ChpDB1;
                }
            }
        }

        public string ChpDB2
        {
            get
            {
                lock (this)
                {
                    return General.ChpDB2;
                }
            }
        }

        public string ChpDB3
        {
            get
            {
                lock (this)
                {
                    return General.ChpDB3;
                }
            }
        }

        public string ChpDB4
        {
            get
            {
                lock (this)
                {
                    return General.ChpDB4;
                }
            }
        }

        /// <summary>
        /// CpaDB1 through CpaDB4 follow the same public, read-only pattern as the ChpDB values;
        /// nothing in this class can change them after the constructor.
        /// </summary>
        public string CpaDB1
        {
            get
            {
                lock (this)
                {
                    return General.CpaDB1;
                }
            }
        }

        public string CpaDB2
        {
            get
            {
                lock (this)
                {
                    return General.CpaDB2;
                }
            }
        }

        public string CpaDB3
        {
            get
            {
                lock (this)
                {
                    return General.CpaDB3;
                }
            }
        }

        public string CpaDB4
        {
            get
            {
                lock (this)
                {
                    return General.CpaDB4;
                }
            }
        }

        /// <summary>
        /// CpaTARGET, CpaSCAN and CpaTV_CH are also public getters only; their text is passed
        /// through as loaded, including null if ParseFromIni left the property unset.
        /// </summary>
        public string CpaTARGET
        {
            get
            {
                lock (this)
                {
                    return General.CpaTARGET;
                }
            }
        }

        public string CpaSCAN
        {
            get
            {
                lock (this)
                {
                    return General.CpaSCAN;
                }
            }
        }

        public string CpaTV_CH
        {
            get
            {
                lock (this)
                {
                    return General.CpaTV_CH;
                }
            }
        }

        /// <summary>
        /// ChannelNameHeader and ChannelNameDelimiter are read-only passthroughs; this class
        /// neither trims nor splits them.
        /// </summary>
        public string ChannelNameHeader
        {
            get
            {
                lock (this)
                {
                    return General.ChannelNameHeader;
                }
            }
        }

        public string ChannelNameDelimiter
        {
            get
            {
                lock (this)
                {
                    return General.ChannelNameDelimiter;
                }
            }
        }

        /// <summary>
        /// An int in both General and the interface. This is a different member from
        /// IDwlNcPropertyListLayout.Lock, which is a string.
        /// </summary>
        int IDwlNcGeneral.Lock
        {
            get
            {
                lock (this)
                {
                    return General.Lock;
                }
            }
            set
            {
                lock (this)
                {
                    // The compare-then-assign pattern used by most General setters: an equal value
                    // leaves the section unchanged, a different one overwrites it in memory until
                    // Save exports it.
                    if (General.Lock != value)
                    {
                        General.Lock = value;
                    }
                }
            }
        }

        /// <summary>
        /// A string setting with a read-write accessor; this class applies no transformation to it,
        /// and Save hands it to ExportToIni along with the rest of General.
        /// </summary>
        string IDwlNcGeneral.LockPassword
        {
            get
            {
                lock (this)
                {
                    return General.LockPassword;
                }
            }
            set
            {
                lock (this)
                {
                    // String != compares text, not references, so writing the same characters is
                    // skipped; null and an empty string count as different, so either replaces the
                    // other.
                    if (General.LockPassword != value)
                    {
                        General.LockPassword = value;
                    }
                }
            }
        }

        /// <summary>
        /// Lock_General, Lock_PB, Lock_Utility, Lock_Receiver, Lock_Transmitter and Lock_Remote are
        /// separate int settings with identical read-write accessors; no range is enforced, so any
        /// int, negative ones included, is stored as given.
        /// </summary>
        int IDwlNcGeneral.Lock_General
        {
            get
            {
                lock (this)
                {
                    return General.Lock_General;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_General != value)
                    {
                        General.Lock_General = value;
                    }
                }
            }
        }

        /// <summary>
        /// Like the other Lock_ values, a write changes only the in-memory General object; nothing
        /// here relates it to the Lock value above.
        /// </summary>
        int IDwlNcGeneral.Lock_PB
        {
            get
            {
                lock (this)
                {
                    return General.Lock_PB;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_PB != value)
                    {
                        General.Lock_PB = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.Lock_Utility
        {
            get
            {
                lock (this)
                {
                    return General.Lock_Utility;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_Utility != value)
                    {
                        General.Lock_Utility = value;
                    }
                }
            }
        }

        /// <summary>
        /// Read and written under the same monitor as every other accessor, so a read on one thread
        /// never overlaps a write on another through this class.
        /// </summary>
        int IDwlNcGeneral.Lock_Receiver
        {
            get
            {
                lock (this)
                {
                    return General.Lock_Receiver;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_Receiver != value)
                    {
                        General.Lock_Receiver = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.Lock_Transmitter
        {
            get
            {
                lock (this)
                {
                    return General.Lock_Transmitter;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_Transmitter != value)
                    {
                        General.Lock_Transmitter = value;
                    }
                }
            }
        }

        /// <summary>
        /// Lock_Remote closes the group of per-area lock values; its setter follows the same
        /// equality check before assigning.
        /// </summary>
        int IDwlNcGeneral.Lock_Remote
        {
            get
            {
                lock (this)
                {
                    return General.Lock_Remote;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Lock_Remote != value)
                    {
                        General.Lock_Remote = value;
                    }
                }
            }
        }

        /// <summary>
        /// FlgStartupEXE and StartupEXE are stored as two independent ints; nothing here ties one
        /// to the other when either is set.
        /// </summary>
        int IDwlNcGeneral.FlgStartupEXE
        {
            get
            {
                lock (this)
                {
                    return General.FlgStartupEXE;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.FlgStartupEXE != value)
                    {
                        General.FlgStartupEXE = value;
                    }
                }
            }
        }

        /// <summary>
        /// Any int is accepted; the setter does not check it against FlgStartupEXE.
        /// </summary>
        int IDwlNcGeneral.StartupEXE
        {
            get
            {
                lock (this)
                {
                    return General.StartupEXE;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.StartupEXE != value)
                    {
                        General.StartupEXE = value;
                    }
                }
            }
        }

        /// <summary>
        /// FlgStartupDWL and StartupDWL mirror the EXE pair: two ints with separate accessors and
        /// no cross-check.
        /// </summary>
        int IDwlNcGeneral.FlgStartupDWL
        {
            get
            {
                lock (this)
                {
                    return General.FlgStartupDWL;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.FlgStartupDWL != value)
                    {
                        General.FlgStartupDWL = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.StartupDWL
        {
            get
            {
                lock (this)
                {
                    return General.StartupDWL;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.StartupDWL != value)
                    {
                        General.StartupDWL = value;
                    }
                }
            }
        }

        /// <summary>
        /// A plain int setting with the usual compare-then-assign setter and no range check.
        /// </summary>
        int IDwlNcGeneral.AFPeakHoldSetting
        {
            get
            {
                lock (this)
                {
                    return General.AFPeakHoldSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.AFPeakHoldSetting != value)
                    {
                        General.AFPeakHoldSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// Declared in General after TheUnitofRFLevelSetting although it is implemented here first;
        /// order does not matter because each accessor names its property directly.
        /// </summary>
        int IDwlNcGeneral.ScaleSettingForSimpleStatusViewer
        {
            get
            {
                lock (this)
                {
                    return General.ScaleSettingForSimpleStatusViewer;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.ScaleSettingForSimpleStatusViewer != value)
                    {
                        General.ScaleSettingForSimpleStatusViewer = value;
                    }
                }
            }
        }

        /// <summary>
        /// An int passthrough; no conversion between units is done in this class.
        /// </summary>
        int IDwlNcGeneral.TheUnitofRFLevelSetting
        {
            get
            {
                lock (this)
                {
                    return General.TheUnitofRFLevelSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.TheUnitofRFLevelSetting != value)
                    {
                        General.TheUnitofRFLevelSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours this display setting is a string, so equality in the setter is by
        /// text.
        /// </summary>
        string IDwlNcGeneral.DisplaySettingForATTGain
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySettingForATTGain;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySettingForATTGain != value)
                    {
                        General.DisplaySettingForATTGain = value;
                    }
                }
            }
        }

        /// <summary>
        /// DisplaySetting_DeviceListSetting through DisplaySetting_OtherSetting are eight int
        /// settings with identical read-write accessors; each write touches only its own property.
        /// </summary>
        int IDwlNcGeneral.DisplaySetting_DeviceListSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_DeviceListSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_DeviceListSetting != value)
                    {
                        General.DisplaySetting_DeviceListSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the device list setting: read under the monitor, written only when the
        /// value changes.
        /// </summary>
        int IDwlNcGeneral.DisplaySetting_PropertyListSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_PropertyListSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_PropertyListSetting != value)
                    {
                        General.DisplaySetting_PropertyListSetting = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.DisplaySetting_PropertyWindowSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_PropertyWindowSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_PropertyWindowSetting != value)
                    {
                        General.DisplaySetting_PropertyWindowSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// An int passthrough; it is separate from the uint DisplaySettingInRFChartGrapher below.
        /// </summary>
        int IDwlNcGeneral.DisplaySetting_RFChartGrapherSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_RFChartGrapherSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_RFChartGrapherSetting != value)
                    {
                        General.DisplaySetting_RFChartGrapherSetting = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.DisplaySetting_StatusViewerSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_StatusViewerSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_StatusViewerSetting != value)
                    {
                        General.DisplaySetting_StatusViewerSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// No range is enforced here; the stored value is whatever the caller last set or
        /// ParseFromIni provided.
        /// </summary>
        int IDwlNcGeneral.DisplaySetting_SimpleStatusViewerSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_SimpleStatusViewerSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_SimpleStatusViewerSetting != value)
                    {
                        General.DisplaySetting_SimpleStatusViewerSetting = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.DisplaySetting_GroupControlSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_GroupControlSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_GroupControlSetting != value)
                    {
                        General.DisplaySetting_GroupControlSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// Last of the DisplaySetting_ group; Save writes it back with all the others in General.
        /// </summary>
        int IDwlNcGeneral.DisplaySetting_OtherSetting
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySetting_OtherSetting;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySetting_OtherSetting != value)
                    {
                        General.DisplaySetting_OtherSetting = value;
                    }
                }
            }
        }

        /// <summary>
        /// Loc1_ through Loc4_DisplaySettingOnPropertyList are four parallel int settings; nothing
        /// in this class selects among them by Location.
        /// </summary>
        int IDwlNcGeneral.Loc1_DisplaySettingOnPropertyList
        {
            get
            {
                lock (this)
                {
                    return General.Loc1_DisplaySettingOnPropertyList;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Loc1_DisplaySettingOnPropertyList != value)
                    {
                        General.Loc1_DisplaySettingOnPropertyList = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.Loc2_DisplaySettingOnPropertyList
        {
            get
            {
                lock (this)
                {
                    return General.Loc2_DisplaySettingOnPropertyList;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Loc2_DisplaySettingOnPropertyList != value)
                    {
                        General.Loc2_DisplaySettingOnPropertyList = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.Loc3_DisplaySettingOnPropertyList
        {
            get
            {
                lock (this)
                {
                    return General.Loc3_DisplaySettingOnPropertyList;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Loc3_DisplaySettingOnPropertyList != value)
                    {
                        General.Loc3_DisplaySettingOnPropertyList = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same accessor shape as the other three Loc settings; its value is independent of them.
        /// </summary>
        int IDwlNcGeneral.Loc4_DisplaySettingOnPropertyList
        {
            get
            {
                lock (this)
                {
                    return General.Loc4_DisplaySettingOnPropertyList;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.Loc4_DisplaySettingOnPropertyList != value)
                    {
                        General.Loc4_DisplaySettingOnPropertyList = value;
                    }
                }
            }
        }

        /// <summary>
        /// Unsigned, so it holds 0 up to 4294967295 and cannot go negative; the setter's inequality
        /// check compares the full 32-bit value.
        /// </summary>
        uint IDwlNcGeneral.DisplaySettingInRFChartGrapher
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySettingInRFChartGrapher;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySettingInRFChartGrapher != value)
                    {
                        General.DisplaySettingInRFChartGrapher = value;
                    }
                }
            }
        }

        /// <summary>
        /// The second uint setting, with the same range and compare-then-assign setter as
        /// DisplaySettingInRFChartGrapher.
        /// </summary>
        uint IDwlNcGeneral.DisplaySettingInRFChartAnalyzer
        {
            get
            {
                lock (this)
                {
                    return General.DisplaySettingInRFChartAnalyzer;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.DisplaySettingInRFChartAnalyzer != value)
                    {
                        General.DisplaySettingInRFChartAnalyzer = value;
                    }
                }
            }
        }

        /// <summary>
        /// RCG_AutoSave and RCG_SaveTiming are ints with the usual read-write accessors; this class
        /// does not act on them itself.
        /// </summary>
        int IDwlNcGeneral.RCG_AutoSave
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AutoSave;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AutoSave != value)
                    {
                        General.RCG_AutoSave = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.RCG_SaveTiming
        {
            get
            {
                lock (this)
                {
                    return General.RCG_SaveTiming;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_SaveTiming != value)
                    {
                        General.RCG_SaveTiming = value;
                    }
                }
            }
        }

        /// <summary>
        /// Kept as a string, so no parsing or range check happens on either get or set; callers
        /// must interpret the text.
        /// </summary>
        string IDwlNcGeneral.RCG_IntervalTime
        {
            get
            {
                lock (this)
                {
                    return General.RCG_IntervalTime;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_IntervalTime != value)
                    {
                        General.RCG_IntervalTime = value;
                    }
                }
            }
        }

        /// <summary>
        /// An int switch stored alongside the five RCG_AbsoluteTime strings; nothing here enables
        /// or disables those strings based on it.
        /// </summary>
        int IDwlNcGeneral.RCG_AbsoluteTime_EnableDisable
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime_EnableDisable;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime_EnableDisable != value)
                    {
                        General.RCG_AbsoluteTime_EnableDisable = value;
                    }
                }
            }
        }

        /// <summary>
        /// RCG_AbsoluteTime1 through RCG_AbsoluteTime5 are five independent strings with identical
        /// accessors; their text is not parsed or compared with each other.
        /// </summary>
        string IDwlNcGeneral.RCG_AbsoluteTime1
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime1;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime1 != value)
                    {
                        General.RCG_AbsoluteTime1 = value;
                    }
                }
            }
        }

        string IDwlNcGeneral.RCG_AbsoluteTime2
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime2;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime2 != value)
                    {
                        General.RCG_AbsoluteTime2 = value;
                    }
                }
            }
        }

        string IDwlNcGeneral.RCG_AbsoluteTime3
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime3;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime3 != value)
                    {
                        General.RCG_AbsoluteTime3 = value;
                    }
                }
            }
        }

        /// <summary>
        /// Like the other absolute time slots, setting the same text is skipped and null is
        /// accepted.
        /// </summary>
        string IDwlNcGeneral.RCG_AbsoluteTime4
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime4;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime4 != value)
                    {
                        General.RCG_AbsoluteTime4 = value;
                    }
                }
            }
        }

        string IDwlNcGeneral.RCG_AbsoluteTime5
        {
            get
            {
                lock (this)
                {
                    return General.RCG_AbsoluteTime5;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_AbsoluteTime5 != value)
                    {
                        General.RCG_AbsoluteTime5 = value;
                    }
                }
            }
        }

        /// <summary>
        /// An int setting next to the string RCG_CustomPath; this class does not use one to check
        /// the other.
        /// </summary>
        int IDwlNcGeneral.RCG_SaveFolder
        {
            get
            {
                lock (this)
                {
                    return General.RCG_SaveFolder;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_SaveFolder != value)
                    {
                        General.RCG_SaveFolder = value;
                    }
                }
            }
        }

        /// <summary>
        /// Stored as text exactly as set; the path is not checked for existence or format here.
        /// </summary>
        string IDwlNcGeneral.RCG_CustomPath
        {
            get
            {
                lock (this)
                {
                    return General.RCG_CustomPath;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_CustomPath != value)
                    {
                        General.RCG_CustomPath = value;
                    }
                }
            }
        }

        /// <summary>
        /// RCG_Other_AfterSavingFiles and RCG_Other_OutputCSVFiles are plain int passthroughs with
        /// the equality-guarded setter.
        /// </summary>
        int IDwlNcGeneral.RCG_Other_AfterSavingFiles
        {
            get
            {
                lock (this)
                {
                    return General.RCG_Other_AfterSavingFiles;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_Other_AfterSavingFiles != value)
                    {
                        General.RCG_Other_AfterSavingFiles = value;
                    }
                }
            }
        }

        int IDwlNcGeneral.RCG_Other_OutputCSVFiles
        {
            get
            {
                lock (this)
                {
                    return General.RCG_Other_OutputCSVFiles;
                }
            }
            set
            {
                lock (this)
                {
                    if (General.RCG_Other_OutputCSVFiles != value)
                    {
                        General.RCG_Other_OutputCSVFiles = value;
                    }
                }
            }
        }

        /// <summary>
        /// The int in General is exposed as a bool. Only exactly 1 reads as true; 0, 2 or -1 all
        /// read as false.
        /// </summary>
        bool IDwlNcGeneral.Layer3Switching
        {
            get
            {
                lock (this)
                {
                    // Because of the == 1 test, a file value of 2 loads as false, and writing
                    // false back through the setter stores 0, not 2.
                    return General.Layer3Switching == 1;
                }
            }
            set
            {
                lock (this)
                {
                    // Unlike the int setters above, this one assigns without comparing first; the
                    // result is the same, since writing an equal value changes nothing.
                    General.Layer3Switching = value ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// A string setter that assigns directly with no equality check; null is stored as given.
        /// </summary>
        string IDwlNcGeneral.NetworkInterfaceGUID
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceGUID;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceGUID = value;
                }
            }
        }

        /// <summary>
        /// Same direct-assignment setter as NetworkInterfaceGUID; the two values are set
        /// independently, and nothing here checks that they describe the same interface.
        /// </summary>
        string IDwlNcGeneral.NetworkInterfaceDevice
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceDevice;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceDevice = value;
                }
            }
        }

        /// <summary>
        /// IPRangeMaxForReceiver, IPRangeMaxForRMU, IPRangeMaxForBC and IPRangeMaxForPB are
        /// read-only through the interface, so they change only when the file is loaded again into
        /// a new instance.
        /// </summary>
        int IDwlNcGeneral.IPRangeMaxForReceiver
        {
            get
            {
                lock (this)
                {
                    return General.IPRangeMaxForReceiver;
                }
            }
        }

        int IDwlNcGeneral.IPRangeMaxForRMU
        {
            get
            {
                lock (this)
                {
                    return General.IPRangeMaxForRMU;
                }
            }
        }

        int IDwlNcGeneral.IPRangeMaxForBC
        {
            get
            {
                lock (this)
                {
                    return General.IPRangeMaxForBC;
                }
            }
        }

        int IDwlNcGeneral.IPRangeMaxForPB
        {
            get
            {
                lock (this)
                {
                    return General.IPRangeMaxForPB;
                }
            }
        }

        /// <summary>
        /// Read-only int; it is separate from the StatusInterval values in the Network section.
        /// </summary>
        int IDwlNcGeneral.Dante_StatusInterval
        {
            get
            {
                lock (this)
                {
                    return General.Dante_StatusInterval;
                }
            }
        }

        /// <summary>
        /// Same int-to-bool mapping as Layer3Switching: only a stored 1 is true, and the setter
        /// writes 1 or 0.
        /// </summary>
        bool IDwlNcGeneral.UseSharedDanteInterface
        {
            get
            {
                lock (this)
                {
                    return General.UseSharedDanteInterface == 1;
                }
            }
            set
            {
                lock (this)
                {
                    General.UseSharedDanteInterface = value ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// The four Primary and Secondary interface strings use direct-assignment setters and are
        /// stored without validation.
        /// </summary>
        string IDwlNcGeneral.NetworkInterfaceGUIDforDantePrimary
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceGUIDforDantePrimary;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceGUIDforDantePrimary = value;
                }
            }
        }

        string IDwlNcGeneral.NetworkInterfaceDeviceforDantePrimary
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceDeviceforDantePrimary;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceDeviceforDantePrimary = value;
                }
            }
        }

        string IDwlNcGeneral.NetworkInterfaceGUIDforDanteSecondary
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceGUIDforDanteSecondary;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceGUIDforDanteSecondary = value;
                }
            }
        }

        /// <summary>
        /// Last of the four interface name settings; like the others it is written back only when
        /// Save runs.
        /// </summary>
        string IDwlNcGeneral.NetworkInterfaceDeviceforDanteSecondary
        {
            get
            {
                lock (this)
                {
                    return General.NetworkInterfaceDeviceforDanteSecondary;
                }
            }
            set
            {
                lock (this)
                {
                    General.NetworkInterfaceDeviceforDanteSecondary = value;
                }
            }
        }


        /// <summary>
        /// Read-only bool computed from the int each time; only a stored 1 gives true.
        /// </summary>
        bool IDwlNcGeneral.AutoConnectVisible
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectVisible == 1;
                }
            }
        }

        /// <summary>
        /// Read-only, with the same == 1 test as AutoConnectVisible, so the two flags are judged
        /// the same way.
        /// </summary>
        bool IDwlNcGeneral.AutoConnectEnable
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectEnable == 1;
                }
            }
        }

        /// <summary>
        /// AutoConnectNumber, AutoConnectRetryNum, AutoConnectRetryInterval and AutoConnectInterval
        /// are read-only ints returned exactly as loaded.
        /// </summary>
        int IDwlNcGeneral.AutoConnectNumber
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectNumber;
                }
            }
        }

        int IDwlNcGeneral.AutoConnectRetryNum
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectRetryNum;
                }
            }
        }

        int IDwlNcGeneral.AutoConnectRetryInterval
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectRetryInterval;
                }
            }
        }

        int IDwlNcGeneral.AutoConnectInterval
        {
            get
            {
                lock (this)
                {
                    return General.AutoConnectInterval;
                }
            }
        }

        /// <summary>
        /// The four SpectrumGraphScales_ strings, one per suffix, are returned as loaded; this
        /// class does not split or parse them.
        /// </summary>
        string IDwlNcGeneral.SpectrumGraphScales_J
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScales_J;
                }
            }
        }

        string IDwlNcGeneral.SpectrumGraphScales_U
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScales_U;
                }
            }
        }

        string IDwlNcGeneral.SpectrumGraphScales_CE
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScales_CE;
                }
            }
        }

        string IDwlNcGeneral.SpectrumGraphScales_CN
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScales_CN;
                }
            }
        }

        /// <summary>
        /// The four SpectrumGraphScaleIndex_ ints are read-only and are not checked against the
        /// length or content of the matching SpectrumGraphScales_ string.
        /// </summary>
        int IDwlNcGeneral.SpectrumGraphScaleIndex_J
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScaleIndex_J;
                }
            }
        }

        int IDwlNcGeneral.SpectrumGraphScaleIndex_U
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScaleIndex_U;
                }
            }
        }

        int IDwlNcGeneral.SpectrumGraphScaleIndex_CE
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScaleIndex_CE;
                }
            }
        }

        int IDwlNcGeneral.SpectrumGraphScaleIndex_CN
        {
            get
            {
                lock (this)
                {
                    return General.SpectrumGraphScaleIndex_CN;
                }
            }
        }

        /// <summary>
        /// Read-only float parsed from stored text on each read; the parse result is not cached.
        /// </summary>
        float IDwlNcGeneral.RFR_FILTER_MIN
        {
            get
            {
                lock (this)
                {
                    // TryParseFloat is used instead of the throwing ParseFloat that Version uses,
                    // so unparseable text never raises an exception from this getter.
                    if (General.RFR_FILTER_MIN.TryParseFloat(out var value))
                    {
                        return value;
                    }

                    // A failed parse returns 0, so a caller cannot tell a stored zero from text
                    // that did not parse.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Same parse-or-zero rule as RFR_FILTER_MIN; the two are parsed independently, and nothing
        /// checks that the minimum is below the maximum.
        /// </summary>
        float IDwlNcGeneral.RFR_FILTER_MAX
        {
            get
            {
                lock (this)
                {
                    if (General.RFR_FILTER_MAX.TryParseFloat(out var value))
                    {
                        return value;
                    }

                    return 0;
                }
            }
        }

        /// <summary>
        /// Every IDwlNcNetwork member is read-only; Network is filled only in the constructor and,
        /// having no setters, Save writes it back as loaded.
        /// </summary>
        int IDwlNcNetwork.Timeout
        {
            get
            {
                lock (this)
                {
                    return Network.Timeout;
                }
            }
        }

        /// <summary>
        /// StatusInterval and StatusIntervalforPB are separate ints in the same section; neither is
        /// derived from the other.
        /// </summary>
        int IDwlNcNetwork.StatusInterval
        {
            get
            {
                lock (this)
                {
                    return Network.StatusInterval;
                }
            }
        }

        int IDwlNcNetwork.StatusIntervalforPB
        {
            get
            {
                lock (this)
                {
                    return Network.StatusIntervalforPB;
                }
            }
        }

        /// <summary>
        /// Returned as loaded; zero or negative values are not rejected here.
        /// </summary>
        int IDwlNcNetwork.Retry
        {
            get
            {
                lock (this)
                {
                    return Network.Retry;
                }
            }
        }

        /// <summary>
        /// DetectDeviceCount and DetectDeviceInterval are read-only ints like the rest of this
        /// section.
        /// </summary>
        int IDwlNcNetwork.DetectDeviceCount
        {
            get
            {
                lock (this)
                {
                    return Network.DetectDeviceCount;
                }
            }
        }

        int IDwlNcNetwork.DetectDeviceInterval
        {
            get
            {
                lock (this)
                {
                    return Network.DetectDeviceInterval;
                }
            }
        }

        /// <summary>
        /// The only string in Network; returned as a single unparsed value.
        /// </summary>
        string IDwlNcNetwork.AvailableNetworks
        {
            get
            {
                lock (this)
                {
                    return Network.AvailableNetworks;
                }
            }
        }

        /// <summary>
        /// FrameWidth, FrameHeight, FrameLeft and FrameTop are read-write ints with the
        /// equality-guarded setter; no minimum size or on-screen position is enforced.
        /// </summary>
        int IDwlNcWindowStatus.FrameWidth
        {
            get
            {
                lock (this)
                {
                    return WindowStatus.FrameWidth;
                }
            }
            set
            {
                lock (this)
                {
                    // Skipping equal writes leaves the section untouched when the same size is set
                    // repeatedly.
                    if (WindowStatus.FrameWidth != value)
                    {
                        WindowStatus.FrameWidth = value;
                    }
                }
            }
        }

        int IDwlNcWindowStatus.FrameHeight
        {
            get
            {
                lock (this)
                {
                    return WindowStatus.FrameHeight;
                }
            }
            set
            {
                lock (this)
                {
                    if (WindowStatus.FrameHeight != value)
                    {
                        WindowStatus.FrameHeight = value;
                    }
                }
            }
        }

        int IDwlNcWindowStatus.FrameLeft
        {
            get
            {
                lock (this)
                {
                    return WindowStatus.FrameLeft;
                }
            }
            set
            {
                lock (this)
                {
                    if (WindowStatus.FrameLeft != value)
                    {
                        WindowStatus.FrameLeft = value;
                    }
                }
            }
        }

        /// <summary>
        /// Can be negative, since no range check is applied; the value is stored as given.
        /// </summary>
        int IDwlNcWindowStatus.FrameTop
        {
            get
            {
                lock (this)
                {
                    return WindowStatus.FrameTop;
                }
            }
            set
            {
                lock (this)
                {
                    if (WindowStatus.FrameTop != value)
                    {
                        WindowStatus.FrameTop = value;
                    }
                }
            }
        }

        /// <summary>
        /// Every IDwlNcPropertyListLayout member is a read-write string whose setter assigns
        /// directly without comparing; null and empty text are both stored as given.
        /// </summary>
        string IDwlNcPropertyListLayout.Label
        {
            get
            {
                lock (this)
                {
                    // Getters in this section return the stored reference under the monitor, the
                    // same as in General.
                    return PropertyListLayout.Label;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Label = value;
                }
            }
        }

        /// <summary>
        /// Rx_IP_Address and PB_IP_Address are plain strings here; no address format is checked on
        /// set.
        /// </summary>
        string IDwlNcPropertyListLayout.Rx_IP_Address
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_IP_Address;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_IP_Address = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_IP_Address
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_IP_Address;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_IP_Address = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Base_Unit_Type
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Base_Unit_Type;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Base_Unit_Type = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_Name
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_Name;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_Name = value;
                }
            }
        }

        /// <summary>
        /// PB_ANT_ATT_a and PB_ANT_ATT_b are two separate slots with identical accessors; setting
        /// one does not affect the other.
        /// </summary>
        string IDwlNcPropertyListLayout.PB_ANT_ATT_a
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_ANT_ATT_a;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_ANT_ATT_a = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_ANT_ATT_b
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_ANT_ATT_b;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_ANT_ATT_b = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_ANT_DC_Output
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_ANT_DC_Output;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_ANT_DC_Output = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Analog_OUT_Level
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Analog_OUT_Level;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Analog_OUT_Level = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.AES_EBU_LVL_MIC
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.AES_EBU_LVL_MIC;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.AES_EBU_LVL_MIC = value;
                }
            }
        }

        /// <summary>
        /// A direct-assignment setter like the rest of this section; the new text is kept in memory
        /// until Save.
        /// </summary>
        string IDwlNcPropertyListLayout.PB_Sync_Source
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_Sync_Source;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_Sync_Source = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Phones_Output
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Phones_Output;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Phones_Output = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_Alert_function
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_Alert_function;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_Alert_function = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.PB_QL_Alert_SENS
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.PB_QL_Alert_SENS;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.PB_QL_Alert_SENS = value;
                }
            }
        }

        /// <summary>
        /// Receiver_Type, Receiver_Model and Receiver_Name are independent strings; no consistency
        /// between them is checked here.
        /// </summary>
        string IDwlNcPropertyListLayout.Receiver_Type
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Receiver_Type;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Receiver_Type = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Receiver_Model
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Receiver_Model;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Receiver_Model = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Receiver_Name
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Receiver_Name;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Receiver_Name = value;
                }
            }
        }

        /// <summary>
        /// Dante_ID_Mode and Dante_ID are stored independently; writing one does not check or
        /// change the other.
        /// </summary>
        string IDwlNcPropertyListLayout.Dante_ID_Mode
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Dante_ID_Mode;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Dante_ID_Mode = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Dante_ID
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Dante_ID;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Dante_ID = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Band_Block
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Band_Block;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Band_Block = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Band_Utility
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Band_Utility;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Band_Utility = value;
                }
            }
        }

        /// <summary>
        /// Rx_ANT_ATT_a through Rx_ANT_ATT_d are four parallel strings, twice as many as the
        /// PB_ANT_ATT slots, each with its own accessor.
        /// </summary>
        string IDwlNcPropertyListLayout.Rx_ANT_ATT_a
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_ANT_ATT_a;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_ANT_ATT_a = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_ANT_ATT_b
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_ANT_ATT_b;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_ANT_ATT_b = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_ANT_ATT_c
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_ANT_ATT_c;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_ANT_ATT_c = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_ANT_ATT_d
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_ANT_ATT_d;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_ANT_ATT_d = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_ANT_DC_Output
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_ANT_DC_Output;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_ANT_DC_Output = value;
                }
            }
        }

        /// <summary>
        /// Passed through as text; this class gives the value no meaning of its own.
        /// </summary>
        string IDwlNcPropertyListLayout.Diversity
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Diversity;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Diversity = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Monitor_Mode
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Monitor_Mode;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Monitor_Mode = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_Sync_Source
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_Sync_Source;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_Sync_Source = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Delay_Adjust
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Delay_Adjust;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Delay_Adjust = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Subout_Select
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Subout_Select;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Subout_Select = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_Alert_function
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_Alert_function;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_Alert_function = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Rx_QL_Alert_SENS
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_QL_Alert_SENS;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_QL_Alert_SENS = value;
                }
            }
        }

        /// <summary>
        /// Separate from the string named Lock later in this section and from the int Lock in
        /// General.
        /// </summary>
        string IDwlNcPropertyListLayout.Rx_Lock
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Rx_Lock;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Rx_Lock = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Band_Receiver
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Band_Receiver;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Band_Receiver = value;
                }
            }
        }

        /// <summary>
        /// GP_CH and Frequency are both strings; neither is parsed or checked against the other.
        /// </summary>
        string IDwlNcPropertyListLayout.GP_CH
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.GP_CH;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.GP_CH = value;
                }
            }
        }
        string IDwlNcPropertyListLayout.Frequency
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Frequency;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Frequency = value;
                }
            }
        }

        /// <summary>
        /// A direct-assignment string like its neighbours; the setter runs even when the value is
        /// unchanged.
        /// </summary>
        string IDwlNcPropertyListLayout.Encryption
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Encryption;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Encryption = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Codec_mode
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Codec_mode;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Codec_mode = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.BAL_Out_Level
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.BAL_Out_Level;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.BAL_Out_Level = value;
                }
            }
        }

        /// <summary>
        /// BAL_Out_Level, Main_Out_Level and UNBAL_Out_ATT are independent strings with identical
        /// accessors.
        /// </summary>
        string IDwlNcPropertyListLayout.Main_Out_Level
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Main_Out_Level;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Main_Out_Level = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.UNBAL_Out_ATT
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.UNBAL_Out_ATT;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.UNBAL_Out_ATT = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Ground_Lift
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Ground_Lift;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Ground_Lift = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.AF_Output
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.AF_Output;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.AF_Output = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Channel_Label
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Channel_Label;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Channel_Label = value;
                }
            }
        }

        /// <summary>
        /// Transmitter_Type and Transmitter_Name follow the same direct-assignment pattern as the
        /// receiver strings.
        /// </summary>
        string IDwlNcPropertyListLayout.Transmitter_Type
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Transmitter_Type;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Transmitter_Type = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Transmitter_Name
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Transmitter_Name;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Transmitter_Name = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Power_Save
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Power_Save;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Power_Save = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.RF_Power
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.RF_Power;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.RF_Power = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Input_Level
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Input_Level;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Input_Level = value;
                }
            }
        }

        /// <summary>
        /// Named ATT with no prefix; it is separate from the PB_ and Rx_ ANT_ATT strings above.
        /// </summary>
        string IDwlNcPropertyListLayout.ATT
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.ATT;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.ATT = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.LCF
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.LCF;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.LCF = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Plus_48V
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Plus_48V;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Plus_48V = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Battery_Remain
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Battery_Remain;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Battery_Remain = value;
                }
            }
        }

        /// <summary>
        /// Stored as text, so no date or time parsing is done here.
        /// </summary>
        string IDwlNcPropertyListLayout.Time
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Time;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Time = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Internal_SG
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Internal_SG;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Internal_SG = value;
                }
            }
        }

        /// <summary>
        /// This Lock is a string and is unrelated to the int IDwlNcGeneral.Lock; the explicit
        /// interface names keep the two apart.
        /// </summary>
        string IDwlNcPropertyListLayout.Lock
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Lock;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Lock = value;
                }
            }
        }

        string IDwlNcPropertyListLayout.Power_SW_State
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.Power_SW_State;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.Power_SW_State = value;
                }
            }
        }

        /// <summary>
        /// Last member of the layout interface; Save writes it back with the rest of
        /// PropertyListLayout.
        /// </summary>
        string IDwlNcPropertyListLayout.RF_Remote
        {
            get
            {
                lock (this)
                {
                    return PropertyListLayout.RF_Remote;
                }
            }
            set
            {
                lock (this)
                {
                    PropertyListLayout.RF_Remote = value;
                }
            }
        }

        #region Validation
        /// <summary>
        /// Runs once from the constructor, right after General is filled and before the other
        /// sections are read. It returns false and sets errorMessage on the first failed rule, and
        /// returns true without touching errorMessage otherwise.
        /// </summary>
        private static bool ValidateGeneral(Sections.General general, ref string errorMessage)
        {
            // The same byte narrowing as the Location getter is used, so a value passes exactly
            // when the getter would return a defined member. For example, a stored 257 is tested
            // as 1.
            if (!Enum.IsDefined(typeof(Location), (byte)general.Location))
            {
                errorMessage = "Invalid location";
                return false;
            }

            // Location is the only rule checked; all other General values are accepted as loaded.
            return true;
        }
        #endregion

        /// <summary>
        /// Holds one plain class per section. Each has a static Id passed with the object to
        /// IniFileHelper, and public get-set properties that the outer class reads and writes under
        /// its monitor.
        /// </summary>
        public static class Sections
        {
            /// <summary>
            /// Holds every General value with public setters, so code that reaches an instance
            /// directly bypasses the outer class's monitor and Location validation.
            /// </summary>
            public class General
            {
                /// <summary>
                /// The section name passed to both ParseFromIni and ExportToIni; load and save use
                /// the same name, so the same section is read and written.
                /// </summary>
                public static readonly string Id = "General";

                /// <summary>
                /// Kept as int even though it is exposed as an enum; the outer class casts through
                /// byte when reading and validating it.
                /// </summary>
                public int Location { get; set; }

                public int Main_display { get; set; }

                /// <summary>
                /// Text rather than a number; the outer class parses it on each read of
                /// IDwlNcGeneral.Version.
                /// </summary>
                public string Version { get; set; }

                public string ChpDB1 { get; set; }

                public string ChpDB2 { get; set; }

                public string ChpDB3 { get; set; }

                public string ChpDB4 { get; set; }

                public string CpaDB1 { get; set; }

                public string CpaDB2 { get; set; }

                public string CpaDB3 { get; set; }

                public string CpaDB4 { get; set; }

                public string CpaTARGET { get; set; }

                public string CpaSCAN { get; set; }

                public string CpaTV_CH { get; set; }

                public string ChannelNameHeader { get; set; }

                public string ChannelNameDelimiter { get; set; }

                /// <summary>
                /// The int lock setting; not to be confused with the string Lock in
                /// PropertyListLayout.
                /// </summary>
                public int Lock { get; set; }

                public string LockPassword { get; set; }

                public int Lock_General { get; set; }

                public int Lock_PB { get; set; }

                public int Lock_Utility { get; set; }

                public int Lock_Receiver { get; set; }

                public int Lock_Transmitter { get; set; }

                public int Lock_Remote { get; set; }

                public int FlgStartupEXE { get; set; }

                public int StartupEXE { get; set; }

                public int FlgStartupDWL { get; set; }

                public int StartupDWL { get; set; }

                public int AFPeakHoldSetting { get; set; }

                public int TheUnitofRFLevelSetting { get; set; }

                public int ScaleSettingForSimpleStatusViewer { get; set; }

                public string DisplaySettingForATTGain { get; set; }

                public int RCG_AutoSave { get; set; }

                public int RCG_SaveTiming { get; set; }

                public string RCG_IntervalTime { get; set; }

                public int RCG_AbsoluteTime_EnableDisable { get; set; }

                public string RCG_AbsoluteTime1 { get; set; }

                public string RCG_AbsoluteTime2 { get; set; }

                public string RCG_AbsoluteTime3 { get; set; }

                public string RCG_AbsoluteTime4 { get; set; }

                public string RCG_AbsoluteTime5 { get; set; }

                public int RCG_SaveFolder { get; set; }

                public string RCG_CustomPath { get; set; }

                public int RCG_Other_AfterSavingFiles { get; set; }

                public int RCG_Other_OutputCSVFiles { get; set; }

                public int DisplaySetting_DeviceListSetting { get; set; }

                public int DisplaySetting_PropertyListSetting { get; set; }

                public int DisplaySetting_PropertyWindowSetting { get; set; }

                public int DisplaySetting_RFChartGrapherSetting { get; set; }

                public int DisplaySetting_StatusViewerSetting { get; set; }

                public int DisplaySetting_SimpleStatusViewerSetting { get; set; }

                public int DisplaySetting_GroupControlSetting { get; set; }

                public int DisplaySetting_OtherSetting { get; set; }

                public int Loc1_DisplaySettingOnPropertyList { get; set; }

                public int Loc2_DisplaySettingOnPropertyList { get; set; }

                public int Loc3_DisplaySettingOnPropertyList { get; set; }

                public int Loc4_DisplaySettingOnPropertyList { get; set; }

                /// <summary>
                /// DisplaySettingInRFChartGrapher and DisplaySettingInRFChartAnalyzer are the only
                /// unsigned properties in General.
                /// </summary>
                public uint DisplaySettingInRFChartGrapher { get; set; }

                public uint DisplaySettingInRFChartAnalyzer { get; set; }

                /// <summary>
                /// Layer3Switching, UseSharedDanteInterface, AutoConnectVisible and
                /// AutoConnectEnable are ints here and are turned into bools by the outer class
                /// with an == 1 test.
                /// </summary>
                public int Layer3Switching { get; set; }

                public string NetworkInterfaceGUID { get; set; }

                public string NetworkInterfaceDevice { get; set; }

                public int IPRangeMaxForReceiver { get; set; }

                public int IPRangeMaxForRMU { get; set; }

                public int IPRangeMaxForBC { get; set; }

                public int IPRangeMaxForPB { get; set; }

                public int Dante_StatusInterval { get; set; }

                public int UseSharedDanteInterface { get; set; }

                public string NetworkInterfaceGUIDforDantePrimary { get; set; }

                public string NetworkInterfaceDeviceforDantePrimary { get; set; }

                public string NetworkInterfaceGUIDforDanteSecondary { get; set; }

                public string NetworkInterfaceDeviceforDanteSecondary { get; set; }

                public int AutoConnectVisible { get; set; }

                public int AutoConnectEnable { get; set; }

                public int AutoConnectNumber { get; set; }

                public int AutoConnectRetryNum { get; set; }

                public int AutoConnectRetryInterval { get; set; }

                public int AutoConnectInterval { get; set; }

                public string SpectrumGraphScales_J { get; set; }

                public string SpectrumGraphScales_U { get; set; }

                public string SpectrumGraphScales_CE { get; set; }

                public string SpectrumGraphScales_CN { get; set; }

                public int SpectrumGraphScaleIndex_J { get; set; }

                public int SpectrumGraphScaleIndex_U { get; set; }

                public int SpectrumGraphScaleIndex_CE { get; set; }

                public int SpectrumGraphScaleIndex_CN { get; set; }

                /// <summary>
                /// RFR_FILTER_MIN and RFR_FILTER_MAX are stored as text, and the outer class turns
                /// them into floats on each read, falling back to 0.
                /// </summary>
                public string RFR_FILTER_MIN { get; set; }

                public string RFR_FILTER_MAX { get; set; }
            }

            /// <summary>
            /// Has no setters exposed by the outer class, so these values keep what ParseFromIni
            /// assigned.
            /// </summary>
            public class Network
            {
                /// <summary>
                /// Same role as General.Id, for the Network section.
                /// </summary>
                public static readonly string Id = "Network";

                public int Timeout { get; set; }

                public int StatusInterval { get; set; }

                public int StatusIntervalforPB { get; set; }

                public int Retry { get; set; }

                public int DetectDeviceCount { get; set; }

                public int DetectDeviceInterval { get; set; }

                public string AvailableNetworks { get; set; }
            }

            /// <summary>
            /// Holds the window size and position values that the outer class exposes for reading
            /// and writing.
            /// </summary>
            public class WindowStatus
            {
                public static readonly string Id = "WindowStatus";

                public int FrameWidth { get; set; }

                public int FrameHeight { get; set; }

                public int FrameLeft { get; set; }

                public int FrameTop { get; set; }

                /// <summary>
                /// Has no accessor in the outer class; it is carried only inside the section object
                /// that ParseFromIni fills and ExportToIni receives.
                /// </summary>
                public int Maximized { get; set; }
            }

            /// <summary>
            /// All properties are strings, which matches the string accessors of
            /// IDwlNcPropertyListLayout in the outer class.
            /// </summary>
            public class PropertyListLayout
            {
                /// <summary>
                /// Same role as the other section Ids, naming this section for both load and save.
                /// </summary>
                public static readonly string Id = "PropertyListLayout";

                public string Label { get; set; }

                public string Rx_IP_Address { get; set; }

                public string PB_IP_Address { get; set; }

                public string Base_Unit_Type { get; set; }

                public string PB_Name { get; set; }

                public string PB_ANT_ATT_a { get; set; }

                public string PB_ANT_ATT_b { get; set; }

                public string PB_ANT_DC_Output { get; set; }

                public string Analog_OUT_Level { get; set; }

                public string AES_EBU_LVL_MIC { get; set; }

                public string PB_Sync_Source { get; set; }

                public string Phones_Output { get; set; }

                public string PB_Alert_function { get; set; }

                public string PB_QL_Alert_SENS { get; set; }

                public string Receiver_Type { get; set; }

                public string Receiver_Model { get; set; }

                public string Receiver_Name { get; set; }

                public string Dante_ID_Mode { get; set; }

                public string Dante_ID { get; set; }

                public string Band_Block { get; set; }

                public string Band_Utility { get; set; }

                public string Rx_ANT_ATT_a { get; set; }

                public string Rx_ANT_ATT_b { get; set; }

                public string Rx_ANT_ATT_c { get; set; }

                public string Rx_ANT_ATT_d { get; set; }

                public string Rx_ANT_DC_Output { get; set; }

                public string Diversity { get; set; }

                public string Monitor_Mode { get; set; }

                public string Rx_Sync_Source { get; set; }

                public string Delay_Adjust { get; set; }

                public string Subout_Select { get; set; }

                public string Rx_Alert_function { get; set; }

                public string Rx_QL_Alert_SENS { get; set; }

                public string Rx_Lock { get; set; }

                public string Band_Receiver { get; set; }

                public string GP_CH { get; set; }

                public string Frequency { get; set; }

                public string Encryption { get; set; }

                public string Codec_mode { get; set; }

                public string BAL_Out_Level { get; set; }

                public string Main_Out_Level { get; set; }

                public string UNBAL_Out_ATT { get; set; }

                public string Ground_Lift { get; set; }

                public string AF_Output { get; set; }

                public string Channel_Label { get; set; }

                public string Transmitter_Type { get; set; }

                public string Transmitter_Name { get; set; }

                public string Power_Save { get; set; }

                public string RF_Power { get; set; }

                public string Input_Level { get; set; }

                public string ATT { get; set; }

                public string LCF { get; set; }

                public string Plus_48V { get; set; }

                public string Battery_Remain { get; set; }

                public string Time { get; set; }

                public string Internal_SG { get; set; }

                /// <summary>
                /// The string Lock setting of this section, independent of General.Lock and of
                /// Rx_Lock.
                /// </summary>
                public string Lock { get; set; }

                public string Power_SW_State { get; set; }

                public string RF_Remote { get; set; }
            }
        }
    }
}
