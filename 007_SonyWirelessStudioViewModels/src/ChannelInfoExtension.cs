/*
 * Converts a ChannelInfo value to its on-screen label: Unknown gives an empty string, and Ch1 and
 * Ch2 give "CH1" and "CH2".
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// ChannelInfo拡張クラス
    /// </summary>
    public static class ChannelInfoExtension
    {
        /// <summary>
        /// 表示名としての文字列を取得します
        /// </summary>
        /// <returns></returns>
        public static string ToDisplayName(this ChannelInfo channelInfo)
        {
            switch (channelInfo)
            {
            case ChannelInfo.Unknown:
                return "";
            case ChannelInfo.Ch1:
                return "CH1";
            case ChannelInfo.Ch2:
                return "CH2";
            // Any other ChannelInfo value returns null, so callers must handle a null label.
            default:
                return null;
            }
        }
    }
}
