/*
 * One flat row of channel plan data, as returned by IChannelPlanDatabase.Lookup and
 * IChannelPlanQuery.Result. Each level (destination, band block, band, group, channel) has its own
 * name and code or index columns, and the typed fields mirror ICPAFormatItem, which holds the same
 * columns as raw bytes and ints.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプラン情報の 1 行分のデータを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanItem
    {
        Location Location
        {
            get;
        }

        ChannelPlanReceiverType ReceiverType
        {
            get;
        }

        string SimukeName
        {
            get;
        }

        DestinationCode SimukeCode
        {
            get;
        }

        byte SimukeIndex
        {
            get;
        }

        string BandBlockName
        {
            get;
        }

        BandBlockCode BandBlockCode
        {
            get;
        }

        byte BandBlockIndex
        {
            get;
        }

        string BandName
        {
            get;
        }

        BandCode BandCode
        {
            get;
        }

        byte BandIndex
        {
            get;
        }

        string GroupName
        {
            get;
        }

        /// <summary>
        /// This is a ushort, the same width as the GroupIndex filter in IChannelPlanQuery.
        /// </summary>
        ushort GroupIndex
        {
            get;
        }

        string GroupMemo
        {
            get;
        }

        string ChannelName
        {
            get;
        }

        ushort ChannelIndex
        {
            get;
        }

        double Frequency
        {
            get;
        }

        /// <summary>
        /// Already a bool here, while ICPAFormatItem keeps Enabled as a byte.
        /// </summary>
        bool Enabled
        {
            get;
        }

        ChannelPlanPresetType PresetType
        {
            get;
        }

        byte ChNameDispType
        {
            get;
        }
    }
}
