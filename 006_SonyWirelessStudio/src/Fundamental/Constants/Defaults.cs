/*
 * Values shown before any device status arrives: RSSI 0, an invalid AF level, no alerts, battery
 * status 0 shown as an icon, and every alert setting Unknown.
 */
namespace Sony.WirelessStudio.Fundamental.Constants
{
    /// <summary>
    /// 機器の状態を受け取る前に表示に使う既定値。
    /// </summary>
    public static class Defaults
    {
        public const byte Rssi = 0;
        /// <summary>
        /// Uses the display-side invalid value (-255), not the raw 255 the device sends.
        /// </summary>
        public const int AFLevel = AFLevelConstants.InvalidValue;
        public const bool AFPeakAlert = false;
        public const byte BatteryStatus = 0;
        public const bool BatteryAlerm = false;
        public const bool PowerSourceExternal = false;
        public const BatteryDisplayMode BatteryDisplayMode = Sony.WirelessStudio.BatteryDisplayMode.Icon;
        public static readonly AlertFunctionSetting AlertFunctionSetting = AlertFunctionSetting.AllUnknown;
    }
}
