/*
 * Wraps one receiver type's simuke list and opens the next level of the channel plan from it.
 * CreateBandBlockDataContext picks a simuke by code and exposes all of its band blocks.
 * CreateBandDataContext skips the band block level and exposes only the first block's bands. A
 * missing simuke gives a context over a new empty list rather than null, so callers can keep
 * moving down the chain of contexts.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanSimukeDataContext"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanSimukeDataContext : IChannelPlanSimukeDataContext
    {
        /// <summary>
        /// <see cref="ChannelPlanSimukeDataContext"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="simukeInfos">
        /// <see cref="ChannelPlanSimukeInfo"/>のコレクション。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="simukeInfos"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanSimukeDataContext(List<ChannelPlanSimukeInfo> simukeInfos)
        {
            // Rejecting null here lets the property and lookups below work without null checks.
            if (simukeInfos == null)
            {
                throw new ArgumentNullException("simukeInfos");
            }

            // The list is kept by reference, not copied, so it reflects the list the manager
            // holds.
            SimukeInfos = simukeInfos;
        }

        /// <summary>
        /// <see cref="ChannelPlanSimukeInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanSimukeInfo> SimukeInfos { get; }

        /// <summary>
        /// 利用可能な仕向け地情報のコレクションを取得します。
        /// </summary>
        public IEnumerable<ChannelPlanSimukeInfo> AvailableSimukeInfos
        {
            get
            {
                // Returns the stored list itself, typed only as an enumerable.
                return SimukeInfos;
            }
        }

        /// <summary>
        /// 指定された仕向け地コードに応じた
        /// <see cref="IChannelPlanBandBlockDataContext"/>を作成します。
        /// </summary>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns>
        /// 仕向け地情報に一致する
        /// <see cref="IChannelPlanBandBlockDataContext"/>。
        /// </returns>
        public IChannelPlanBandBlockDataContext CreateBandBlockDataContext(DestinationCode simukeCode)
        {
            // The first simuke with a matching code is used, and an unknown code gets a fresh
            // empty list for that context alone.
            ChannelPlanSimukeInfo info = SimukeInfos.Find(p => p.Code == simukeCode);
            return new ChannelPlanBandBlockDataContext(info != null ? info.BandBlockInfos : new List<ChannelPlanBandBlockInfo>());
        }
        /// <summary>
        /// 指定された仕向け地コードに応じた
        /// <see cref="IChannelPlanBandDataContext"/>を作成します。
        /// </summary>
        /// <param name="simukeCode">仕向け地コード。</param>
        /// <returns>
        /// 仕向け地情報に一致する
        /// <see cref="IChannelPlanBandDataContext"/>。
        /// </returns>
        public IChannelPlanBandDataContext CreateBandDataContext(DestinationCode simukeCode)
        {
            // Starts as null so that both a missing simuke and a simuke with no band blocks fall
            // through to the empty-list case below.
            List<ChannelPlanBandInfo> bandInfos = null;

            ChannelPlanSimukeInfo info = SimukeInfos.Find(p => p.Code == simukeCode);
            // Only element 0 of the simuke's band blocks supplies the bands, and any other blocks
            // are not reachable through this method.
            if ((info != null) && (info.BandBlockInfos.Count > 0))
            {
                bandInfos = info.BandBlockInfos[0].BandInfos;
            }

            if (bandInfos == null)
            {
                // Each call with no match creates its own empty list instead of sharing one.
                bandInfos = new List<ChannelPlanBandInfo>();
            }

            return new ChannelPlanBandDataContext(bandInfos);
        }
    }
}
