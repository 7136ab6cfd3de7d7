/*
 * String IDs for receiver properties. Model and ReceiverName reuse the generic DevicePropertyIDs
 * keys, so they share their values with PBPropertyIDs.BaseUnitType and PBName; every other field
 * has a value with an RX. prefix. The fields are static readonly, not const, so their values are
 * read at run time from this class rather than copied into callers.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 受信機のプロパティ ID を定義します。
    /// </summary>
    public static class RXPropertyIDs
    {
        /// <summary>
        /// Alias of DevicePropertyIDs.DeviceModel, not a separate RX key.
        /// </summary>
        public static readonly string Model = DevicePropertyIDs.DeviceModel;
        public static readonly string Destination = "RX.Destination";
        /// <summary>
        /// Alias of DevicePropertyIDs.DeviceName.
        /// </summary>
        public static readonly string ReceiverName = DevicePropertyIDs.DeviceName;
        public static readonly string BandBlock = "RX.BandBlock";
        public static readonly string UtilityBand = "RX.UtilityBand";
        public static readonly string AntAtt = "RX.AntAtt";
        public static readonly string AntDCOut = "RX.AntDCOut";
        public static readonly string DiversitySetting = "RX.DiversitySetting";
        public static readonly string WordSync = "RX.WordSync";
        /// <summary>
        /// DelayAdjust and Delay are separate keys.
        /// </summary>
        public static readonly string DelayAdjust = "RX.DelayAdjust";
        public static readonly string Delay = "RX.Delay";
        public static readonly string AlertFunctionSetting = "RX.AlertFunctionSetting";
        /// <summary>
        /// ReceiverBand and Band, further down, are distinct keys with different values.
        /// </summary>
        public static readonly string ReceiverBand = "RX.ReceiverBand";
        public static readonly string GroupAndChannel = "RX.GroupAndChannel";
        public static readonly string Encryption = "RX.Encryption";
        public static readonly string CodecMode = "RX.CodecMode";
        public static readonly string AnalogOutputLevel = "RX.AnalogOutputLevel";
        public static readonly string UnbalOutAtt = "RX.UnbalOutAtt";
        public static readonly string GroundLift = "RX.GroundLift";
        public static readonly string AFOutput = "RX.AFOutput";
        public static readonly string QLSensitivity = "RX.QLSensitivity";
        public static readonly string RXSearch = "RX.RXSearch";
        /// <summary>
        /// DanteID and DanteIDMode are separate keys.
        /// </summary>
        public static readonly string DanteID = "RX.DanteID";
        public static readonly string AdvancedNetworkSettings = "RX.AdvancedNetworkSettings";
        public static readonly string MonitoringMode = "RX.MonitoringMode";
        public static readonly string SuboutSelect = "RX.SuboutSelect";
        public static readonly string OutputSwap = "RX.OutputSwap";
        public static readonly string RXSettingLock = "RX.RXSettingLock";
        public static readonly string Output1Level = "RX.Output1Level";
        public static readonly string DanteIDMode = "RX.DanteIDMode";
        public static readonly string ChannelLabel = "RX.ChannelLabel";
        public static readonly string Band = "RX.Band";
    }
}
