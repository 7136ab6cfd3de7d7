/*
 * Collects, for one band code, the distinct band, band block and simuke nodes in which that code
 * appears. ChannelPlanDataManager fills the three lists while it loads and then reads them through
 * its band-code lookups.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// バンドに紐付く情報を保持します。
    /// </summary>
    internal class BandRelevantInfo
    {
        /// <summary>
        /// BandRelevantInfo クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BandRelevantInfo()
        {
            // The lists are created once and exposed only through getters, so callers add to these
            // same instances in place.
            this.Bands = new List<ChannelPlanBandInfo>();
            this.BandBlocks = new List<ChannelPlanBandBlockInfo>();
            this.Simukes = new List<ChannelPlanSimukeInfo>();
        }

        /// <summary>
        /// バンドを取得します。
        /// </summary>
        public List<ChannelPlanBandInfo> Bands { get; }

        /// <summary>
        /// バンドブロックを取得します。
        /// </summary>
        public List<ChannelPlanBandBlockInfo> BandBlocks { get; }

        /// <summary>
        /// 仕向地（国コード）を取得します。
        /// </summary>
        public List<ChannelPlanSimukeInfo> Simukes { get; }
    }
}
