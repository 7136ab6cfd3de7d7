/*
 * Describes one channel candidate, the element type returned by
 * ICPADataManager.GenerateAvailableChannels: its band, group, channel and group memo, plus the
 * destination and band-block pairs it belongs to.
 */
using System.Collections.Generic;
namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAのバンド/グループ/チャンネル/グループメモの情報にアクセスするためのインターフェースを提供する。
    /// </summary>
    public interface ICPAChannelContext
    {
        /// <summary>
        /// This is a sequence, so a channel may map to zero, one or several destination and
        /// band-block pairs.
        /// </summary>
        IEnumerable<ICPABandBlockContext> BandBlockContexts
        {
            get;
        }

        /// <summary>
        /// バンド情報を取得します。
        /// </summary>
        BandInfo Band
        {
            get;
        }

        /// <summary>
        /// グループ情報を取得します。
        /// </summary>
        GroupInfo Group
        {
            get;
        }

        /// <summary>
        /// チャンネル情報を取得します。
        /// </summary>
        ChannelInfo Channel
        {
            get;
        }

        /// <summary>
        /// グループメモ情報を取得します。
        /// </summary>
        string GroupMemo
        {
            get;
        }
    }
}
