/*
 * Copies wireless delay estimates from a receiver's core device object onto the receiver's channel
 * statuses. For each channel index, the core list is searched first for an entry with the matching
 * engine channel type, then for a channel-unspecified entry. DelaySampleInfo.Empty is used when
 * neither exists, so the lookup never yields null.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// ワイヤレス・ディレイ推定の共用機能集
    /// </summary>
    internal static class DelaySampleUtility
    {
        /// <summary>
        /// 装置にあるワイヤレス・ディレイ推定結果をコア部から取得して、IReceiverStatus 上の Channel へコピーする
        /// </summary>
        /// <param name="receiverStatus">受信機情報</param>
        /// <param name="coreDWR">受信機のコア部</param>
        public static void UpdateDelaySamples(IReceiverStatus receiverStatus, GalsaVo.WseDeviceDWR coreDWR)
        {
            // A missing core object or sample list leaves every channel's DelaySample as it was;
            // only when a list exists are the channels overwritten.
            GalsaVo.DelaySampleList coreDelaySamples = coreDWR?.DelaySamples;
            if (coreDelaySamples == null)
            {
                return;
            }

            int numberOfChannels = receiverStatus.NumberOfChannels;
            // Every channel from 0 to NumberOfChannels - 1 is written, so a channel with no
            // matching entry is reset to Empty rather than keeping an old value.
            for (int channelIndex = 0; channelIndex < numberOfChannels; ++channelIndex)
            {
                receiverStatus.ChannelStatusAt(channelIndex).DelaySample = GetDelaySampleAt(coreDelaySamples, channelIndex);
            }
        }

        /// <summary>
        /// 装置にあるワイヤレス・ディレイ推定結果をコア部から取得する
        /// </summary>
        /// <param name="coreDWR">受信機のコア部</param>
        /// <param name="channelIndex">チャンネルのインデックス</param>
        /// <returns>推定結果</returns>
        public static DelaySampleInfo GetDelaySampleAt(GalsaVo.WseDeviceDWR coreDWR, int channelIndex)
        {
            // Same null handling as UpdateDelaySamples, except that Empty is returned instead of
            // leaving anything unchanged.
            GalsaVo.DelaySampleList coreDelaySamples = coreDWR?.DelaySamples;
            if (coreDelaySamples == null)
            {
                return DelaySampleInfo.Empty;
            }

            return GetDelaySampleAt(coreDelaySamples, channelIndex);
        }

        /// <summary>
        /// 装置にあるワイヤレス・ディレイ推定結果をコア部から取得する
        /// </summary>
        /// <param name="coreDelaySamples">コア部のワイヤレス・ディレイ推定結果</param>
        /// <param name="channelIndex">チャンネルのインデックス</param>
        /// <returns>推定結果</returns>
        public static DelaySampleInfo GetDelaySampleAt(GalsaVo.DelaySampleList coreDelaySamples, int channelIndex)
        {
            int numberOfItems = coreDelaySamples.Count;
            // An empty list yields Empty without converting the channel index.
            if (numberOfItems <= 0)
            {
                return DelaySampleInfo.Empty;
            }

            DelaySampleInfo delaySampleInfo = null;
            // The zero-based index is converted to the engine's channel type once and compared
            // with each entry's Channel; if several entries share a channel, the first one wins.
            var typeOfChannel = TypeConverter.ToEngine(channelIndex);
            for (int index = 0; index < numberOfItems; ++index)
            {
                var item = coreDelaySamples.Item(index);
                if (item.Channel == typeOfChannel)
                {
                    delaySampleInfo = TypeConverter.FromEngine(item);
                    break;
                }
            }

            // When the list has no entry for the exact channel, the first CH_Unspecified entry is used for
            // every channel.
            if (delaySampleInfo == null)
            {
                for (int index = 0; index < numberOfItems; ++index)
                {
                    var item = coreDelaySamples.Item(index);
                    if (item.Channel == GalsaVo.TypeOfChannel.CH_Unspecified)
                    {
                        delaySampleInfo = TypeConverter.FromEngine(item);
                        break;
                    }
                }
            }

            if (delaySampleInfo == null)
            {
                return DelaySampleInfo.Empty;
            }

            return delaySampleInfo;
        }
    }
}
