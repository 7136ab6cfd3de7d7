/*
 * Holds one Off/On/Unknown/NoFunction value for each of eight alerts as a value type with
 * field-by-field equality. The public constructor takes all eight in a fixed order. The private
 * constructor fills every alert with a single value, and the three static presets are built from
 * it. Equality and the hash both cover all eight properties, so two settings are equal only when
 * every alert matches.
 */
using System;

namespace Sony.WirelessStudio
{
    /// <summary>
    /// アラート機能設定 (8 種類のアラートそれぞれの On/Off)。
        /// </summary>
    public struct AlertFunctionSetting : IEquatable<AlertFunctionSetting>
    {
        /// <summary>
        /// 1 つのアラートの設定値。値は機器のバイト値と同じ。
        /// </summary>
        public enum Data : byte
        {
            Off = 0,
            On = 1,
            Unknown = 2,
            NoFunction = 255,
        }

        /// <summary>
        /// Reading a static readonly struct field gives a copy, so a local copy of a preset can be
        /// changed without affecting the shared preset.
        /// </summary>
        public static readonly AlertFunctionSetting AllUnknown = new AlertFunctionSetting(Data.Unknown);
        public static readonly AlertFunctionSetting AllOn = new AlertFunctionSetting(Data.On);
        public static readonly AlertFunctionSetting AllOff = new AlertFunctionSetting(Data.Off);

        public AlertFunctionSetting(Data rfLow, Data rfOver, Data qlLow, Data afPeak, Data transmitterBatteryLow,
            Data encryptionUnmatch, Data externalWordSync, Data codecModeUnmatch)
        {
            RFLow = rfLow;
            RFOver = rfOver;
            QLLow = qlLow;
            AFPeak = afPeak;
            TransmitterBatteryLow = transmitterBatteryLow;
            EncryptionUnmatch = encryptionUnmatch;
            ExternalWordSync = externalWordSync;
            CodecModeUnmatch = codecModeUnmatch;
        }

        /// <summary>
        /// Chains to the public constructor with the same value in all eight positions. Within this
        /// struct only the three presets use it.
        /// </summary>
        private AlertFunctionSetting(Data all) : this(all, all, all, all, all, all, all, all)
        {
        }

        public Data RFLow { get; set; }
        public Data RFOver { get; set; }
        public Data QLLow { get; set; }
        public Data AFPeak { get; set; }
        public Data TransmitterBatteryLow { get; set; }
        public Data EncryptionUnmatch { get; set; }
        public Data ExternalWordSync { get; set; }
        public Data CodecModeUnmatch { get; set; }

        public static bool operator ==(AlertFunctionSetting lhs, AlertFunctionSetting rhs) => lhs.Equals(rhs);

        public static bool operator !=(AlertFunctionSetting lhs, AlertFunctionSetting rhs) => !lhs.Equals(rhs);

        public override bool Equals(object obj) => obj is AlertFunctionSetting other && Equals(other);

        /// <summary>
        /// Compares the alerts in turn and stops at the first difference.
        /// default(AlertFunctionSetting) has all eight at Off (0), so it equals AllOff.
        /// </summary>
        public bool Equals(AlertFunctionSetting other) =>
            RFLow == other.RFLow && RFOver == other.RFOver && QLLow == other.QLLow && AFPeak == other.AFPeak &&
            TransmitterBatteryLow == other.TransmitterBatteryLow && EncryptionUnmatch == other.EncryptionUnmatch &&
            ExternalWordSync == other.ExternalWordSync && CodecModeUnmatch == other.CodecModeUnmatch;

        /// <summary>
        /// Tuple.Create with eight arguments nests the eighth in a Rest tuple. The hash still
        /// depends on all eight values, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode() =>
            Tuple.Create(RFLow, RFOver, QLLow, AFPeak, TransmitterBatteryLow, EncryptionUnmatch, ExternalWordSync, CodecModeUnmatch).GetHashCode();
    }
}
