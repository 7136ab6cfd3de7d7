/*
 * Holds the channel list of one group as the last level of the channel plan contexts. It exposes
 * that list as an enumerable without copying it.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanChannelDataContext"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanChannelDataContext : IChannelPlanChannelDataContext
    {
        /// <summary>
        /// <see cref="ChannelPlanChannelDataContext"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="channelInfos">
        /// <see cref="ChannelPlanChannelInfo"/>のコレクション。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="channelInfos"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanChannelDataContext(List<ChannelPlanChannelInfo> channelInfos)
        {
            // Null is refused here, so AvailableChannelInfos never yields null, but an empty list
            // is accepted.
            if (channelInfos == null)
            {
                throw new ArgumentNullException("channelInfos");
            }

            ChannelInfos = channelInfos;
        }

        /// <summary>
        /// <see cref="ChannelPlanChannelInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanChannelInfo> ChannelInfos { get; }

        /// <summary>
        /// 利用可能なチャンネル情報のコレクションを取得します。
        /// </summary>
        public IEnumerable<ChannelPlanChannelInfo> AvailableChannelInfos
        {
            get
            {
                // The stored list is returned as is, so changes made to it after construction show
                // through to readers.
                return ChannelInfos;
            }
        }
    }
}
