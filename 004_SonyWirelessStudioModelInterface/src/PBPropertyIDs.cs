/*
 * String IDs for portable base unit properties. BaseUnitType and PBName reuse
 * DevicePropertyIDs.DeviceModel and DeviceName, so they are the same keys as the generic device
 * properties; every other field has a value with a PB. prefix.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// ポータブルベースユニットのプロパティ ID を定義します。
    /// </summary>
    public static class PBPropertyIDs
    {
        public static readonly string BaseUnitType = DevicePropertyIDs.DeviceModel;
        public static readonly string PBName = DevicePropertyIDs.DeviceName;
        /// <summary>
        /// The PB. prefix keeps this key distinct from RXPropertyIDs.AntAtt, whose value is
        /// RX.AntAtt.
        /// </summary>
        public static readonly string AntAtt = "PB.AntAtt";
        public static readonly string AntDCOut = "PB.AntDCOut";
        public static readonly string AnalogOutputLevel = "PB.AnalogOutputLevel";
        public static readonly string AesEbuLvl = "PB.AesEbuLvl";
        public static readonly string WordSync = "PB.WordSync";
        public static readonly string HPMonitorMode = "PB.HPMonitorMode";
        public static readonly string AlertFunctionSetting = "PB.AlertFunctionSetting";
        public static readonly string HPMonitorSetting = "PB.HPMonitorSetting";
        public static readonly string QLSensitivity = "PB.QLSensitivity";
    }
}
