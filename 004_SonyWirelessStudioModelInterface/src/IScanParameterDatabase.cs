using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Scan parameters looked up by location; a location may match several items, one per receiver
    /// type, band and group.
    /// </summary>
    public interface IScanParameterDatabase
    {
        IEnumerable<IScanParameterItem> Lookup(Location location);
    }

    /// <summary>
    /// One scan parameter row, covering the channel range StartCH to EndCH.
    /// </summary>
    public interface IScanParameterItem
    {
        /// <summary>
        /// Location code
        /// </summary>
        Location LocationCode { get; }

        /// <summary>
        /// Receiver type
        /// </summary>
        ChannelPlanReceiverType ReceiverType { get; }

        /// <summary>
        /// Simuke code
        /// </summary>
        DestinationCode SimukeCode { get; }

        /// <summary>
        /// Band block code
        /// </summary>
        BandBlockCode BandBlockCode { get; }

        /// <summary>
        /// Band code
        /// </summary>
        BandCode BandCode { get; }

        /// <summary>
        /// Scan index
        /// </summary>
        byte ScanIndex { get; }

        /// <summary>
        /// Group index
        /// </summary>
        byte GroupIndex { get; }

        /// <summary>
        /// Interval
        /// </summary>
        byte Interval { get; }

        /// <summary>
        /// Start CH.
        /// </summary>
        int StartCH { get; }

        /// <summary>
        /// End of the channel range that starts at StartCH.
        /// </summary>
        int EndCH { get; }

        /// <summary>
        /// Display names of the band and the group.
        /// </summary>
        string BandName { get; }

        string GroupName { get; }
    }
}
