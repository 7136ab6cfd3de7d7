/*
 * A set of Boolean on/off flags for the device list, property list, property window, RF chart
 * grapher, status viewer, simple status viewer and group control, plus one other flag, with
 * PutDwlNc and GetDwlNc as its only methods. Every flag is read-write and independent, and the
 * interface ties none to another. The eight group prefixes line up by name with the eight Int32
 * DisplaySetting_ members of IDwlNcGeneral.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDisplaySettings
    {
        /// <summary>
        /// The contract does not say when flags are read or written; both methods take no arguments
        /// and return nothing, so any outcome shows only through the flag values.
        /// </summary>
        void PutDwlNc();
        void GetDwlNc();


        Boolean DeviceListLabel { get; set; }
        Boolean DeviceListTxName { get; set; }

        Boolean PropertyListNumber { get; set; }
        Boolean PropertyListLabel { get; set; }
        Boolean PropertyWindowLabel { get; set; }

        Boolean RFChartGrapherLabel { get; set; }
        Boolean RFChartGrapherTxName { get; set; }

        /// <summary>
        /// StatusViewer and SimpleStatus have many like-named flags, such as TxName, QLalert,
        /// RFmeter and OutputChannel, but each group has its own property, so the two views are set
        /// separately.
        /// </summary>
        Boolean StatusViewerNumber { get; set; }
        Boolean StatusViewerSearchTX { get; set; }
        Boolean StatusViewerLabel { get; set; }
        Boolean StatusViewerGPCH { get; set; }
        Boolean StatusViewerFrequency { get; set; }
        Boolean StatusViewerRFalert { get; set; }
        Boolean StatusViewerRFmeter { get; set; }
        Boolean StatusViewerQLalert { get; set; }
        Boolean StatusViewerQLmeter { get; set; }
        Boolean StatusViewerTxName { get; set; }
        Boolean StatusViewerIndividual { get; set; }
        Boolean StatusViewerAFmeter { get; set; }
        Boolean StatusViewerAFPeakAlert { get; set; }
        Boolean StatusViewerBatteryStatus { get; set; }
        Boolean StatusViewerRFPowerStatus { get; set; }
        Boolean StatusViewerRFRemoteStatus { get; set; }
        Boolean StatusViewerWordSyncStatus { get; set; }
        Boolean StatusViewerAutoFreqChangeStatus { get; set; }
        Boolean StatusViewerOutputChannel { get; set; }
        Boolean StatusViewerDanteAudioMonitoring { get; set; }

        Boolean SimpleStatusNumber { get; set; }
        Boolean SimpleStatusSearchTX { get; set; }
        Boolean SimpleStatusLabel { get; set; }
        Boolean SimpleStatusTxName { get; set; }
        Boolean SimpleStatusQLalert { get; set; }
        Boolean SimpleStatusQLmeter { get; set; }
        Boolean SimpleStatusRFmeter { get; set; }
        Boolean SimpleStatusRFalert { get; set; }
        Boolean SimpleStatusBattertStatus { get; set; }
        Boolean SimpleStatusAutoFreqChangeStatus { get; set; }
        Boolean SimpleStatusOutputChannel { get; set; }
        Boolean SimpleStatusDanteAudioMonitoring { get; set; }
        Boolean SimpleStatusAFMeterArea { get; set; }

        /// <summary>
        /// OtherIndividualMutingEnabled, after this group, is the only member of the Other group.
        /// </summary>
        Boolean GroupControlPowerSave { get; set; }
        Boolean GroupControlRFPower { get; set; }
        Boolean GroupControlInputLevel { get; set; }
        Boolean GroupControlATT { get; set; }
        Boolean GroupControlLCF { get; set; }
        Boolean GroupControl48V { get; set; }
        Boolean GroupControlBatteryDisplay { get; set; }
        Boolean GroupControlTimeReset { get; set; }
        Boolean GroupControlInternalSG { get; set; }
        Boolean GroupControlPowerSWLock { get; set; }
        Boolean GroupControlAllMuting { get; set; }
        Boolean GroupControlClearAFPeakhold { get; set; }

        Boolean OtherIndividualMutingEnabled { get; set; }
    }
}
