/*
 * Band-block level of the channel plan hierarchy: the shared name, recommendation and extra-info
 * members plus its BandBlockCode.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのバンドブロックを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanBandBlock : IChannelPlanData
    {
        /// <summary>
        /// バンドブロックコードを取得します。
        /// </summary>
        BandBlockCode Code
        {
            get;
        }
    }
}
