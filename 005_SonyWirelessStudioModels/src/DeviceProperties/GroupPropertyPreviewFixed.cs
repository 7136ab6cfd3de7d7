/*
 * A preview variant that captures the group data context once at construction and builds every
 * channel context from it. Because its DataContextChanged handler does nothing, the available
 * groups stay as InternalInitialize loaded them. SetValue still moves the selection, and each move
 * builds a new channel context from the captured group context.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class GroupPropertyPreviewFixed : GroupPropertyPreview
    {
        // コンストラクタ
        // NOTE プロバイダ依存性をなるべく回避したいところではあるが
        // GroupDataContext が一通り用意されている必要がある
        internal GroupPropertyPreviewFixed(IReceiverChannelStatus receiverChannelStatus, IChannelPlanDataContextProvider<IChannelPlanGroupDataContext> groupDataContextProvider) :
            base(receiverChannelStatus, groupDataContextProvider)
        {
            GroupDataContext = groupDataContextProvider.RequestDataContext();
        }

        // 固定の GroupDataContext を保持
        private IChannelPlanGroupDataContext GroupDataContext { get; }

        // オーバーライド
        protected override IChannelPlanChannelDataContext CreateChannelDataContext()
        {
            // OFDM/FSK mode に関わらず、
            // GROUP channels の設定が存在することが事前に保障されている限りは、
            // 常に同じ値を返却可能とする。
            return GroupDataContext.CreateChannelDataContext(Value.Index);
        }

        // オーバーライド
        protected override void GroupDataContextProvider_DataContextChanged(object sender, EventArgs e)
        {
            // 処理しない
        }
    }
}
