using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// アラートログ View が使用するクラス
    /// </summary>
    internal static class AlertLogUtility
    {
        /// <summary>
        /// ソース表示文字列を戻します
        /// </summary>
        /// <param name="deviceName">装置名</param>
        /// <param name="deviceChannelIndex">装置のチャンネル</param>
        /// <returns>ソース表示文字列</returns>
        public static string MakeSourceName(string deviceName, int deviceChannelIndex)
        {
            // A channel index of -1 means the whole device, so only the device name is shown, with
            // no channel suffix.
            if (deviceChannelIndex == -1)
            {
                return deviceName;
            }

            // Example: "RX1" with channel index 0 gives "RX1[CH-1]".
            return $"{deviceName}[{AlertLogUtility.MakeChannelString(deviceChannelIndex)}]";
        }

        /// <summary>
        /// ソース表示文字列を戻します
        /// </summary>
        /// <param name="deviceNameProperty">装置名プロパティ</param>
        /// <param name="deviceChannelIndex">装置のチャンネル</param>
        /// <returns>ソース表示文字列</returns>
        public static string MakeSourceName(IDeviceNameProperty deviceNameProperty, int deviceChannelIndex)
        {
            return MakeSourceName(deviceNameProperty.DisplayName, deviceChannelIndex);
        }

        /// <summary>
        /// チャンネルの文字列表示を戻します
        /// </summary>
        /// <param name="channelIndex">チャンネルのインデックス</param>
        /// <returns>チャンネルの文字列表示</returns>
        public static string MakeChannelString(int channelIndex)
        {
            // The index is zero-based and the label is one-based: 0 gives "CH-1", 3 gives "CH-4".
            return $"CH-{channelIndex + 1}";
        }

        /// <summary>
        /// スロットの文字列表示を戻します
        /// </summary>
        /// <param name="slotIndex">スロットのインデックス</param>
        /// <returns>スロットの文字列表示</returns>
        public static string MakeSlotString(int slotIndex)
        {
            // The index is zero-based and the label is one-based: 0 gives "SLOT1".
            return $"SLOT{slotIndex + 1}";
        }
    }
}
