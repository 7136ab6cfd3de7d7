using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// <see cref="IChannelPlanGroupDataContext"/>の具象クラスです。
    /// </summary>
    internal class ChannelPlanGroupDataContext : IChannelPlanGroupDataContext
    {
        /// <summary>
        /// <see cref="ChannelPlanGroupDataContext"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="groupInfos">
        /// <see cref="ChannelPlanGroupInfo"/>のコレクション。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="groupInfos"/>に<c>null</c>を指定した場合にスローされる例外です。
        /// </exception>
        public ChannelPlanGroupDataContext(List<ChannelPlanGroupInfo> groupInfos)
        {
            if (groupInfos == null)
            {
                throw new ArgumentNullException("groupInfos");
            }

            GroupInfos = groupInfos;
        }

        /// <summary>
        /// <see cref="ChannelPlanGroupInfo"/>のコレクションを取得します。
        /// </summary>
        private List<ChannelPlanGroupInfo> GroupInfos { get; }

        /// <summary>
        /// 利用可能なグループ情報のコレクションを取得します。
        /// </summary>
        public IEnumerable<ChannelPlanGroupInfo> AvailableGroupInfos
        {
            get
            {
                return GroupInfos;
            }
        }

        /// <summary>
        /// 指定されたグループインデックスに応じた
        /// <see cref="IChannelPlanChannelDataContext"/>を作成します。
        /// </summary>
        /// <param name="groupIndex">グループインデックス。</param>
        /// <returns>
        /// グループ情報に一致する
        /// <see cref="IChannelPlanChannelDataContext"/>。
        /// </returns>
        public IChannelPlanChannelDataContext CreateChannelDataContext(byte groupIndex)
        {
            // Groups are matched by their byte index, the same key Initialize uses when it merges
            // rows.
            ChannelPlanGroupInfo info = GroupInfos.Find(p => p.Index == groupIndex);
            return new ChannelPlanChannelDataContext(info != null ? info.ChannelInfos : new List<ChannelPlanChannelInfo>());
        }
    }
}
