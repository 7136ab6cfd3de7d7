/*
 * Interfaces for stepping through a channel plan one level at a time. Each data context lists the
 * infos available at its level and creates the context for the next level from one chosen code.
 * The levels run from simuke through band block, band and group down to channel. A context
 * provider hands out a context and raises DataContextChanged, and a context exposes its provider
 * and raises DataProviderChanged.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The base is qualified with ModelInterfaces because this interface has the same name;
    /// unqualified, the base name would resolve to this interface itself. PlanMode is added here
    /// with a setter.
    /// </summary>
    internal interface ICPAChannelPlanDataProvider : ModelInterfaces.ICPAChannelPlanDataProvider
    {
        CPAChannelPlanMode PlanMode { get; set; }
    }
    /// <summary>
    /// Same naming rule as above; adds save to and load from a project, each returning an IError,
    /// and the DataLoaded event.
    /// </summary>
    internal interface ICPADataManager : ModelInterfaces.ICPADataManager
    {
        IError SaveToProject(object obj);
        IError LoadFromProject(object obj);
        event System.EventHandler DataLoaded;
    }

    public interface IChannelPlanDataManager
    {
        void Initialize();
    }

    internal interface IChannelPlanDataContextProvider<TDataContext>
    {
        TDataContext RequestDataContext();
        event System.EventHandler DataContextChanged;
    }

    internal interface IChannelPlanDataContext<TDataProvider>
    {
        TDataProvider DataProvider { get; }
        event System.EventHandler DataProviderChanged;
    }

    internal interface IChannelPlanReceiverTypeDataContext
    {
        IEnumerable<ChannelPlanSimukeInfo> AvailableSimukeInfos { get; }
        IChannelPlanBandBlockDataContext CreateBandBlockDataContext(DestinationCode simukeCode);
    }

    /// <summary>
    /// Unlike the receiver type context, this one can also go straight to bands for a simuke code,
    /// skipping the band block level.
    /// </summary>
    internal interface IChannelPlanSimukeDataContext
    {
        IEnumerable<ChannelPlanSimukeInfo> AvailableSimukeInfos { get; }
        IChannelPlanBandBlockDataContext CreateBandBlockDataContext(DestinationCode simukeCode);
        IChannelPlanBandDataContext CreateBandDataContext(DestinationCode simukeCode);
    }

    internal interface IChannelPlanBandBlockDataContext
    {
        IEnumerable<ChannelPlanBandBlockInfo> AvailableBandBlockInfos { get; }
        IChannelPlanBandDataContext CreateBandDataContext(BandBlockCode bandBlockCode);
        /// <summary>
        /// The overload without a code creates a band context with no band block chosen.
        /// </summary>
        IChannelPlanBandDataContext CreateBandDataContext();
    }

    internal interface IChannelPlanBandDataContext
    {
        IEnumerable<ChannelPlanBandInfo> AvailableBandInfos { get; }
        IChannelPlanGroupDataContext CreateGroupDataContext(BandCode bandCode);
    }

    internal interface IChannelPlanGroupDataContext
    {
        IEnumerable<ChannelPlanGroupInfo> AvailableGroupInfos { get; }
        /// <summary>
        /// The group is chosen by a byte index, not by a code.
        /// </summary>
        IChannelPlanChannelDataContext CreateChannelDataContext(byte groupIndex);
    }

    internal interface IChannelPlanChannelDataContext
    {
        IEnumerable<ChannelPlanChannelInfo> AvailableChannelInfos { get; }
    }
}
