using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// General section of Config.dwl. Most flags are Int32 so that they keep the form they have in
    /// the file.
    /// </summary>
    public interface IDwlNcGeneral
    {
        /// <summary>
        /// Location.
        /// </summary>
        Location Location { get; set; }

        /// <summary>
        /// MainDisplay.
        /// </summary>
        MainDisplay MainDisplay { get; set; }


        /// <summary>
        /// Version.
        /// </summary>
        Single Version { get; }


        /// <summary>
        /// CHP Selection RX UNIT DB
        /// </summary>
        String ChpDB1 { get; }

        /// <summary>
        /// Not used.
        /// </summary>
        String ChpDB2 { get; }

        /// <summary>
        /// Not used.
        /// </summary>
        String ChpDB3 { get; }

        /// <summary>
        /// Not used.
        /// </summary>
        String ChpDB4 { get; }


        /// <summary>
        /// CPA Selection RX UNIT DB
        /// </summary>
        String CpaDB1 { get; }

        /// <summary>
        /// CPA Selection RF Adapter DB
        /// </summary>
        String CpaDB2 { get; }

        /// <summary>
        /// Not used.
        /// </summary>
        String CpaDB3 { get; }

        /// <summary>
        /// Not used.
        /// </summary>
        String CpaDB4 { get; }

        /// <summary>
        /// CPA Selection RF Adapter TARGET
        /// </summary>
        String CpaTARGET { get; }

        /// <summary>
        /// CPA Selection RF Adapter SCAN
        /// </summary>
        String CpaSCAN { get; }

        /// <summary>
        /// CPA Selection TV Channel Chart
        /// </summary>
        String CpaTV_CH { get; }


        /// <summary>
        /// Channel name header of CHP or CPA Ex. "CH"
        /// </summary>
        String ChannelNameHeader { get; }

        /// <summary>
        /// Channel name delimiter of CHP or CPA Ex. "-"
        /// </summary>
        String ChannelNameDelimiter { get; }

        /// <summary>
        /// Password lock flag.
        /// </summary>
        Int32 Lock { get; set; }

        /// <summary>
        /// Lock password.
        /// </summary>
        String LockPassword { get; set; }

        /// <summary>
        /// Password lock flag (General).
        /// </summary>
        Int32 Lock_General { get; set; }

        /// <summary>
        /// Password lock flag (PB).
        /// </summary>
        Int32 Lock_PB { get; set; }

        /// <summary>
        /// Password lock flag (Utility).
        /// </summary>
        Int32 Lock_Utility { get; set; }

        /// <summary>
        /// Password lock flag (Receiver).
        /// </summary>
        Int32 Lock_Receiver { get; set; }

        /// <summary>
        /// Password lock flag (Transmitter).
        /// </summary>
        Int32 Lock_Transmitter { get; set; }

        /// <summary>
        /// Password lock flag (Remote).
        /// </summary>
        Int32 Lock_Remote { get; set; }


        /// <summary>
        /// Startup EXE Setting flag.
        /// </summary>
        Int32 FlgStartupEXE { get; set; }

        /// <summary>
        /// Startup EXE Setting.
        /// </summary>
        Int32 StartupEXE { get; set; }


        /// <summary>
        /// Startup DWL Setting flag.
        /// </summary>
        Int32 FlgStartupDWL { get; set; }

        /// <summary>
        /// Startup DWL Setting.
        /// </summary>
        Int32 StartupDWL { get; set; }



        /// <summary>
        /// AF Peak hold
        /// </summary>
        Int32 AFPeakHoldSetting { get; set; }

        /// <summary>
        /// The unit of RF Level
        /// </summary>
        Int32 TheUnitofRFLevelSetting { get; set; }

        /// <summary>
        /// Display setting for ATT/Gain
        /// </summary>
        String DisplaySettingForATTGain { get; set; }


        /// <summary>
        /// RCG Auto Save flag.
        /// </summary>
        Int32 RCG_AutoSave { get; set; }

        /// <summary>
        /// RCG Save Timing.
        /// </summary>
        Int32 RCG_SaveTiming { get; set; }

        /// <summary>
        /// RCG Interval Time.
        /// </summary>
        String RCG_IntervalTime { get; set; }

        /// <summary>
        /// RCG Absolute Time flag.
        /// </summary>
        Int32 RCG_AbsoluteTime_EnableDisable { get; set; }

        /// <summary>
        /// RCG Absolute Time 1.
        /// </summary>
        String RCG_AbsoluteTime1 { get; set; }

        /// <summary>
        /// RCG Absolute Time 2.
        /// </summary>
        String RCG_AbsoluteTime2 { get; set; }

        /// <summary>
        /// RCG Absolute Time 3.
        /// </summary>
        String RCG_AbsoluteTime3 { get; set; }

        /// <summary>
        /// RCG Absolute Time 4.
        /// </summary>
        String RCG_AbsoluteTime4 { get; set; }

        /// <summary>
        /// RCG Absolute Time 5.
        /// </summary>
        String RCG_AbsoluteTime5 { get; set; }

        /// <summary>
        /// RCG Save Folder.
        /// </summary>
        Int32 RCG_SaveFolder { get; set; }

        /// <summary>
        /// RCG Custom Path.
        /// </summary>
        String RCG_CustomPath { get; set; }

        /// <summary>
        /// RCG Behavior after saving files.
        /// </summary>
        Int32 RCG_Other_AfterSavingFiles { get; set; }

        /// <summary>
        /// RCG Other Output CSV files setting flag.
        /// </summary>
        Int32 RCG_Other_OutputCSVFiles { get; set; }


        /// <summary>
        /// Device List flag.
        /// </summary>
        Int32 DisplaySetting_DeviceListSetting { get; set; }

        /// <summary>
        /// Property List flag.
        /// </summary>
        Int32 DisplaySetting_PropertyListSetting { get; set; }

        /// <summary>
        /// Property Window flag.
        /// </summary>
        Int32 DisplaySetting_PropertyWindowSetting { get; set; }

        /// <summary>
        /// RF Chart Grapher flag.
        /// </summary>
        Int32 DisplaySetting_RFChartGrapherSetting { get; set; }

        /// <summary>
        /// Status Viewer flag.
        /// </summary>
        Int32 DisplaySetting_StatusViewerSetting { get; set; }

        /// <summary>
        /// Simple Status Viewer flag.
        /// </summary>
        Int32 DisplaySetting_SimpleStatusViewerSetting { get; set; }

        /// <summary>
        /// Group Control flag.
        /// </summary>
        Int32 DisplaySetting_GroupControlSetting { get; set; }

        /// <summary>
        /// Other flag.
        /// </summary>
        Int32 DisplaySetting_OtherSetting { get; set; }


        /// <summary>
        /// Loc1 Display setting on the Property List flag.
        /// </summary>
        Int32 Loc1_DisplaySettingOnPropertyList { get; set; }

        /// <summary>
        /// Loc2 Display setting on the Property List flag.
        /// </summary>
        Int32 Loc2_DisplaySettingOnPropertyList { get; set; }

        /// <summary>
        /// Loc3 Display setting on the Property List flag.
        /// </summary>
        Int32 Loc3_DisplaySettingOnPropertyList { get; set; }

        /// <summary>
        /// Loc4 Display setting on the Property List flag.
        /// </summary>
        Int32 Loc4_DisplaySettingOnPropertyList { get; set; }

        /// <summary>
        /// Display setting in the RF Chart Grapher flag.
        /// </summary>
        UInt32 DisplaySettingInRFChartGrapher { get; set; }

        /// <summary>
        /// Display setting in the RF Chart Analyzer flag.
        /// </summary>
        UInt32 DisplaySettingInRFChartAnalyzer { get; set; }


        /// <summary>
        /// Layer3 switching flag.
        /// </summary>
        Boolean Layer3Switching { get; set; }

        /// <summary>
        /// Interface uid.
        /// </summary>
        String NetworkInterfaceGUID { get; set; }

        /// <summary>
        /// Interface device name.
        /// </summary>
        String NetworkInterfaceDevice { get; set; }

        /// <summary>
        /// The maximum "IP Address Range" value of Receiver
        /// </summary>
        Int32 IPRangeMaxForReceiver { get; }


        /// <summary>
        /// The maximumn "IP Address Range" value of Remote Control Unit
        /// </summary>
        Int32 IPRangeMaxForRMU { get; }

        /// <summary>
        /// The maximumn "IP Address Range" value of Battery Charger
        /// </summary>
        Int32 IPRangeMaxForBC { get; }


        /// <summary>
        /// The maximum "IP Address Range" value of PB
        /// </summary>
        Int32 IPRangeMaxForPB { get; }

        /// <summary>
        /// Dante_StatusInterval
        /// </summary>
        Int32 Dante_StatusInterval { get; }


        /// <summary>
        /// Use shared Dante network interfaces flag.
        /// </summary>
        Boolean UseSharedDanteInterface { get; set; }

        /// <summary>
        /// Interface uid (Dante primary interface)
        /// </summary>
        String NetworkInterfaceGUIDforDantePrimary { get; set; }

        /// <summary>
        /// Interface device name (Dante primary interface))
        /// </summary>
        String NetworkInterfaceDeviceforDantePrimary { get; set; }

        /// <summary>
        /// Interface uid (Dante secondary interface)
        /// </summary>
        String NetworkInterfaceGUIDforDanteSecondary { get; set; }

        /// <summary>
        /// Interface device name (Dante secondary interface))
        /// </summary>
        String NetworkInterfaceDeviceforDanteSecondary { get; set; }


        /// <summary>
        /// Auto Connect Visible flag.
        /// </summary>
        Boolean AutoConnectVisible { get; }

        /// <summary>
        /// Auto Connect Enable flag.
        /// </summary>
        Boolean AutoConnectEnable { get; }

        /// <summary>
        /// Auto Connect Number.
        /// </summary>
        Int32 AutoConnectNumber { get; }

        /// <summary>
        /// Auto Connect Retry Num.
        /// </summary>
        Int32 AutoConnectRetryNum { get; }

        /// <summary>
        /// Auto Connect Retry Interval.
        /// </summary>
        Int32 AutoConnectRetryInterval { get; }

        /// <summary>
        /// Auto Connect Interval.
        /// </summary>
        Int32 AutoConnectInterval { get; }


        /// <summary>
        /// Spectrum graph scale lists, one for each regional variant.
        /// </summary>
        String SpectrumGraphScales_J { get; }

        String SpectrumGraphScales_U { get; }

        String SpectrumGraphScales_CE { get; }

        String SpectrumGraphScales_CN { get; }


        /// <summary>
        /// Index into the matching SpectrumGraphScales list.
        /// </summary>
        Int32 SpectrumGraphScaleIndex_J { get; }

        Int32 SpectrumGraphScaleIndex_U { get; }

        Int32 SpectrumGraphScaleIndex_CE { get; }

        Int32 SpectrumGraphScaleIndex_CN { get; }


        /// <summary>
        /// Lower and upper bounds of the RF filter.
        /// </summary>
        Single RFR_FILTER_MIN { get; }

        Single RFR_FILTER_MAX { get; }

        /// <summary>Scale of the simple status viewer (SimpleStatusControlScale).</summary>
        Int32 ScaleSettingForSimpleStatusViewer { get; set; }
    }
}
