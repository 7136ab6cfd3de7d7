/*
 * Immutable value pairing an RFPower mode with a numeric value, compared by both fields together.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct RFPowerInfo
    {
        /// <summary>
        /// Sentinel with Unknown mode and value 0; it equals any other instance built from those
        /// same two values.
        /// </summary>
        public static readonly RFPowerInfo Void = new RFPowerInfo(RFPower.Unknown, 0);

        public RFPowerInfo(RFPower mode, ushort value)
        {
            Mode = mode;
            Value = value;
        }

        public RFPower Mode { get; }

        public ushort Value { get; }

        public static bool operator ==(RFPowerInfo lhs, RFPowerInfo rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(RFPowerInfo lhs, RFPowerInfo rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override bool Equals(object obj)
        {
            // Null or any other type gives false rather than throwing.
            return obj is RFPowerInfo && Equals((RFPowerInfo)obj);
        }

        public bool Equals(RFPowerInfo other)
        {
            return this.Mode == other.Mode && this.Value == other.Value;
        }

        public override int GetHashCode()
        {
            // Hashes both fields through a Tuple, so values that are Equal also hash alike.
            return new System.Tuple<RFPower, ushort>(Mode, Value).GetHashCode();
        }

        public override string ToString()
        {
            // Void renders as "Unknown,0", assuming the enum name prints as is.
            return $"{Mode},{Value}";
        }
    }
}
