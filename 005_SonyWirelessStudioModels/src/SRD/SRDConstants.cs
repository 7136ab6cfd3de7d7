using Sony.WirelessStudio.Models.Tasks;

namespace Sony.WirelessStudio.Models.SRD
{
    /// <summary>
    /// Segment header and footer symbols delimiting recorded data. All lie in the top range of
    /// ushort, 0xffee to 0xffff, where they can be told apart from ordinary values.
    /// </summary>
    internal static class SRDConstants
    {
        /// <summary>
        /// Data Segment Header symbol
        /// </summary>
        public const ushort DataSegmentHeader = 0xffff;

        /// <summary>
        /// Data Segment Footer symbol
        /// </summary>
        public const ushort DataSegmentFooter = 0xfffe;

        /// <summary>
        /// Alert Segment Header symbol
        /// </summary>
        public const ushort AlertSegmentHeader = 0xfffd;

        /// <summary>
        /// Alert Segment Footer symbol
        /// </summary>
        public const ushort AlertSegmentFooter = 0xfffc;

        /// <summary>
        /// Marker Segment Header symbol
        /// </summary>
        public const ushort MarkSegmentHeader = 0xfffb;

        /// <summary>
        /// Marker Segment Footer symbol
        /// </summary>
        public const ushort MarkSegmentFooter = 0xfffa;

        /// <summary>
        /// Mark All Segment Header symbol
        /// </summary>
        public const ushort MarkAllSegmentHeader = 0xffef;

        /// <summary>
        /// Mark All Segment Footer symbol
        /// </summary>
        public const ushort MarkAllSegmentFooter = 0xffee;
    }
}
