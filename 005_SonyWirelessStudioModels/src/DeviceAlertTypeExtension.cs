/*
 * Maps each device alert type to a fixed English sentence for display, using one switch with a
 * case per known value. Values with no case get an empty string, so a caller cannot tell an
 * unlisted type from one without text unless it checks for empty.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class DeviceAlertTypeExtension
    {
        public static string ToDisplayName(this DeviceAlertType @this)
        {
            // Each case returns at once, with no fall-through and no text shared between cases, so
            // a new alert type needs its own case here or it displays as empty.
            switch (@this)
            {
                case DeviceAlertType.WordSyncLost: return "Word sync is lost synchronization.";
                case DeviceAlertType.FANOutOfOrder: return "Cooling FAN is out of order.";
                case DeviceAlertType.HeadphoneLeftOverload: return "Left channel of headphone output is over load.";
                case DeviceAlertType.HeadphoneRightOverload: return "Right channel of headphone output is over load.";
                // HeadphoneBothOverload is a separate value with its own sentence, distinct from
                // the left and right cases above.
                case DeviceAlertType.HeadphoneBothOverload: return "Both channel s of headphone output are over load.";
                case DeviceAlertType.AntDCOutOvercurrent: return "ANT DC OUT terminal is over current.";
                case DeviceAlertType.CommunicationTimeout: return "Communication time-out occurred.";
                case DeviceAlertType.CpuEeprom: return "CPU EEPROM error occurred.";
                case DeviceAlertType.RFEeprom: return "RF EEPROM error occurred.";
                case DeviceAlertType.DanteMonitoringDisabled: return "Dante monitoring function has become disabled.";
                case DeviceAlertType.PLLOutOfOrder: return "PLL is out of order.";
                case DeviceAlertType.TransmitterBatteryLow: return "Transmitter’s battery level is low.";
                case DeviceAlertType.EncryptionUnmatch: return "Receiver cannot decrypt the encrypted signal.";
                case DeviceAlertType.CodecModeUnmatch: return "Receiver’s codec mode is mismatched with Transmitter’s codec mode.";
                case DeviceAlertType.RFLow: return "Rf level is low.";
                case DeviceAlertType.RFOver: return "Rf level is excessive.";
                case DeviceAlertType.QLLow: return "Quality level is low.";
                case DeviceAlertType.AFPeak: return "Audio signal is reached clipping level.";
                // The overcurrent types for antenna A and antenna B each have their own sentence,
                // separate from the single AntDCOutOvercurrent case earlier.
                case DeviceAlertType.AntADCOutOvercurrent: return "ANT-a DC OUT terminal is over current.";
                case DeviceAlertType.AntBDCOutOvercurrent: return "ANT-b DC OUT terminal is over current.";
                case DeviceAlertType.Eeprom: return "EEPROM error occurred.";
                case DeviceAlertType.BCLowTemperature: return "Battery charger detected low temperature.";
                case DeviceAlertType.BCHighTemperature: return "Battery charger detected high temperature.";
                case DeviceAlertType.BCOverVoltage: return "Battery charger detected overvoltage.";
                case DeviceAlertType.ChargingError: return "Charging error occurred.";
                case DeviceAlertType.DanteVSDisabled: return "Dante virtual sound card has become disabled.";
                // Reached for any value without a case above, including numbers cast to
                // DeviceAlertType that match no member.
                default: return string.Empty;
            }
        }
    }
}
