using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// <see cref="ChannelPlanSource"/> の管理クラス
    /// </summary>
    public class ChannelPlanSourceManager : IChannelPlanSourceProvider
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public ChannelPlanSourceManager()
        {
            ;
        }

        /// <summary>
        /// <see cref="ChannelPlanSource"/> の生成、その後の管理もこのクラスが責任を持つ
        /// </summary>
        /// <param name="receiverChannel"><see cref="ChannelPlanSource"/> に渡すレシーバーチャンネル</param>
        /// <returns><see cref="ChannelPlanSource"/> のインスタンス</returns>
        public ChannelPlanSource Request(IReceiverChannel receiverChannel)
        {
            // A new source on every call; nothing is cached or reused here.
            return new ChannelPlanSource(receiverChannel);
        }
    }
}
