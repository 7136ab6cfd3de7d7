/*
 * Holds per-channel status as settable properties: alerts, scan and diversity selection, Rssi
 * values for branches A to D with max and min holds, GP and CH, encryption, and output settings.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelRxStatus
    {
        RFAlert RFAlert { get; set; }
        bool QLLow { get; set; }
        bool AFPeakAlert { get; set; }
        bool EncryptionUnmatch { get; set; }
        bool CodecModeUnmatch { get; set; }
        /// <summary>
        /// RXAlert and MaskedRXAlert are separate bytes, so the two values can differ.
        /// </summary>
        byte RXAlert { get; set; }
        byte RXError { get; set; }
        ScanMode ScanMode { get; set; }
        DiversitySel DiversitySel { get; set; }
        byte RssiSel { get; set; }
        /// <summary>
        /// Each branch from A to D has one Rssi byte, and each branch plus diversity has a MaxHold
        /// and a MinHold byte further down.
        /// </summary>
        byte RssiA { get; set; }
        byte RssiB { get; set; }
        byte RssiC { get; set; }
        byte RssiD { get; set; }
        UInt16 QL { get; set; }
        byte AFLevel { get; set; }
        /// <summary>
        /// GP is a byte and CH is a UInt16, the same widths that GP_CH takes for gp and ch.
        /// </summary>
        byte GP { get; set; }
        UInt16 CH { get; set; }
        EncryptionMode EncryptionMode { get; set; }
        string Password { get; set; }
        AnalogOutputLevel AnalogOutputLevel { get; set; }
        byte AFPeakLevel { get; set; }
        byte RssiDiverMaxHold { get; set; }
        byte RssiDiverMinHold { get; set; }
        byte RssiAMaxHold { get; set; }
        byte RssiAMinHold { get; set; }
        byte RssiBMaxHold { get; set; }
        byte RssiBMinHold { get; set; }
        byte RssiCMaxHold { get; set; }
        byte RssiCMinHold { get; set; }
        byte RssiDMaxHold { get; set; }
        byte RssiDMinHold { get; set; }
        string RmuIPAddress { get; set; }
        UnbalOutAtt UnbalOutAtt { get; set; }
        GroundLift GroundLift { get; set; }
        byte MaskedRXAlert { get; set; }
        CodecMode CodecMode { get; set; }
        BandCode BandCode { get; set; }
        byte AFOutputSetting { get; set; }
        AFOutput AFOutput { get; set; }
        Output1Level Output1Level { get; set; }
        AutoFreqChangeStatus AutoFreqChangeStatus { get; set; }
        string ChannelLabel { get; set; }
    }
}
