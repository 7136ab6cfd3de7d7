/*
 * Event data carrying one receiver channel, set in the constructor and read-only afterwards.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 受信機チャンネルに関連するイベントのデータを提供します。
    /// </summary>
    public class ReceiverChannelRelatedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the argument as given; no null check is made.
        /// </summary>
        public ReceiverChannelRelatedEventArgs(IReceiverChannel receiverChannel)
        {
            ReceiverChannel = receiverChannel;
        }

        /// <summary>
        /// イベントに関連する受信機チャンネルを取得します。
        /// </summary>
        public IReceiverChannel ReceiverChannel
        {
            get;
        }
    }
}
