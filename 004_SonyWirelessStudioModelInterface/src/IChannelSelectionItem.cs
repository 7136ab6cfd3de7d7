/*
 * One selected receiver channel, stored as a device plus a path of channel indices. Its Is methods
 * test it against another item, a receiver channel, a receiver and index, a whole receiver, or a
 * whole portable base unit, matching the scopes used by IChannelSelection.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 選択された受信機チャンネルを表すインターフェースです。
    /// </summary>
    public interface IChannelSelectionItem
    {
        /// <summary>
        /// 選択されたデバイスを取得します。
        /// </summary>
        IDevice Device
        {
            get;
        }

        /// <summary>
        /// 選択されたチャンネルのパスを取得します。
        /// </summary>
        IReadOnlyList<int> ChannelPath
        {
            get;
        }

        bool IsForSameReceiverChannelAs(IChannelSelectionItem another);
        bool IsFor(IReceiverChannel receiverChannel);
        bool IsForSameReceiverChannelAs(IReceiver receiver, int channelIndex);
        bool IsForReceiverChannelOf(IReceiver receiver);
        bool IsForReceiverChannelIn(IPortableBaseUnit portableBaseUnit);
    }
}
