using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanBandBlockDataContext"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanBandBlockDataContext : IChannelPlanBandBlockDataContext
    {
        /// <summary>
        /// <see cref="ChannelPlanBandBlockDataContext"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="bandBlockInfos">
        /// <see cref="ChannelPlanBandBlockInfo"/>のコレクション。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="bandBlockInfos"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanBandBlockDataContext(List<ChannelPlanBandBlockInfo> bandBlockInfos)
        {
            if (bandBlockInfos == null)
            {
                throw new ArgumentNullException("bandBlockInfos");
            }

            BandBlockInfos = bandBlockInfos;
        }

        /// <summary>
        /// <see cref="ChannelPlanBandBlockInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanBandBlockInfo> BandBlockInfos { get; }

        /// <summary>
        /// 利用可能なバンドブロック情報のコレクションを取得します。
        /// </summary>
        public IEnumerable<ChannelPlanBandBlockInfo> AvailableBandBlockInfos
        {
            get
            {
                return BandBlockInfos;
            }
        }

        /// <summary>
        /// 指定されたバンドブロックコードに応じた
        /// <see cref="IChannelPlanBandDataContext"/>を作成します。
        /// </summary>
        /// <param name="bandBlockCode">バンドブロックコード。</param>
        /// <returns>
        /// バンドブロック情報に一致する
        /// <see cref="IChannelPlanBandDataContext"/>。
        /// </returns>
        public IChannelPlanBandDataContext CreateBandDataContext(BandBlockCode bandBlockCode)
        {
            // An unknown band block code gives a context with no bands instead of throwing an
            // exception.
            ChannelPlanBandBlockInfo info = BandBlockInfos.Find(p => p.Code == bandBlockCode);
            return new ChannelPlanBandDataContext(info != null ? info.BandInfos : new List<ChannelPlanBandInfo>());
        }

        /// <summary>
        /// 先頭のバンドブロック情報に応じた
        /// <see cref="IChannelPlanBandDataContext"/>を作成します。
        /// </summary>
        /// <returns>
        /// 先頭のバンドブロック情報に一致する
        /// <see cref="IChannelPlanBandDataContext"/>。
        /// </returns>
        public IChannelPlanBandDataContext CreateBandDataContext()
        {
            // With no band blocks, this gives an empty band context instead of failing on index 0.
            return new ChannelPlanBandDataContext(BandBlockInfos.Count > 0 ? BandBlockInfos[0].BandInfos : new List<ChannelPlanBandInfo>());
        }
    }
}
