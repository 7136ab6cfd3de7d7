using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class DeviceAlertTypeExtension
    {
        /// <summary>
        /// Types without a case here return an empty string, so a new alert type needs its own case
        /// to get display text.
        /// </summary>
        public static string ToDisplayName(this DeviceAlertType @this)
        {
            switch (@this)
            {
                case DeviceAlertType.WordSync: return "Word sync is lost synchronization.";
                case DeviceAlertType.CoolingFAN: return "Cooling FAN is out of order.";
                case DeviceAlertType.HpOutLeftOverCurrent: return "Left channel of headphone output is over load.";
                case DeviceAlertType.HpOutRightOverCurrent: return "Right channel of headphone output is over load.";
                case DeviceAlertType.HpOutBothOvercurrent: return "Both channel s of headphone output are over load.";
                case DeviceAlertType.AntDcOutOvercurrent: return "ANT DC OUT terminal is over current.";
                case DeviceAlertType.TimeOut: return "Communication time-out occurred.";
                case DeviceAlertType.CPUEEPROMFault: return "CPU EEPROM error occurred.";
                case DeviceAlertType.RfEEPROMFault: return "RF EEPROM error occurred.";
                case DeviceAlertType.DanteDisable: return "Dante monitoring function has become disabled.";
                case DeviceAlertType.PLLFaultOut: return "PLL is out of order.";
                case DeviceAlertType.BatteryEmpty: return "Transmitter’s battery level is low.";
                case DeviceAlertType.DecodeFault: return "Receiver cannot decrypt the encrypted signal.";
                case DeviceAlertType.DecodingModeMismatch: return "Receiver’s codec mode is mismatched with Transmitter’s codec mode.";
                case DeviceAlertType.RfLevelLow: return "Rf level is low.";
                case DeviceAlertType.RfLevelHigh: return "Rf level is excessive.";
                case DeviceAlertType.QualityLevelLow: return "Quality level is low.";
                case DeviceAlertType.AudioClipping: return "Audio signal is reached clipping level.";
                case DeviceAlertType.AntDcOutOverCurrentChA: return "ANT-a DC OUT terminal is over current.";
                case DeviceAlertType.AntDcOutOverCurrentChB: return "ANT-b DC OUT terminal is over current.";
                case DeviceAlertType.EepromError: return "EEPROM error occurred.";
                case DeviceAlertType.ChargerErrLowTemperature: return "Battery charger detected low temperature.";
                case DeviceAlertType.ChargerErrHighTemperature: return "Battery charger detected high temperature.";
                case DeviceAlertType.ChargerErrOvervoltage: return "Battery charger detected overvoltage.";
                case DeviceAlertType.ChargerErrChargerFailure: return "Charging error occurred.";
                case DeviceAlertType.DanteVsccDisable: return "Dante virtual sound card has become disabled.";
                default: return string.Empty;
            }
        }
    }
}
