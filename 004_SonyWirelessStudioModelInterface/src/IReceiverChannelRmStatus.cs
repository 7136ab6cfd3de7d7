/*
 * Holds per-channel RM status as settable properties: link state, LQI and quality, setting,
 * versions, and a battery group whose names repeat the metadata's battery fields.
 */
using System;
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelRmStatus
    {
        LinkQuality LinkQuality { get; set; }
        RMLinkMode LinkMode { get; set; }
        bool IsLink { get; set; }
        byte LQI { get; set; }
        RMSetting Setting { get; set; }
        byte Version { get; set; }
        bool IsSleepDispEnabled { get; set; }
        string TXName { get; set; }
        bool BatteryAlerm { get; set; }
        byte BatteryStatus { get; set; }
        string BatteryVoltage { get; set; }
        byte PairingTXVersion { get; set; }
        byte LinkRmuVersion { get; set; }
    }
}
