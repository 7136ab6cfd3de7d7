/*
 * Two ways to query a channel plan. IChannelPlanDataProvider answers flat queries in which each
 * call repeats the whole path from receiver type down, and it can also hand out the top simuke
 * context. The smaller provider interfaces form a tree keyed by raw byte codes that ends at band
 * infos. Path queries return Lists, and the band-based lookups return IEnumerables.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal interface IChannelPlanDataProvider
    {
        IChannelPlanSimukeDataContext RequestSimukeDataContext(ChannelPlanReceiverType receiverType);
        List<ChannelPlanSimukeInfo> GetAvailableSimukeInfos(ChannelPlanReceiverType receiverType);
        List<ChannelPlanSimukeInfo> GetAllAvailableSimukeInfos();
        List<ChannelPlanBandBlockInfo> GetAvailableBandBlockInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode);
        /// <summary>
        /// Overloads with a BandBlockCode narrow the path by band block; the ones without it go
        /// straight from simuke to band, matching the two CreateBandDataContext routes in the
        /// contexts.
        /// </summary>
        List<ChannelPlanBandInfo> GetAvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode);
        List<ChannelPlanBandInfo> GetAvailableBandInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode);
        List<ChannelPlanGroupInfo> GetAvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode);
        List<ChannelPlanGroupInfo> GetAvailableGroupInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode);
        /// <summary>
        /// groupIndex is an int here, while IChannelPlanGroupDataContext takes a byte.
        /// </summary>
        List<ChannelPlanChannelInfo> GetAvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandCode bandCode, int groupIndex);
        List<ChannelPlanChannelInfo> GetAvailableChannelInfos(ChannelPlanReceiverType receiverType, DestinationCode simukeCode, BandBlockCode bandBlockCode, BandCode bandCode, int groupIndex);
        /// <summary>
        /// These lookups go the other way, from a band code back to its infos and to the simukes
        /// and band blocks that offer it.
        /// </summary>
        IEnumerable<BandCode> GetAllBandCodes();
        IEnumerable<ChannelPlanBandInfo> GetBandInfos(BandCode bandCode);
        IEnumerable<ChannelPlanSimukeInfo> GetAvailableSimukesForBand(BandCode band);
        IEnumerable<ChannelPlanBandBlockInfo> GetAvailableBandBlocksForBand(BandCode band);
    }

    internal interface IChannelPlanSimukeDataProvider
    {
        List<ChannelPlanSimukeInfo> AvailableSimukeInfos { get; }
        /// <summary>
        /// Takes the simuke code as a raw byte rather than a DestinationCode.
        /// </summary>
        IChannelPlanBandBlockDataProvider BandBlockDataProvider(byte simukeCode);
    }

    internal interface IChannelPlanBandBlockDataProvider
    {
        List<ChannelPlanBandBlockInfo> AvailableBandBlockInfos { get; }
        IChannelPlanBandDataProvider BandDataProvider(byte bandBlockCode);
    }

    internal interface IChannelPlanBandDataProvider
    {
        List<ChannelPlanBandInfo> AvailableBandInfos { get; }
    }
}
