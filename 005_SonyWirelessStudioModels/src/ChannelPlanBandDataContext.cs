using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanBandDataContext"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanBandDataContext : IChannelPlanBandDataContext
    {
        /// <summary>
        /// <see cref="ChannelPlanBandDataContext"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="bandInfos">
        /// <see cref="ChannelPlanBandInfo"/>のコレクション。
        /// </param>
        /// <exception cref="ArgumentNullException">
         /// <paramref name="bandInfos"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanBandDataContext(List<ChannelPlanBandInfo> bandInfos)
        {
            if (bandInfos == null)
            {
                throw new ArgumentNullException("bandInfos");
            }

            BandInfos = bandInfos;
        }

        /// <summary>
        /// <see cref="ChannelPlanBandInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanBandInfo> BandInfos { get; }

        /// <summary>
        /// 利用可能なバンド情報のコレクションを取得します。
        /// </summary>
        public IEnumerable<ChannelPlanBandInfo> AvailableBandInfos
        {
            get
            {
                return BandInfos;
            }
        }

        /// <summary>
        /// 指定されたバンドコードに応じた
        /// <see cref="IChannelPlanGroupDataContext"/>を作成します。
        /// </summary>
        /// <param name="bandCode">バンドコード。</param>
        /// <returns>
        /// バンド情報に一致する
        /// <see cref="IChannelPlanGroupDataContext"/>。
        /// </returns>
        public IChannelPlanGroupDataContext CreateGroupDataContext(BandCode bandCode)
        {
            // An unknown band code gives an empty group list, so callers can keep drilling down
            // without null checks.
            ChannelPlanBandInfo info = BandInfos.Find(p => p.Code == bandCode);
            return new ChannelPlanGroupDataContext(info != null ? info.GroupInfos : new List<ChannelPlanGroupInfo>());
        }
    }
}
