/*
 * Keeps the on/off display options of eight named groups as observable bool properties:
 * DeviceList, PropertyList, PropertyWindow, RFChartGrapher, StatusViewer, SimpleStatus,
 * GroupControl and Other. It converts them to and from one int bit mask per group held on
 * dwlNc.General. PutDwlNc reads every property, builds each group's mask from zero, assigns the
 * eight ints to dwlNc.General and then calls dwlNc.Save(). GetDwlNc reads the eight ints back and
 * sets every property from its bit, so bound views are notified only of flags that differ. All
 * property accessors lock on the instance, and the int fields mirror whichever mask was last built
 * or read.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Derives from MvvmLight's ObservableObject to get RaisePropertyChanged. Nothing is read at
    /// construction: until GetDwlNc runs, each property holds its field's initial value. That value
    /// is false for every flag except StatusViewerNumber and StatusViewerLabel.
    /// </summary>
    public class DisplaySettings : ObservableObject, IDisplaySettings
    {
        #region MASKS
        /// <summary>
        /// Each group numbers its bits from 0 on its own, so the same bit means different flags in
        /// different groups: value 1 is Label in DeviceList, Number in PropertyList and PowerSave
        /// in GroupControl. A mask only makes sense against its own group's integer, and the
        /// integers must not be mixed between groups.
        /// </summary>
        private static readonly int MASK_DEVICELIST_BASE = 0x1;
        /// <summary>
        /// These are static readonly fields, not constants, and static initializers run in the
        /// order they are written. Each derived mask therefore has to stay below the BASE it reads.
        /// Placed above it, BASE would still be 0 at that point, the mask would be 0, and its flag
        /// would never be saved or loaded.
        /// </summary>
        private static readonly int MASK_DEVICELIST_Label = MASK_DEVICELIST_BASE;
        /// <summary>
        /// DeviceList uses bits 0 and 1, so its integer ranges from 0 to 3; 3 means Label and
        /// TxName are both on.
        /// </summary>
        private static readonly int MASK_DEVICELIST_TxName = MASK_DEVICELIST_BASE << 1;

        /// <summary>
        /// PropertyList also uses bits 0 and 1: Number is 1 and Label is 2, so a stored 2 means
        /// Label only.
        /// </summary>
        private static readonly int MASK_PROPERTYLIST_BASE = 0x1;
        private static readonly int MASK_PROPERTYLIST_Number = MASK_PROPERTYLIST_BASE;
        private static readonly int MASK_PROPERTYLIST_Label = MASK_PROPERTYLIST_BASE << 1;

        /// <summary>
        /// PropertyWindow defines only bit 0, so PutDwlNc writes 0 or 1 and GetDwlNc looks at
        /// nothing else in the stored value.
        /// </summary>
        private static readonly int MASK_PROPERTYWINDOW_BASE = 0x1;
        private static readonly int MASK_PROPERTYWINDOW_Label = MASK_PROPERTYWINDOW_BASE;

        /// <summary>
        /// RFChartGrapher has the same layout as DeviceList: Label is 1 and TxName is 2.
        /// </summary>
        private static readonly int MASK_RFCHARTGRAPHER_BASE = 0x1;
        private static readonly int MASK_RFCHARTGRAPHER_Label = MASK_RFCHARTGRAPHER_BASE;
        private static readonly int MASK_RFCHARTGRAPHER_TxName = MASK_RFCHARTGRAPHER_BASE << 1;

        /// <summary>
        /// StatusViewer fills bits 0 through 19 with no gaps, so all flags on gives 0xFFFFF
        /// (1048575). The top bit, 1 &lt;&lt; 19, is 524288, far below the int sign bit, so every
        /// StatusViewer mask is a non-negative int. SearchTX is bit 16 even though its field and
        /// property appear near the top of their lists.
        /// </summary>
        private static readonly int MASK_STATUSVIEWER_BASE = 0x1;
        private static readonly int MASK_STATUSVIEWER_Number = MASK_STATUSVIEWER_BASE;
        private static readonly int MASK_STATUSVIEWER_Label = MASK_STATUSVIEWER_BASE << 1;
        private static readonly int MASK_STATUSVIEWER_GPCH = MASK_STATUSVIEWER_BASE << 2;
        private static readonly int MASK_STATUSVIEWER_Frequency = MASK_STATUSVIEWER_BASE << 3;
        private static readonly int MASK_STATUSVIEWER_RFalert = MASK_STATUSVIEWER_BASE << 4;
        private static readonly int MASK_STATUSVIEWER_RFmeter = MASK_STATUSVIEWER_BASE << 5;
        private static readonly int MASK_STATUSVIEWER_QLalert = MASK_STATUSVIEWER_BASE << 6;
        private static readonly int MASK_STATUSVIEWER_QLmeter = MASK_STATUSVIEWER_BASE << 7;
        private static readonly int MASK_STATUSVIEWER_TxName = MASK_STATUSVIEWER_BASE << 8;
        private static readonly int MASK_STATUSVIEWER_Individual = MASK_STATUSVIEWER_BASE << 9;
        private static readonly int MASK_STATUSVIEWER_AFmeter = MASK_STATUSVIEWER_BASE << 10;
        private static readonly int MASK_STATUSVIEWER_AFPeakAlert = MASK_STATUSVIEWER_BASE << 11;
        private static readonly int MASK_STATUSVIEWER_BatteryStatus = MASK_STATUSVIEWER_BASE << 12;
        private static readonly int MASK_STATUSVIEWER_RFPowerStatus = MASK_STATUSVIEWER_BASE << 13;
        private static readonly int MASK_STATUSVIEWER_RFRemoteStatus = MASK_STATUSVIEWER_BASE << 14;
        private static readonly int MASK_STATUSVIEWER_WordSyncStatus = MASK_STATUSVIEWER_BASE << 15;
        private static readonly int MASK_STATUSVIEWER_SearchTX = MASK_STATUSVIEWER_BASE << 16;
        private static readonly int MASK_STATUSVIEWER_AutoFreqChangeStatus = MASK_STATUSVIEWER_BASE << 17;
        private static readonly int MASK_STATUSVIEWER_OutputChannel = MASK_STATUSVIEWER_BASE << 18;
        private static readonly int MASK_STATUSVIEWER_DanteAudioMonitoring = MASK_STATUSVIEWER_BASE << 19;

        /// <summary>
        /// SimpleStatus uses bits 0 to 6, 8 and 11 to 15. Bits 7, 9 and 10 have no mask here, so
        /// PutDwlNc always writes them as 0 and GetDwlNc ignores them. All defined flags on gives
        /// 127 + 256 + 63488 = 63871.
        /// </summary>
        private static readonly int MASK_SIMPLESTATUS_BASE = 0x1;
        private static readonly int MASK_SIMPLESTATUS_Number = MASK_SIMPLESTATUS_BASE;
        private static readonly int MASK_SIMPLESTATUS_Label = MASK_SIMPLESTATUS_BASE << 1;
        private static readonly int MASK_SIMPLESTATUS_TxName = MASK_SIMPLESTATUS_BASE << 2;
        private static readonly int MASK_SIMPLESTATUS_QLalert = MASK_SIMPLESTATUS_BASE << 3;
        private static readonly int MASK_SIMPLESTATUS_QLmeter = MASK_SIMPLESTATUS_BASE << 4;
        private static readonly int MASK_SIMPLESTATUS_RFmeter = MASK_SIMPLESTATUS_BASE << 5;
        private static readonly int MASK_SIMPLESTATUS_RFalert = MASK_SIMPLESTATUS_BASE << 6;
        /// <summary>
        /// The spelling BattertStatus is shared with the public property SimpleStatusBattertStatus
        /// and the name passed to RaisePropertyChanged, while the backing field is spelled
        /// bSimpleStatusBatteryStatus; a search for one spelling misses the other.
        /// </summary>
        private static readonly int MASK_SIMPLESTATUS_BattertStatus = MASK_SIMPLESTATUS_BASE << 8;
        private static readonly int MASK_SIMPLESTATUS_SearchTX = MASK_SIMPLESTATUS_BASE << 11;
        private static readonly int MASK_SIMPLESTATUS_AutoFreqChangeStatus = MASK_SIMPLESTATUS_BASE << 12;
        private static readonly int MASK_SIMPLESTATUS_OutputChannel = MASK_SIMPLESTATUS_BASE << 13;
        private static readonly int MASK_SIMPLESTATUS_DanteAudioMonitoring = MASK_SIMPLESTATUS_BASE << 14;
        private static readonly int MASK_SIMPLESTATUS_AFMeterArea = MASK_SIMPLESTATUS_BASE << 15;

        /// <summary>
        /// GroupControl uses bits 0 to 11 without gaps, so all flags on gives 4095. BatteryDisplay
        /// is bit 11 (2048), although its field and property sit between 48V and TimeReset.
        /// </summary>
        private static readonly int MASK_GROUPCONTROL_BASE = 0x1;
        private static readonly int MASK_GROUPCONTROL_PowerSave = MASK_GROUPCONTROL_BASE;
        private static readonly int MASK_GROUPCONTROL_RFPower = MASK_GROUPCONTROL_BASE << 1;
        private static readonly int MASK_GROUPCONTROL_InputLevel = MASK_GROUPCONTROL_BASE << 2;
        private static readonly int MASK_GROUPCONTROL_ATT = MASK_GROUPCONTROL_BASE << 3;
        private static readonly int MASK_GROUPCONTROL_LCF = MASK_GROUPCONTROL_BASE << 4;
        private static readonly int MASK_GROUPCONTROL_48V = MASK_GROUPCONTROL_BASE << 5;
        private static readonly int MASK_GROUPCONTROL_TimeReset = MASK_GROUPCONTROL_BASE << 6;
        private static readonly int MASK_GROUPCONTROL_InternalSG = MASK_GROUPCONTROL_BASE << 7;
        private static readonly int MASK_GROUPCONTROL_PowerSWLock = MASK_GROUPCONTROL_BASE << 8;
        private static readonly int MASK_GROUPCONTROL_AllMuting = MASK_GROUPCONTROL_BASE << 9;
        private static readonly int MASK_GROUPCONTROL_ClearAFPeakhold = MASK_GROUPCONTROL_BASE << 10;
        private static readonly int MASK_GROUPCONTROL_BatteryDisplay = MASK_GROUPCONTROL_BASE << 11;

        /// <summary>
        /// Other has a single flag in bit 0, so its integer is written as 0 or 1.
        /// </summary>
        private static readonly int MASK_OTHER_BASE = 0x1;
        private static readonly int MASK_OTHER_IndividualMutingEnabled = MASK_OTHER_BASE;
        #endregion MASKS

        // DeviceList
        private bool bDeviceListLabel = false;
        /// <summary>
        /// Each bool field backs exactly one public property below and is only read or written
        /// inside that property's lock. The initial values here are what PutDwlNc saves if it runs
        /// before GetDwlNc.
        /// </summary>
        private bool bDeviceListTxName = false;

        // PropertyList
        private bool bPropertyListNumber = false;
        private bool bPropertyListLabel = false;

        // PropertyWindow
        private bool bPropertyWindowLabel = false;

        // RFChartGrapher
        private bool bRFChartGrapherLabel = false;
        private bool bRFChartGrapherTxName = false;

        // StatusViewer
        private bool bStatusViewerNumber = true ;
        /// <summary>
        /// StatusViewerNumber above and this field are the only flags that start true. A fresh
        /// instance saved without a prior GetDwlNc therefore writes StatusViewer as 1 | 2 = 3 and
        /// writes 0 for each of the other seven groups.
        /// </summary>
        private bool bStatusViewerLabel = true ;
        private bool bStatusViewerSearchTX = false;
        private bool bStatusViewerGPCH = false;
        private bool bStatusViewerFrequency = false;
        private bool bStatusViewerRFalert = false;
        private bool bStatusViewerRFmeter = false;
        private bool bStatusViewerQLalert = false;
        private bool bStatusViewerQLmeter = false;
        private bool bStatusViewerTxName = false;
        private bool bStatusViewerIndividual = false;
        private bool bStatusViewerAFmeter = false;
        private bool bStatusViewerAFPeakAlert = false;
        private bool bStatusViewerBatteryStatus = false;
        private bool bStatusViewerRFPowerStatus = false;
        private bool bStatusViewerRFRemoteStatus = false;
        private bool bStatusViewerWordSyncStatus = false;
        private bool bStatusViewerAutoFreqChangeStatus = false;
        private bool bStatusViewerDanteAudioMonitoring = false;
        private bool bStatusViewerOutputChannel = false;

        // SimpleStatus
        private bool bSimpleStatusNumber = false;
        private bool bSimpleStatusSearchTX = false;
        private bool bSimpleStatusLabel = false;
        private bool bSimpleStatusTxName = false;
        private bool bSimpleStatusQLalert = false;
        private bool bSimpleStatusQLmeter = false;
        private bool bSimpleStatusRFmeter = false;
        private bool bSimpleStatusRFalert = false;
        /// <summary>
        /// Backs SimpleStatusBattertStatus; the field uses the spelling Battery while the property
        /// and its mask use Battert.
        /// </summary>
        private bool bSimpleStatusBatteryStatus = false;
        private bool bSimpleStatusAutoFreqChangeStatus = false;
        private bool bSimpleStatusDanteAudioMonitoring = false;
        private bool bSimpleStatusAFMeterArea = false;
        private bool bSimpleStatusOutputChannel = false;

        // GroupControl
        private bool bGroupControlPowerSave = false;
        private bool bGroupControlRFPower = false;
        private bool bGroupControlInputLevel = false;
        private bool bGroupControlATT = false;
        private bool bGroupControlLCF = false;
        private bool bGroupControl48V = false;
        /// <summary>
        /// Backs GroupControlBatteryDisplay; the field name is spelled bGroupControBatteryDisplay,
        /// without the l.
        /// </summary>
        private bool bGroupControBatteryDisplay = false;
        private bool bGroupControlTimeReset = false;
        private bool bGroupControlInternalSG = false;
        private bool bGroupControlPowerSWLock = false;
        private bool bGroupControlAllMuting = false;
        private bool bGroupControlClearAFPeakhold = false;

        // Other
        private bool bOtherIndividual = false;

        // Other variables.
        private int intDisplaySetting_DeviceListSetting = 0;
        /// <summary>
        /// This int and its neighbours, starting with the DeviceList one above, cache the last mask
        /// of each group. PutDwlNc sets each just before writing it to dwlNc.General, and GetDwlNc
        /// sets each right after reading it. They start at 0, so before either method runs they do
        /// not match the bool defaults, under which StatusViewer would be 3.
        /// </summary>
        private int intDisplaySetting_PropertyListSetting = 0;
        private int intDisplaySetting_PropertyWindowSetting = 0;
        private int intDisplaySetting_RFChartGrapherSetting = 0;
        private int intDisplaySetting_StatusViewerSetting = 0;
        private int intDisplaySetting_SimpleStatusViewerSetting = 0;
        private int intDisplaySetting_GroupControlSetting = 0;
        private int intDisplaySetting_OtherSetting = 0;
        /// <summary>
        /// Holds the object whose General member carries the eight saved integers and whose Save
        /// method PutDwlNc calls. It is set only by the constructor and never checked for null, so
        /// a null reference surfaces as a NullReferenceException on the first General access in
        /// either method.
        /// </summary>
        private IDwlNc dwlNc;

        /// <summary>
        /// Only stores the reference and reads nothing, so callers that want stored settings must
        /// call GetDwlNc after construction. If PutDwlNc is called first, it assigns the defaults
        /// over whatever dwlNc.General held.
        /// </summary>
        public DisplaySettings(IDwlNc iDwlNc)
        {
            dwlNc = iDwlNc;
        }

        /// <summary>
        /// Encodes every property into one integer per group in the fixed order DeviceList,
        /// PropertyList, PropertyWindow, RFChartGrapher, StatusViewer, SimpleStatus, GroupControl,
        /// Other. Each result goes to the cached field and the matching dwlNc.General property, and
        /// dwlNc.Save() is called once at the end. Each property is read through its own locking
        /// getter, so a mask reflects the value each getter returned when it ran. Bits with no mask
        /// in a group are always written as 0, whatever was stored there before.
        /// </summary>
        public void PutDwlNc()
        {
            // Mask is reset to 0 before every group. Without a reset, bits from the previous group
            // would leak into the next group's integer, where the same positions mean other flags.
            int Mask;
            Mask = 0;

            // DeviceList
            if (DeviceListLabel == true)
                Mask |= MASK_DEVICELIST_Label;
            // TxName is bit 1, so Label and TxName both on give 1 | 2 = 3, and TxName alone gives
            // 2.
            if (DeviceListTxName == true)
                Mask |= MASK_DEVICELIST_TxName;
            // The cached field is set first and then copied, so the cached field and dwlNc.General
            // hold the same value once this group is done.
            intDisplaySetting_DeviceListSetting = Mask;
            dwlNc.General.DisplaySetting_DeviceListSetting = intDisplaySetting_DeviceListSetting;

            // PropertyList
            Mask = 0;
            // Number adds 1 and Label adds 2; with both off, this group's integer stays 0.
            if (PropertyListNumber == true)
                Mask |= MASK_PROPERTYLIST_Number;
            if (PropertyListLabel == true)
                Mask |= MASK_PROPERTYLIST_Label;
            intDisplaySetting_PropertyListSetting = Mask;
            dwlNc.General.DisplaySetting_PropertyListSetting = intDisplaySetting_PropertyListSetting;

            // PropertyWindow
            Mask = 0;
            // PropertyWindow has one flag, so this group's integer is 0 or 1.
            if (PropertyWindowLabel == true)
                Mask |= MASK_PROPERTYWINDOW_Label;
            intDisplaySetting_PropertyWindowSetting = Mask;
            dwlNc.General.DisplaySetting_PropertyWindowSetting = intDisplaySetting_PropertyWindowSetting;

            // RFChartGrapher
            Mask = 0;
            // RFChartGrapher follows the DeviceList pattern: Label adds 1 and TxName adds 2.
            if (RFChartGrapherLabel == true)
                Mask |= MASK_RFCHARTGRAPHER_Label;
            if (RFChartGrapherTxName == true)
                Mask |= MASK_RFCHARTGRAPHER_TxName;
            intDisplaySetting_RFChartGrapherSetting = Mask;
            dwlNc.General.DisplaySetting_RFChartGrapherSetting = intDisplaySetting_RFChartGrapherSetting;

            // StatusViewer
            Mask = 0;
            // Worked example: with the defaults (Number and Label on) plus StatusViewerFrequency
            // on and everything else off, the tests below add 1, 2 and 8, giving 11.
            if (StatusViewerNumber == true)
                Mask |= MASK_STATUSVIEWER_Number;
            if (StatusViewerLabel == true)
                Mask |= MASK_STATUSVIEWER_Label;
            if (StatusViewerGPCH == true)
                Mask |= MASK_STATUSVIEWER_GPCH;
            if (StatusViewerFrequency == true)
                Mask |= MASK_STATUSVIEWER_Frequency;
            if (StatusViewerRFalert == true)
                Mask |= MASK_STATUSVIEWER_RFalert;
            if (StatusViewerRFmeter == true)
                Mask |= MASK_STATUSVIEWER_RFmeter;
            if (StatusViewerQLalert == true)
                Mask |= MASK_STATUSVIEWER_QLalert;
            if (StatusViewerQLmeter == true)
                Mask |= MASK_STATUSVIEWER_QLmeter;
            // TxName adds 256 (bit 8); with the two defaults also on, the result becomes 259.
            if (StatusViewerTxName == true)
                Mask |= MASK_STATUSVIEWER_TxName;
            if (StatusViewerIndividual == true)
                Mask |= MASK_STATUSVIEWER_Individual;
            if (StatusViewerAFmeter == true)
                Mask |= MASK_STATUSVIEWER_AFmeter;
            if (StatusViewerAFPeakAlert == true)
                Mask |= MASK_STATUSVIEWER_AFPeakAlert;
            if (StatusViewerBatteryStatus == true)
                Mask |= MASK_STATUSVIEWER_BatteryStatus;
            if (StatusViewerRFPowerStatus == true)
                Mask |= MASK_STATUSVIEWER_RFPowerStatus;
            if (StatusViewerRFRemoteStatus == true)
                Mask |= MASK_STATUSVIEWER_RFRemoteStatus;
            if (StatusViewerWordSyncStatus == true)
                Mask |= MASK_STATUSVIEWER_WordSyncStatus;
            // SearchTX (bit 16) is tested after WordSyncStatus (bit 15) and before
            // AutoFreqChangeStatus (bit 17). The order of these tests does not affect the result
            // because OR is order-independent, but each property must stay paired with its own
            // mask.
            if (StatusViewerSearchTX == true)
                Mask |= MASK_STATUSVIEWER_SearchTX;
            if (StatusViewerAutoFreqChangeStatus == true)
                Mask |= MASK_STATUSVIEWER_AutoFreqChangeStatus;
            if (StatusViewerOutputChannel == true)
                Mask |= MASK_STATUSVIEWER_OutputChannel;
            if (StatusViewerDanteAudioMonitoring == true)
                Mask |= MASK_STATUSVIEWER_DanteAudioMonitoring;
            intDisplaySetting_StatusViewerSetting = Mask;
            dwlNc.General.DisplaySetting_StatusViewerSetting = intDisplaySetting_StatusViewerSetting;

            // SimpleStatus
            Mask = 0;
            // Worked example: SimpleStatusNumber, SimpleStatusRFalert and
            // SimpleStatusBattertStatus on give 1 | 64 | 256 = 321. No test sets bits 7, 9 or 10,
            // so any value stored there is cleared by this write.
            if (SimpleStatusNumber == true)
                Mask |= MASK_SIMPLESTATUS_Number;
            if (SimpleStatusLabel == true)
                Mask |= MASK_SIMPLESTATUS_Label;
            if (SimpleStatusTxName == true)
                Mask |= MASK_SIMPLESTATUS_TxName;
            if (SimpleStatusQLalert == true)
                Mask |= MASK_SIMPLESTATUS_QLalert;
            if (SimpleStatusQLmeter == true)
                Mask |= MASK_SIMPLESTATUS_QLmeter;
            if (SimpleStatusRFmeter == true)
                Mask |= MASK_SIMPLESTATUS_RFmeter;
            if (SimpleStatusRFalert == true)
                Mask |= MASK_SIMPLESTATUS_RFalert;
            // BattertStatus adds 256 (bit 8), skipping bit 7, which no SimpleStatus flag uses.
            if (SimpleStatusBattertStatus == true)
                Mask |= MASK_SIMPLESTATUS_BattertStatus;
            // SearchTX adds 2048 (bit 11) in this group, not the 65536 used for
            // StatusViewerSearchTX.
            if (SimpleStatusSearchTX == true)
                Mask |= MASK_SIMPLESTATUS_SearchTX;
            if (SimpleStatusAutoFreqChangeStatus == true)
                Mask |= MASK_SIMPLESTATUS_AutoFreqChangeStatus;
            if (SimpleStatusOutputChannel == true)
                Mask |= MASK_SIMPLESTATUS_OutputChannel;
            if (SimpleStatusDanteAudioMonitoring == true)
                Mask |= MASK_SIMPLESTATUS_DanteAudioMonitoring;
            if (SimpleStatusAFMeterArea == true)
                Mask |= MASK_SIMPLESTATUS_AFMeterArea;
            intDisplaySetting_SimpleStatusViewerSetting = Mask;
            dwlNc.General.DisplaySetting_SimpleStatusViewerSetting = intDisplaySetting_SimpleStatusViewerSetting;

            // GroupControl
            Mask = 0;
            // Worked example: GroupControlPowerSave and GroupControl48V on give 1 | 32 = 33;
            // adding GroupControlBatteryDisplay gives 33 | 2048 = 2081.
            if (GroupControlPowerSave == true)
                Mask |= MASK_GROUPCONTROL_PowerSave;
            if (GroupControlRFPower == true)
                Mask |= MASK_GROUPCONTROL_RFPower;
            if (GroupControlInputLevel == true)
                Mask |= MASK_GROUPCONTROL_InputLevel;
            if (GroupControlATT == true)
                Mask |= MASK_GROUPCONTROL_ATT;
            if (GroupControlLCF == true)
                Mask |= MASK_GROUPCONTROL_LCF;
            if (GroupControl48V == true)
                Mask |= MASK_GROUPCONTROL_48V;
            if (GroupControlTimeReset == true)
                Mask |= MASK_GROUPCONTROL_TimeReset;
            if (GroupControlInternalSG == true)
                Mask |= MASK_GROUPCONTROL_InternalSG;
            if (GroupControlPowerSWLock == true)
                Mask |= MASK_GROUPCONTROL_PowerSWLock;
            if (GroupControlAllMuting == true)
                Mask |= MASK_GROUPCONTROL_AllMuting;
            if (GroupControlClearAFPeakhold == true)
                Mask |= MASK_GROUPCONTROL_ClearAFPeakhold;
            // BatteryDisplay adds 2048 (bit 11), the top GroupControl bit, although it is tested
            // last, after ClearAFPeakhold (1024).
            if (GroupControlBatteryDisplay == true)
                Mask |= MASK_GROUPCONTROL_BatteryDisplay;
            intDisplaySetting_GroupControlSetting = Mask;
            dwlNc.General.DisplaySetting_GroupControlSetting = intDisplaySetting_GroupControlSetting;

            // Other
            Mask = 0;
            // Only OtherIndividualMutingEnabled maps into this group, as bit 0. It is separate
            // from StatusViewerIndividual, which is bit 9 of the StatusViewer integer.
            if (OtherIndividualMutingEnabled == true)
                Mask |= MASK_OTHER_IndividualMutingEnabled;
            intDisplaySetting_OtherSetting = Mask;
            // This is the last General assignment, and dwlNc.Save() follows once, after all eight
            // integers are set. If any earlier step throws, Save is not reached, while the General
            // values already assigned stay assigned.
            dwlNc.General.DisplaySetting_OtherSetting = intDisplaySetting_OtherSetting;

            // Save
            dwlNc.Save();
        }

        /// <summary>
        /// Reverses PutDwlNc group by group in the same order: it copies the integer from
        /// dwlNc.General into the cached field, then sets each property of that group to whether
        /// its bit is nonzero. Bits outside the group's masks land in the cached field but never
        /// affect a property. Because setters skip equal values, two calls in a row raise
        /// PropertyChanged at most on the first call, and only for flags that differed. A GetDwlNc
        /// followed by PutDwlNc writes each integer back unchanged except that unassigned bits
        /// become 0.
        /// </summary>
        public void GetDwlNc()
        {
            // DeviceList
            intDisplaySetting_DeviceListSetting = dwlNc.General.DisplaySetting_DeviceListSetting;
            // Each flag is set on both branches, so every property is overwritten from its stored
            // bit. Worked example: a stored 2 sets DeviceListLabel false (2 & 1 = 0) and
            // DeviceListTxName true (2 & 2 = 2).
            if ((intDisplaySetting_DeviceListSetting & MASK_DEVICELIST_Label) != 0)
                DeviceListLabel = true;
            else
                DeviceListLabel = false;
            if ((intDisplaySetting_DeviceListSetting & MASK_DEVICELIST_TxName) != 0)
                DeviceListTxName = true;
            else
                DeviceListTxName = false;

            // PropertyList
            intDisplaySetting_PropertyListSetting = dwlNc.General.DisplaySetting_PropertyListSetting;
            if ((intDisplaySetting_PropertyListSetting & MASK_PROPERTYLIST_Number) != 0)
                PropertyListNumber = true;
            else
                PropertyListNumber = false;
            // Label is bit 1, so a stored 1 turns on Number only and a stored 2 turns on Label
            // only.
            if ((intDisplaySetting_PropertyListSetting & MASK_PROPERTYLIST_Label) != 0)
                PropertyListLabel = true;
            else
                PropertyListLabel = false;

            // PropertyWindow
            intDisplaySetting_PropertyWindowSetting = dwlNc.General.DisplaySetting_PropertyWindowSetting;
            // Only bit 0 is tested, so a stored 5 still reads as PropertyWindowLabel true (5 & 1 =
            // 1). The extra bit 2 stays only in the cached field, and a later PutDwlNc writes back
            // 1.
            if ((intDisplaySetting_PropertyWindowSetting & MASK_PROPERTYWINDOW_Label) != 0)
                PropertyWindowLabel = true;
            else
                PropertyWindowLabel = false;

            // RFChartGrapher
            intDisplaySetting_RFChartGrapherSetting = dwlNc.General.DisplaySetting_RFChartGrapherSetting;
            // RFChartGrapher decodes the same way as DeviceList: 1 is Label and 2 is TxName, so a
            // stored 3 turns both on.
            if ((intDisplaySetting_RFChartGrapherSetting & MASK_RFCHARTGRAPHER_Label) != 0)
                RFChartGrapherLabel = true;
            else
                RFChartGrapherLabel = false;
            if ((intDisplaySetting_RFChartGrapherSetting & MASK_RFCHARTGRAPHER_TxName) != 0)
                RFChartGrapherTxName = true;
            else
                RFChartGrapherTxName = false;

            // StatusViewer
            intDisplaySetting_StatusViewerSetting = dwlNc.General.DisplaySetting_StatusViewerSetting;
            // A stored 0 also turns StatusViewerNumber and StatusViewerLabel off, replacing their
            // true defaults; those defaults apply only while GetDwlNc has not run. Worked example:
            // a stored 11 turns on Number (1), Label (2) and Frequency (8) and turns every other
            // StatusViewer flag off.
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_Number) != 0)
                StatusViewerNumber = true;
            else
                StatusViewerNumber = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_Label) != 0)
                StatusViewerLabel = true;
            else
                StatusViewerLabel = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_GPCH) != 0)
                StatusViewerGPCH = true;
            else
                StatusViewerGPCH = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_Frequency) != 0)
                StatusViewerFrequency = true;
            else
                StatusViewerFrequency = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_RFalert) != 0)
                StatusViewerRFalert = true;
            else
                StatusViewerRFalert = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_RFmeter) != 0)
                StatusViewerRFmeter = true;
            else
                StatusViewerRFmeter = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_QLalert) != 0)
                StatusViewerQLalert = true;
            else
                StatusViewerQLalert = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_QLmeter) != 0)
                StatusViewerQLmeter = true;
            else
                StatusViewerQLmeter = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_TxName) != 0)
                StatusViewerTxName = true;
            else
                StatusViewerTxName = false;
            // Individual is bit 9 (512); a stored 512 alone turns on only this flag.
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_Individual) != 0)
                StatusViewerIndividual = true;
            else
                StatusViewerIndividual = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_AFmeter) != 0)
                StatusViewerAFmeter = true;
            else
                StatusViewerAFmeter = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_AFPeakAlert) != 0)
                StatusViewerAFPeakAlert = true;
            else
                StatusViewerAFPeakAlert = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_BatteryStatus) != 0)
                StatusViewerBatteryStatus = true;
            else
                StatusViewerBatteryStatus = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_RFPowerStatus) != 0)
                StatusViewerRFPowerStatus = true;
            else
                StatusViewerRFPowerStatus = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_RFRemoteStatus) != 0)
                StatusViewerRFRemoteStatus = true;
            else
                StatusViewerRFRemoteStatus = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_WordSyncStatus) != 0)
                StatusViewerWordSyncStatus = true;
            else
                StatusViewerWordSyncStatus = false;
            // SearchTX is bit 16 (65536); a stored 65539 (65536 + 3) turns on SearchTX, Number and
            // Label.
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_SearchTX ) != 0)
                StatusViewerSearchTX= true;
            else
                StatusViewerSearchTX = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_AutoFreqChangeStatus) != 0)
                StatusViewerAutoFreqChangeStatus = true;
            else
                StatusViewerAutoFreqChangeStatus = false;
            // DanteAudioMonitoring is decoded before OutputChannel here, the reverse of PutDwlNc.
            // Each test reads its own bit, so the resulting values are the same, and the order
            // only decides which PropertyChanged notification is raised first.
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_DanteAudioMonitoring) != 0)
                StatusViewerDanteAudioMonitoring = true;
            else
                StatusViewerDanteAudioMonitoring = false;
            if ((intDisplaySetting_StatusViewerSetting & MASK_STATUSVIEWER_OutputChannel) != 0)
                StatusViewerOutputChannel = true;
            else
                StatusViewerOutputChannel = false;

            // SimpleStatus
            intDisplaySetting_SimpleStatusViewerSetting = dwlNc.General.DisplaySetting_SimpleStatusViewerSetting;
            // Worked example: a stored 321 turns on SimpleStatusNumber, SimpleStatusRFalert and
            // SimpleStatusBattertStatus and turns the rest off. Bits 7, 9 and 10 are never tested,
            // so a stored 128 leaves every SimpleStatus flag off, and a later PutDwlNc writes it
            // back as 0.
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_Number) != 0)
                SimpleStatusNumber = true;
            else
                SimpleStatusNumber = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_Label) != 0)
                SimpleStatusLabel = true;
            else
                SimpleStatusLabel = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting  & MASK_SIMPLESTATUS_TxName) != 0)
                SimpleStatusTxName = true;
            else
                SimpleStatusTxName = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting  & MASK_SIMPLESTATUS_QLalert) != 0)
                SimpleStatusQLalert = true;
            else
                SimpleStatusQLalert = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting  & MASK_SIMPLESTATUS_QLmeter) != 0)
                SimpleStatusQLmeter = true;
            else
                SimpleStatusQLmeter = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting  & MASK_SIMPLESTATUS_RFmeter) != 0)
                SimpleStatusRFmeter = true;
            else
                SimpleStatusRFmeter = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting  & MASK_SIMPLESTATUS_RFalert) != 0)
                SimpleStatusRFalert = true;
            else
                SimpleStatusRFalert = false;
            // BattertStatus is bit 8 (256), one above the unassigned bit 7.
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_BattertStatus) != 0)
                SimpleStatusBattertStatus = true;
            else
                SimpleStatusBattertStatus = false;
            // SearchTX in this group is bit 11 (2048), a different position from StatusViewer's
            // SearchTX at bit 16.
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_SearchTX) != 0)
                SimpleStatusSearchTX = true;
            else
                SimpleStatusSearchTX = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_AutoFreqChangeStatus) != 0)
                SimpleStatusAutoFreqChangeStatus = true;
            else
                SimpleStatusAutoFreqChangeStatus = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_DanteAudioMonitoring) != 0)
                SimpleStatusDanteAudioMonitoring = true;
            else
                SimpleStatusDanteAudioMonitoring = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_OutputChannel) != 0)
                SimpleStatusOutputChannel = true;
            else
                SimpleStatusOutputChannel = false;
            if ((intDisplaySetting_SimpleStatusViewerSetting & MASK_SIMPLESTATUS_AFMeterArea) != 0)
                SimpleStatusAFMeterArea = true;
            else
                SimpleStatusAFMeterArea = false;

            // GroupControl
            intDisplaySetting_GroupControlSetting = dwlNc.General.DisplaySetting_GroupControlSetting;
            // Worked example: a stored 33 turns on GroupControlPowerSave (1) and GroupControl48V
            // (32) and turns off the other ten GroupControl flags.
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_PowerSave) != 0)
                GroupControlPowerSave = true;
            else
                GroupControlPowerSave = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_RFPower) != 0)
                GroupControlRFPower = true;
            else
                GroupControlRFPower = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_InputLevel) != 0)
                GroupControlInputLevel = true;
            else
                GroupControlInputLevel = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_ATT) != 0)
                GroupControlATT = true;
            else
                GroupControlATT = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_LCF) != 0)
                GroupControlLCF = true;
            else
                GroupControlLCF = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_48V) != 0)
                GroupControl48V = true;
            else
                GroupControl48V = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_TimeReset) != 0)
                GroupControlTimeReset = true;
            else
                GroupControlTimeReset = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_InternalSG) != 0)
                GroupControlInternalSG = true;
            else
                GroupControlInternalSG = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_PowerSWLock) != 0)
                GroupControlPowerSWLock = true;
            else
                GroupControlPowerSWLock = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_AllMuting) != 0)
                GroupControlAllMuting = true;
            else
                GroupControlAllMuting = false;
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_ClearAFPeakhold) != 0)
                GroupControlClearAFPeakhold = true;
            else
                GroupControlClearAFPeakhold = false;
            // BatteryDisplay is bit 11 (2048), the highest GroupControl bit, so a stored 4095
            // turns all twelve GroupControl flags on.
            if ((intDisplaySetting_GroupControlSetting & MASK_GROUPCONTROL_BatteryDisplay) != 0)
                GroupControlBatteryDisplay = true;
            else
                GroupControlBatteryDisplay = false;

            // Other
            intDisplaySetting_OtherSetting = dwlNc.General.DisplaySetting_OtherSetting;
            // Only bit 0 is tested. Any higher bits in the stored Other value stay only in the
            // cached field and are dropped by the next PutDwlNc.
            if ((intDisplaySetting_OtherSetting & MASK_OTHER_IndividualMutingEnabled) != 0)
                OtherIndividualMutingEnabled = true;
            else
                OtherIndividualMutingEnabled = false;

        }

        /// <summary>
        /// Bit 0 (value 1) of the DeviceList integer. Every property below has the same shape: a
        /// getter and a setter that lock on this instance around a single bool field. The setter
        /// raises PropertyChanged under the property's own name only when the value changes.
        /// </summary>
        public bool DeviceListLabel
        {
            // Assigning the value already held does nothing, so GetDwlNc reloading unchanged
            // settings raises no notifications for them.
            set
            {
                // All properties lock the same object (this), so a thread inside any getter or
                // setter blocks other threads from every property of this instance until it
                // leaves. The lock is re-entrant, so the same thread may read other properties
                // from within it.
                lock (this)
                {
                    if (bDeviceListLabel != value)
                    {
                        bDeviceListLabel = value;
                        // This is raised while the lock is still held, so PropertyChanged handlers
                        // run inside it. A handler that waits for another thread which itself
                        // needs this instance's lock would block both.
                        RaisePropertyChanged("DeviceListLabel");
                    }
                }
            }
            get
            {
                // Taking the same lock as the setter makes a read wait for any setter in progress
                // on another thread and then see its completed value.
                lock (this)
                {
                    return bDeviceListLabel;
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of the DeviceList integer; PutDwlNc adds 2 when this is true.
        /// </summary>
        public bool DeviceListTxName
        {
            set
            {
                lock (this)
                {
                    if (bDeviceListTxName != value)
                    {
                        bDeviceListTxName = value;
                        RaisePropertyChanged("DeviceListTxName");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bDeviceListTxName;
                }
            }

        }

        /// <summary>
        /// Bit 0 (value 1) of the PropertyList integer.
        /// </summary>
        public bool PropertyListNumber
        {
            set
            {
                lock (this)
                {
                    if (bPropertyListNumber != value)
                    {
                        bPropertyListNumber = value;
                        RaisePropertyChanged("PropertyListNumber");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bPropertyListNumber;
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of the PropertyList integer.
        /// </summary>
        public bool PropertyListLabel
        {
            set
            {
                lock (this)
                {
                    if (bPropertyListLabel != value)
                    {
                        bPropertyListLabel = value;
                        RaisePropertyChanged("PropertyListLabel");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bPropertyListLabel;
                }
            }
        }

        /// <summary>
        /// Bit 0 of the PropertyWindow integer and the only flag in that group, so the saved
        /// integer is 1 when this is true and 0 otherwise.
        /// </summary>
        public bool PropertyWindowLabel
        {
            set
            {
                lock (this)
                {
                    if (bPropertyWindowLabel != value)
                    {
                        bPropertyWindowLabel = value;
                        RaisePropertyChanged("PropertyWindowLabel");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bPropertyWindowLabel;
                }
            }
        }

        /// <summary>
        /// Bit 0 (value 1) of the RFChartGrapher integer.
        /// </summary>
        public bool RFChartGrapherLabel
        {
            set
            {
                lock (this)
                {
                    if (bRFChartGrapherLabel != value)
                    {
                        bRFChartGrapherLabel = value;
                        RaisePropertyChanged("RFChartGrapherLabel");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bRFChartGrapherLabel;
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of the RFChartGrapher integer.
        /// </summary>
        public bool RFChartGrapherTxName
        {
            set
            {
                lock (this)
                {
                    if (bRFChartGrapherTxName != value)
                    {
                        bRFChartGrapherTxName = value;
                        RaisePropertyChanged("RFChartGrapherTxName");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bRFChartGrapherTxName;
                }
            }
        }

        /// <summary>
        /// Bit 0 (value 1) of the StatusViewer integer. It starts true, but GetDwlNc sets it false
        /// whenever that bit is clear in the stored value.
        /// </summary>
        public bool StatusViewerNumber
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerNumber != value)
                    {
                        bStatusViewerNumber = value;
                        RaisePropertyChanged("StatusViewerNumber");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerNumber;
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of the StatusViewer integer. Like StatusViewerNumber, it starts true and
        /// is overwritten by GetDwlNc.
        /// </summary>
        public bool StatusViewerLabel
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerLabel != value)
                    {
                        bStatusViewerLabel = value;
                        RaisePropertyChanged("StatusViewerLabel");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerLabel;
                }
            }
        }

        /// <summary>
        /// Bit 16 (value 65536) of the StatusViewer integer, not the third bit its position in this
        /// list might suggest.
        /// </summary>
        public bool StatusViewerSearchTX
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerSearchTX != value)
                    {
                        bStatusViewerSearchTX = value;
                        RaisePropertyChanged("StatusViewerSearchTX");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerSearchTX;
                }
            }
        }

        /// <summary>
        /// Bit 2 (value 4) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerGPCH
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerGPCH != value)
                    {
                        bStatusViewerGPCH = value;
                        RaisePropertyChanged("StatusViewerGPCH");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerGPCH;
                }
            }
        }

        /// <summary>
        /// Bit 3 (value 8) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerFrequency
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerFrequency != value)
                    {
                        bStatusViewerFrequency = value;
                        RaisePropertyChanged("StatusViewerFrequency");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerFrequency;
                }
            }
        }

        /// <summary>
        /// Bit 4 (value 16) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerRFalert
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerRFalert != value)
                    {
                        bStatusViewerRFalert = value;
                        RaisePropertyChanged("StatusViewerRFalert");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerRFalert;
                }
            }
        }

        /// <summary>
        /// Bit 5 (value 32) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerRFmeter
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerRFmeter != value)
                    {
                        bStatusViewerRFmeter = value;
                        RaisePropertyChanged("StatusViewerRFmeter");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerRFmeter;
                }
            }
        }

        /// <summary>
        /// Bit 6 (value 64) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerQLalert
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerQLalert != value)
                    {
                        bStatusViewerQLalert = value;
                        RaisePropertyChanged("StatusViewerQLalert");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerQLalert;
                }
            }
        }

        /// <summary>
        /// Bit 7 (value 128) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerQLmeter
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerQLmeter != value)
                    {
                        bStatusViewerQLmeter = value;
                        RaisePropertyChanged("StatusViewerQLmeter");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerQLmeter;
                }
            }
        }

        /// <summary>
        /// Bit 8 (value 256) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerTxName
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerTxName != value)
                    {
                        bStatusViewerTxName = value;
                        RaisePropertyChanged("StatusViewerTxName");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerTxName;
                }
            }
        }

        /// <summary>
        /// Bit 9 (value 512) of the StatusViewer integer. It is separate from
        /// OtherIndividualMutingEnabled, which is saved in the Other group.
        /// </summary>
        public bool StatusViewerIndividual
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerIndividual != value)
                    {
                        bStatusViewerIndividual = value;
                        RaisePropertyChanged("StatusViewerIndividual");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerIndividual;
                }
            }
        }

        /// <summary>
        /// Bit 10 (value 1024) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerAFmeter
        {
            set
            {
                lock (this)
                {
                    if(bStatusViewerAFmeter != value)
                    {
                        bStatusViewerAFmeter = value;
                        RaisePropertyChanged("StatusViewerAFmeter");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerAFmeter;
                }
            }
        }

                /// <summary>
                /// Bit 11 (value 2048) of the StatusViewer integer.
                /// </summary>
                public bool StatusViewerAFPeakAlert
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerAFPeakAlert != value)
                    {
                        bStatusViewerAFPeakAlert = value;
                        RaisePropertyChanged("StatusViewerAFPeakAlert");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerAFPeakAlert;
                }
            }
        }

        /// <summary>
        /// Bit 12 (value 4096) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerBatteryStatus
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerBatteryStatus != value)
                    {
                        bStatusViewerBatteryStatus = value;
                        RaisePropertyChanged("StatusViewerBatteryStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerBatteryStatus;
                }
            }
        }
        /// <summary>
        /// Bit 13 (value 8192) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerRFPowerStatus
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerRFPowerStatus != value)
                    {
                        bStatusViewerRFPowerStatus = value;
                        RaisePropertyChanged("StatusViewerRFPowerStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerRFPowerStatus;
                }
            }
        }
        /// <summary>
        /// Bit 14 (value 16384) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerRFRemoteStatus
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerRFRemoteStatus != value)
                    {
                        bStatusViewerRFRemoteStatus = value;
                        RaisePropertyChanged("StatusViewerRFRemoteStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerRFRemoteStatus;
                }
            }
        }
        /// <summary>
        /// Bit 15 (value 32768) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerWordSyncStatus
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerWordSyncStatus != value)
                    {
                        bStatusViewerWordSyncStatus = value;
                        RaisePropertyChanged("StatusViewerWordSyncStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerWordSyncStatus;
                }
            }
        }

        /// <summary>
        /// Bit 17 (value 131072) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerAutoFreqChangeStatus
        {
            set
            {
                lock (this)
                {
                    if (bStatusViewerAutoFreqChangeStatus != value)
                    {
                        bStatusViewerAutoFreqChangeStatus = value;
                        RaisePropertyChanged("StatusViewerAutoFreqChangeStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerAutoFreqChangeStatus;
                }
            }

        }
        /// <summary>
        /// Bit 18 (value 262144) of the StatusViewer integer.
        /// </summary>
        public bool StatusViewerOutputChannel
        {
            set
            {
                lock (this)
                {
                    if(bStatusViewerOutputChannel != value)
                    {
                        bStatusViewerOutputChannel = value;
                        RaisePropertyChanged("StatusViewerOutputChannel");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bStatusViewerOutputChannel;
                }
            }
        }
        /// <summary>
        /// Bit 19 (value 524288), the highest StatusViewer bit.
        /// </summary>
        public bool StatusViewerDanteAudioMonitoring
        {
            set
            {
                lock(this)
                {
                    if(bStatusViewerDanteAudioMonitoring != value)
                    {
                        bStatusViewerDanteAudioMonitoring = value;
                        RaisePropertyChanged("StatusViewerDanteAudioMonitoring");
                    }
                }
            }
            get
            {
                lock(this)
                {
                    return bStatusViewerDanteAudioMonitoring;
                }
            }
        }

        /// <summary>
        /// Bit 0 (value 1) of the SimpleStatus integer; unlike StatusViewerNumber, it starts false.
        /// </summary>
        public bool SimpleStatusNumber
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusNumber != value)
                    {
                        bSimpleStatusNumber = value;
                        RaisePropertyChanged("SimpleStatusNumber");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusNumber;
                }
            }
        }

        /// <summary>
        /// Bit 11 (value 2048) of the SimpleStatus integer, not bit 16 as in the StatusViewer
        /// group.
        /// </summary>
        public bool SimpleStatusSearchTX
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusSearchTX != value)
                    {
                        bSimpleStatusSearchTX = value;
                        RaisePropertyChanged("SimpleStatusSearchTX");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusSearchTX;
                }
            }
        }

        /// <summary>
        /// Bit 1 (value 2) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusLabel
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusLabel != value)
                    {
                        bSimpleStatusLabel = value;
                        RaisePropertyChanged("SimpleStatusLabel");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusLabel;
                }
            }
        }

        /// <summary>
        /// Bit 2 (value 4) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusTxName
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusTxName != value)
                    {
                        bSimpleStatusTxName = value;
                        RaisePropertyChanged("SimpleStatusTxName");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusTxName;
                }
            }
        }

        /// <summary>
        /// Bit 3 (value 8) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusQLalert
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusQLalert != value)
                    {
                        bSimpleStatusQLalert = value;
                        RaisePropertyChanged("SimpleStatusQLalert");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusQLalert;
                }
            }

        }

        /// <summary>
        /// Bit 4 (value 16) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusQLmeter
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusQLmeter != value)
                    {
                        bSimpleStatusQLmeter = value;
                        RaisePropertyChanged("SimpleStatusQLmeter");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusQLmeter;
                }
            }
        }

        /// <summary>
        /// Bit 5 (value 32) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusRFmeter
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusRFmeter != value)
                    {
                        bSimpleStatusRFmeter = value;
                        RaisePropertyChanged("SimpleStatusRFmeter");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusRFmeter;
                }
            }

        }

        /// <summary>
        /// Bit 6 (value 64) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusRFalert
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusRFalert != value)
                    {
                        bSimpleStatusRFalert = value;
                        RaisePropertyChanged("SimpleStatusRFalert");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusRFalert;
                }
            }

        }

        /// <summary>
        /// Bit 8 (value 256) of the SimpleStatus integer. The property name and the string given to
        /// RaisePropertyChanged both use the Battert spelling, so bindings must use that name,
        /// while the backing field is bSimpleStatusBatteryStatus.
        /// </summary>
        public bool SimpleStatusBattertStatus
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusBatteryStatus != value)
                    {
                        bSimpleStatusBatteryStatus = value;
                        RaisePropertyChanged("SimpleStatusBattertStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusBatteryStatus;
                }
            }
        }
        /// <summary>
        /// Bit 12 (value 4096) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusAutoFreqChangeStatus
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusAutoFreqChangeStatus != value)
                    {
                        bSimpleStatusAutoFreqChangeStatus = value;
                        RaisePropertyChanged("SimpleStatusAutoFreqChangeStatus");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusAutoFreqChangeStatus;
                }
            }
        }

        /// <summary>
        /// Bit 13 (value 8192) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusOutputChannel
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusOutputChannel != value)
                    {
                        bSimpleStatusOutputChannel = value;
                        RaisePropertyChanged("SimpleStatusOutputChannel");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusOutputChannel;
                }
            }

        }

        /// <summary>
        /// Bit 14 (value 16384) of the SimpleStatus integer.
        /// </summary>
        public bool SimpleStatusDanteAudioMonitoring
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusDanteAudioMonitoring != value)
                    {
                        bSimpleStatusDanteAudioMonitoring = value;
                        RaisePropertyChanged("SimpleStatusDanteAudioMonitoring");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusDanteAudioMonitoring;
                }
            }
        }

        /// <summary>
        /// Bit 15 (value 32768), the highest SimpleStatus bit.
        /// </summary>
        public bool SimpleStatusAFMeterArea
        {
            set
            {
                lock (this)
                {
                    if (bSimpleStatusAFMeterArea != value)
                    {
                        bSimpleStatusAFMeterArea = value;
                        RaisePropertyChanged("SimpleStatusAFMeterArea");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bSimpleStatusAFMeterArea;
                }
            }
        }

        /// <summary>
        /// Bit 0 (value 1) of the GroupControl integer.
        /// </summary>
        public bool GroupControlPowerSave
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlPowerSave != value)
                    {
                        bGroupControlPowerSave = value;
                        RaisePropertyChanged("GroupControlPowerSave");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlPowerSave;
                }
            }

        }

        /// <summary>
        /// Bit 1 (value 2) of the GroupControl integer.
        /// </summary>
        public bool GroupControlRFPower
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlRFPower != value)
                    {
                        bGroupControlRFPower = value;
                        RaisePropertyChanged("GroupControlRFPower");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlRFPower;
                }
            }

        }

        /// <summary>
        /// Bit 2 (value 4) of the GroupControl integer.
        /// </summary>
        public bool GroupControlInputLevel
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlInputLevel != value)
                    {
                        bGroupControlInputLevel = value;
                        RaisePropertyChanged("GroupControlInputLevel");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlInputLevel;
                }
            }

        }

        /// <summary>
        /// Bit 3 (value 8) of the GroupControl integer.
        /// </summary>
        public bool GroupControlATT
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlATT != value)
                    {
                        bGroupControlATT = value;
                        RaisePropertyChanged("GroupControlATT");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlATT;
                }
            }

        }

        /// <summary>
        /// Bit 4 (value 16) of the GroupControl integer.
        /// </summary>
        public bool GroupControlLCF
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlLCF != value)
                    {
                        bGroupControlLCF = value;
                        RaisePropertyChanged("GroupControlLCF");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlLCF;
                }
            }

        }

        /// <summary>
        /// Bit 5 (value 32) of the GroupControl integer.
        /// </summary>
        public bool GroupControl48V
        {
            set
            {
                lock (this)
                {
                    if (bGroupControl48V != value)
                    {
                        bGroupControl48V = value;
                        RaisePropertyChanged("GroupControl48V");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControl48V;
                }
            }

        }

        /// <summary>
        /// Bit 11 (value 2048) of the GroupControl integer, although it is listed between 48V and
        /// TimeReset. It is backed by bGroupControBatteryDisplay, while notifications use the name
        /// GroupControlBatteryDisplay.
        /// </summary>
        public bool GroupControlBatteryDisplay
        {
            set
            {
                lock (this)
                {
                    if (bGroupControBatteryDisplay != value)
                    {
                        bGroupControBatteryDisplay = value;
                        RaisePropertyChanged("GroupControlBatteryDisplay");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControBatteryDisplay;
                }
            }

        }

        /// <summary>
        /// Bit 6 (value 64) of the GroupControl integer.
        /// </summary>
        public bool GroupControlTimeReset
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlTimeReset != value)
                    {
                        bGroupControlTimeReset = value;
                        RaisePropertyChanged("GroupControlTimeReset");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlTimeReset;
                }
            }

        }

        /// <summary>
        /// Bit 7 (value 128) of the GroupControl integer.
        /// </summary>
        public bool GroupControlInternalSG
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlInternalSG != value)
                    {
                        bGroupControlInternalSG = value;
                        RaisePropertyChanged("GroupControlInternalSG");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlInternalSG;
                }
            }

        }

        /// <summary>
        /// Bit 8 (value 256) of the GroupControl integer.
        /// </summary>
        public bool GroupControlPowerSWLock
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlPowerSWLock != value)
                    {
                        bGroupControlPowerSWLock = value;
                        RaisePropertyChanged("GroupControlPowerSWLock");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlPowerSWLock;
                }
            }

        }

        /// <summary>
        /// Bit 9 (value 512) of the GroupControl integer.
        /// </summary>
        public bool GroupControlAllMuting
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlAllMuting != value)
                    {
                        bGroupControlAllMuting = value;
                        RaisePropertyChanged("GroupControlAllMuting");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlAllMuting;
                }
            }

        }

        /// <summary>
        /// Bit 10 (value 1024) of the GroupControl integer.
        /// </summary>
        public bool GroupControlClearAFPeakhold
        {
            set
            {
                lock (this)
                {
                    if (bGroupControlClearAFPeakhold != value)
                    {
                        bGroupControlClearAFPeakhold = value;
                        RaisePropertyChanged("GroupControlClearAFPeakhold");
                    }
                }
            }
            get
            {
                lock (this)
                {
                    return bGroupControlClearAFPeakhold;
                }
            }

        }

        /// <summary>
        /// Bit 0 of the Other integer and its only flag. It is backed by bOtherIndividual, while
        /// notifications carry the name OtherIndividualMutingEnabled.
        /// </summary>
        public bool OtherIndividualMutingEnabled
        {
            set
            {
                lock (this)
                {
                    if (bOtherIndividual != value)
                    {
                        bOtherIndividual = value;
                        RaisePropertyChanged("OtherIndividualMutingEnabled");
                    }


                }
            }
            get
            {
                lock (this)
                {
                    return bOtherIndividual;
                }
            }
        }

    }
}
